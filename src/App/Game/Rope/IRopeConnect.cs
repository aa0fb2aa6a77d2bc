namespace LansaNo.App.Game.Rope
{
    /// <summary>
    /// A body a rope hangs on, which says how the cut rope fades.
    /// </summary>
    public interface IRopeConnect
    {
        float GetDissapearDelaySec();
        float GetDissapearSec();
    }
}
