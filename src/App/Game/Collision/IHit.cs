namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// Something an attacker or an explosion hits.
    /// </summary>
    public interface IHit
    {
        void OnHit(HitParam param);
    }
}
