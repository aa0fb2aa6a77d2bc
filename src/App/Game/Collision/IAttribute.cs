namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// Attributes of a collider, as an AttrUtil bit mask.
    /// </summary>
    public interface IAttribute
    {
        int Attr();
    }
}
