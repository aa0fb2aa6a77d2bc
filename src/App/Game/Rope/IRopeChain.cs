namespace LansaNo.App.Game.Rope
{
    /// <summary>
    /// A link of a rope, set loose when the rope is cut.
    /// </summary>
    public interface IRopeChain
    {
        void Cut();
    }
}
