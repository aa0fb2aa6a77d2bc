/*
 * Wraps one Animator parameter, looked up by name hash. The constructor records whether the
 * Animator actually declares that parameter; if it doesn't, every Set returns early and Value
 * stays at its default. Set picks the Animator setter from the runtime type of the value.
 */
using System.Linq;
using UnityEngine;

namespace LansaNo.App.Game.Actor
{
    public class Parameter<T>
    {
        private int _ID;
        private UnityEngine.Animator _Anim;
        private bool _IsValid;
        
        public T Value { get; private set; }
        
        public Parameter(UnityEngine.Animator anim, string name, T defaultValue = default)
        {
            _Anim = anim;
            _ID = UnityEngine.Animator.StringToHash(name);
            _IsValid = _Anim.parameters.Any(x => x.nameHash == _ID);
            // A trigger default is skipped, so constructing the wrapper never fires the trigger.
            if (!(defaultValue is trigger))
            {
                Set(defaultValue);
            }
        }

        public void Set()
        {
            Set(default);
        }

        public void Set(T value)
        {
            if (!_IsValid) return;
            
            Value = value;
            // A value of any other type, or null, still updates Value but touches no Animator
            // parameter.
            switch (value)
            {
                case int val: _Anim.SetInteger(_ID, val); break;
                case bool val: _Anim.SetBool(_ID, val); break;
                case trigger val: _Anim.SetTrigger(_ID); break;
                case float val: _Anim.SetFloat(_ID, val); break;
            }
        }
    }
}
