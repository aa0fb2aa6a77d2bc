namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// Value type of an animator trigger parameter; any value fires the trigger.
    /// </summary>
    public enum trigger
    {
        Off,
        Ready,
    }
}
