/*
 * Adds a single velocity-change impulse of _Power along the shell's forward axis after the base
 * setup.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Game.Shell
{
    public class ShellImpact : ShellBase
    {
        [SerializeField]
        private float _Power = 5f;

        protected override void Start()
        {
            base.Start();

            GetComponent<Rigidbody>().AddForce(transform.forward * _Power, ForceMode.VelocityChange);
        }
    }
}
