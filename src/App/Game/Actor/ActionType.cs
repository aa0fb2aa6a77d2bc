namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// Kind of action a gimmick sends to a mover. Range is the same value as MoveRange, the only
    /// ranged kind the movers check; MoveTarget is an enemy's walk to a point.
    /// </summary>
    public enum ActionType
    {
        Move,
        MoveRange,
        MoveTarget,

        Range = MoveRange,
    }
}
