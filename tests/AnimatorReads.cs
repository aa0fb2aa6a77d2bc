using UnityEngine;

namespace Tests
{
    /// <summary>The parameters that the game sets on an Animator and never reads back, read off the stand-in.</summary>
    static class AnimatorReads
    {
        /// <summary>Whether the trigger is set and not yet taken by a transition.</summary>
        public static bool IsTriggerSet(this Animator anim, string name) => anim._triggers.Contains(Animator.StringToHash(name));
        public static bool GetBool(this Animator anim, string name) => anim._values.TryGetValue(Animator.StringToHash(name), out var v) && (bool)v;
        public static int GetInteger(this Animator anim, string name) => anim._values.TryGetValue(Animator.StringToHash(name), out var v) ? (int)v : 0;
    }
}
