namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// Named joints of a character model, set on its JointSetter components.
    /// </summary>
    public enum JointName
    {
        Root,
        Head,
        Pelvis,
        Blood,
    }
}
