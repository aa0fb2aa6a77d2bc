namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// Kind of character, stored in prefabs as an int. The first value is no character; Null is
    /// the same value under the name Enemy.Attacker uses, and Actor the same as Human, the
    /// captive.
    /// </summary>
    public enum Identifier
    {
        Invalid,
        Human,
        Mafia,
        Dog,
        Bear,
        Crocodile,
        Tiger,
        Gorilla,

        Null = Invalid,
        Actor = Human,
    }
}
