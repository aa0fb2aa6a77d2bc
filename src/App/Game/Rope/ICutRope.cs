namespace LansaNo.App.Game.Rope
{
    /// <summary>
    /// Told when a rope that holds it is cut.
    /// </summary>
    public interface ICutRope
    {
        void Notification();
    }
}
