/*
 * Builds the prefabs through Engine.Asset, each from a callback that adds its components. Gunman
 * puts the enemy components on Prefabs.Character, adds a model whose Animator runs EnemyController
 * and whose AnimEvent gets the attack's SendEvent calls, and gives its gun Bullet as the shell.
 * Bullet is a gravity-free sphere trigger moved by ShellVelocity. Spikes hands its box to
 * Prefabs.Zone with Dead.
 */
using System.Collections.Generic;
using Host;
using LansaNo.App.Game;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using UnityEngine;
using ActorCollider = LansaNo.App.Game.Actor.Collider;
using Animator = UnityEngine.Animator;
using Enemy = LansaNo.App.Game.Enemy;
using Identifier = LansaNo.App.Game.Actor.Identifier;

namespace Tests
{
    /// <summary>Prefabs that only the tests place: an armed enemy, its bullet and spikes.</summary>
    static class TestPrefabs
    {
        /// <summary>
        /// With a length of 1, SendEvent fires Attack at 0.3 and AttackEnd at 0.95, and the exit
        /// time of 1 then returns the state to Idle.
        /// </summary>
        static AnimatorState Attack() => new AnimatorState
        {
            name = "Attack", tag = "Attack", length = 1,
            events =
            {
                new AnimatorEvent { time = 0.3f, functionName = "SendEvent", intParameter = (int)AnimEvent.EventType.Attack },
                new AnimatorEvent { time = 0.95f, functionName = "SendEvent", intParameter = (int)AnimEvent.EventType.AttackEnd },
            },
            transitions = { new AnimatorTransition { hasExitTime = true, exitTime = 1, to = "Idle" } },
        };

        /// <summary>An enemy's animator: the actor's parameters and the attack ones; its Attack trigger plays the attack with its events.</summary>
        static AnimatorController EnemyController() => Prefabs.Controller(
            new[] { "Release", "Release2", "Complete", "Jump", "Attack", "Attack_R", "Attack_L", "Attack_Up", "Attack_Down" },
            new[] { "Grounded", "Dead", "Eat" }, new[] { "Caught" }, new[] { "MoveSpeed" },
            new AnimatorState { name = "Idle", loop = true, transitions = { new AnimatorTransition { trigger = "Attack", to = "Attack" } } },
            Attack());

        /// <summary>A bullet: a fast trigger on the Shell layer that kills what it enters (ShellVelocity).</summary>
        public static GameObject Bullet() => Engine.Asset("Bullet", go =>
        {
            // The host must have registered "Shell" with LayerMask.Define first, or NameToLayer
            // returns -1.
            go.layer = LayerMask.NameToLayer("Shell");
            var body = go.AddComponent<Rigidbody>();
            // Without gravity the bullet is not pulled down between muzzle and target.
            body.useGravity = false;
            var trigger = go.AddComponent<SphereCollider>();
            trigger.radius = 0.1f;
            // As a trigger it reports what it enters instead of bouncing off.
            trigger.isTrigger = true;
            go.AddComponent<LansaNo.App.Game.Shell.ShellVelocity>().Set("_Speed", 10f).Set("_Life", 2f);
        });

        /// <summary>A gunman (Mafia): the enemy components, eyes that look left and right, and a gun firing bullets.</summary>
        public static GameObject Gunman() => Engine.Asset("Gunman", enemy =>
        {
            Prefabs.Character(enemy, "Enemy", typeof(Enemy.Provider), Identifier.Mafia,
                typeof(Enemy.Controller), typeof(ActorCollider), typeof(Enemy.Mover), typeof(Enemy.Damager), typeof(Enemy.Animator));
            enemy.GetComponent<Enemy.Damager>().Set("_ResistanceAttrs", new Attr[0]);
            var model = Build.Go("Model", enemy.transform, typeof(JointSetter), typeof(Animator), typeof(AnimEvent));
            // The controller's Attack trigger moves Idle to Attack, whose events reach the
            // AnimEvent on this same model object.
            model.GetComponent<Animator>().runtimeAnimatorController = EnemyController();
            var left = Build.Go("LeftHand", model.transform).transform;
            var right = Build.Go("RightHand", model.transform).transform;
            // Both hands sit at the same point, 0.6 above the model's origin.
            left.localPosition = right.localPosition = new Vector3(0, 0.6f, 0);
            var gun = Build.Go("Gun", enemy.transform, typeof(LansaNo.App.Game.Weapon.Gun));
            var muzzle = Build.Go("Muzzle", gun.transform);
            // Muzzle, shell and hands are wired here because the Gun's fields start empty on a new
            // object.
            gun.GetComponent<LansaNo.App.Game.Weapon.Gun>().Set("_Muzzle", muzzle).Set("_Shell", Bullet()).Set("_LeftHand", left).Set("_RightHand", right);
            var eyes = Build.Go("Eyes", enemy.transform);
            eyes.transform.localPosition = new Vector3(0, 0.7f, 0);
            // The eyes sit 0.7 up, and the two directions are left and right.
            enemy.AddComponent<Enemy.Attacker>().Set("_Eyes", eyes.transform).Set("_Direction", new List<Vector3> { Vector3.left, Vector3.right });
        });

        /// <summary>A deadly box: a kinematic trigger with Collision.Dead.</summary>
        public static GameObject Spikes(Transform parent, Vector3 position, Vector3 size) => Prefabs.Zone("Spikes", parent, position, size, typeof(Dead));
    }
}
