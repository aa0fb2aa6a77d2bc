namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// A mover that takes actions from gimmicks.
    /// </summary>
    public interface IAction
    {
        void SetAction(ActionBase item);
    }
}
