namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// Life of an actor: a human goes Init, Caught, Fine; Dead is last, so the default is alive.
    /// </summary>
    public enum Status
    {
        Init,
        Caught,
        Fine,
        Dead,
    }
}
