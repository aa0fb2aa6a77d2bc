namespace LansaNo.App.Game.Rope
{
    /// <summary>
    /// A rope part that the cutter hits.
    /// </summary>
    public interface IHit
    {
        void OnHit(HitParam param);
    }
}
