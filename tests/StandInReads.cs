using UnityEngine;

namespace Tests
{
    /// <summary>What the game sets on the stand-ins and never reads back: an Animator's parameters, a material's textures.</summary>
    static class StandInReads
    {
        /// <summary>Whether the trigger is set and not yet taken by a transition.</summary>
        public static bool IsTriggerSet(this Animator anim, string name) => anim._triggers.Contains(Animator.StringToHash(name));
        public static bool GetBool(this Animator anim, string name) => anim._values.TryGetValue(Animator.StringToHash(name), out var v) && (bool)v;
        public static int GetInteger(this Animator anim, string name) => anim._values.TryGetValue(Animator.StringToHash(name), out var v) ? (int)v : 0;
        public static Texture GetTexture(this Material material, int id) => material._values.TryGetValue("#" + id, out var v) ? v as Texture : null;
    }
}
