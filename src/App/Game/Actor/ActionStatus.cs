namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// What an actor is doing. Caught is 0, the value every actor starts with: a captive hanging
    /// from its rope until the cut sets Air.
    /// </summary>
    public enum ActionStatus
    {
        Caught,
        Air,
        Ground,
        Move,
        Jump,
        Gimmick,
        Warp,
        Attack,
        AttackEnd,
        Follow,
    }
}
