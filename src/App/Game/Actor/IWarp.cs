namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// An actor that a pipe warps.
    /// </summary>
    public interface IWarp
    {
        void Start(WarpParam param);
    }
}
