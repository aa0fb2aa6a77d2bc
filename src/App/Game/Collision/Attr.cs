namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// Attribute of a collider, used as a bit index by AttrUtil, so every value stays below 31.
    /// </summary>
    public enum Attr
    {
        Wall,
        ForeWall,
        Rope,
        Glide,
        Dead,
        Burn,
        Explosion,
        Foods,
        Decoy,
        Footstep,
        Water,
        BodyS,
        BodyM,
    }
}
