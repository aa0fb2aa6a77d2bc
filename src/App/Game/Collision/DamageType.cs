namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// Kind of hit. Contact is the default and kills nobody.
    /// </summary>
    public enum DamageType
    {
        Contact,
        Death,
        Head,
        Explosion,
        Burn,
        Footstep,
    }
}
