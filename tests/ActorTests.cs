/*
 * Drives the captive through small stages built from the host's prefabs and checks what it does
 * after its rope is cut: falling, landing, walking to a Move gimmick's target, and meeting jump
 * points, spring pads, pipes, dynamite, goals and hazards. StageTests.Stage registers and loads
 * one scene holding a floor, a ledge, the hanging human, its rope and whatever the build callback
 * adds, then runs the engine for 0.2 so the human is settled on the rope. Each test then calls Cut
 * and moves time on with Engine.Run or Engine.Step, reading the Provider's status, its stream of
 * action statuses, positions and the game status between runs. Status reads the game controller's
 * current status through a subscription disposed at once.
 */
using System;
using System.Linq;
using Host;
using LansaNo.App.Game;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Gimmick;
using LansaNo.App.Game.Rope;
using LansaNo.App.Manager;
using LansaNo.Data;
using UniRx;
using UnityEngine;
using Xunit;
using Animator = UnityEngine.Animator;
using Collider = UnityEngine.Collider;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>A small stage made of the host's prefabs: the captive hangs from a rope above a ledge and a floor.</summary>
    public abstract class StageTests : Play
    {
        /// <summary>
        /// Set only at the end of Stage, once the scene has loaded, so it is null before the first
        /// Stage call.
        /// </summary>
        protected GameObject Human;
        /// <summary>
        /// Looked up on each use, so it follows whatever Provider the human carries at that moment.
        /// </summary>
        protected Provider Prov => Human.GetComponent<Provider>();
        protected DataAvatar Avatars;

        /// <summary>Loads the stage: the human hangs at x above a ledge (top at y = -0.5, from x = -1 to 1) and a floor (top at y = -3.5).</summary>
        protected void Stage(float x, Action<Transform> build = null)
        {
            Load(0);
            // Set before the scene loads so the controller starts the stage without a transition.
            GameController.Transition = GameController.TransitionType.None;
            Avatars = Prefabs.Avatars();
            var human = Prefabs.Human(Avatars);
            // Build index -1 keeps this scene apart from the numbered ones; the builder runs only
            // when LoadScene below takes effect, so the callback and x are read then.
            Engine.RegisterScene("Actors", -1, () =>
            {
                Scenes.MainCamera();
                new GameObject("GameController", typeof(GameController));
                Prefabs.EffectManager(null);
                Scenes.Cutter();
                var stage = new GameObject("Stage").transform;
                // A block 1 high centred at y = -4 has its top at -3.5, the floor height later
                // tests expect after a fall past the ledge.
                Prefabs.Block("Floor", stage, new Vector3(0, -4, 0), new Vector3(20, 1, 2));
                // Centred at y = -1 and 1 high, so its top is at -0.5; 2 wide, so it spans x = -1
                // to 1 and a captive walking right steps off at x = 1.
                Prefabs.Block("Ledge", stage, new Vector3(0, -1, 0), new Vector3(2, 1, 2));
                var h = Object.Instantiate(human, stage);
                h.name = "Human";
                // Set before the rope is tied, so the rope's post joint is made to a human already
                // at 0.8, 2.2 below the rope's top at 3.
                h.transform.position = new Vector3(x, 0.8f, 0);
                var rope = Object.Instantiate(Resources.Load<GameObject>("Rope/Rope"), stage);
                rope.transform.position = new Vector3(x, 3, 0);
                // Ties the rope's lower end to the human; until Cut, the human hangs from it with
                // status Caught.
                rope.GetComponent<Rope>().Set("_PostJoint", h);
                build?.Invoke(stage);
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Actors");
            // Lets the queued load happen and the hanging settle before any test reads positions
            // or subscribes.
            Engine.Run(0.2f);
            Human = GameObject.Find("Human");
        }

        protected static GameStatus Status()
        {
            var status = GameStatus.Init;
            // Disposing right after subscribing captures a value only if the observable gives its
            // current status on subscription; otherwise Init comes back.
            GameController.Instance.OnStatusObservable().Subscribe(x => status = x).Dispose();
            return status;
        }

        /// <summary>An animator with these triggers and one idle state.</summary>
        protected static AnimatorController Triggers(params string[] names) => Prefabs.Controller(names, new string[0], new string[0], new string[0]);

        /// <summary>Cuts the human's rope with a swipe above its hands.</summary>
        protected void Cut() => Swipe(Human.transform.position.x - 1, 2.5f, Human.transform.position.x + 1, 2.5f);
    }

    /// <summary>What the captive does.</summary>
    public class ActorTests : StageTests
    {
        [Fact]
        public void CutCaptiveFallsLandsAndWalksOffAnEdge()
        {
            // The zone covers the ledge top, and its target at x = 4 lies past the ledge edge at x
            // = 1, so after landing the captive walks off and falls on to the floor.
            Stage(0, stage => MoveZone(stage, new Vector3(4, -0.5f, 0)));
            Assert.Equal(LansaNo.App.Game.Actor.Status.Caught, Prov.GetStatus);
            // A hanging captive is tilted about 17 degrees around x.
            Assert.Equal(17f, Human.transform.eulerAngles.x, 1);
            var actions = new System.Collections.Generic.List<ActionStatus>();
            // The first entry, Caught, is checked below as part of the sequence, so the current
            // status reaches the list on subscription.
            Prov.OnActionStatusObservable.Subscribe(actions.Add);

            Cut();
            // Status turns Fine the moment the swipe cuts the rope, before any time has passed.
            Assert.Equal(LansaNo.App.Game.Actor.Status.Fine, Prov.GetStatus);
            Engine.Run(1);
            // After one second the captive has dropped, landed on the ledge and started walking,
            // and sits at the ledge top, y = -0.5.
            Assert.Equal(new[] { ActionStatus.Caught, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move }, actions);
            Assert.Equal(-0.5f, Human.transform.position.y, 2);
            var rope = GameObject.Find("HumanRope");
            // The cut rope is taken out from under the stage to the scene root, and three seconds
            // later it has been switched off.
            Assert.Null(rope.transform.parent);
            Engine.Run(3);
            Assert.False(rope.activeSelf);
            // The second Air, Ground, Move is the fall from the ledge edge to the floor at y =
            // -3.5.
            Assert.Equal(new[] { ActionStatus.Caught, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move }, actions);
            Assert.Equal(-3.5f, Human.transform.position.y, 2);
        }
    
        /// <summary>A Move gimmick's zone around the landing point.</summary>
        static void MoveZone(Transform stage, Vector3 target, bool isRange = false)
        {
            // A zone 1.2 high centred at y = 0 reaches down to -0.6, taking in a captive standing
            // on the ledge top at -0.5.
            var zone = Prefabs.Zone("MoveZone", stage, new Vector3(0, 0, 0), new Vector3(2, 1.2f, 2), typeof(Move));
            var t = Build.Go("Target", zone.transform).transform;
            t.position = target;
            // Set's calls chain, each returning the Move component; _IsRange is false unless a
            // caller asks for it.
            zone.GetComponent<Move>().Set("_Target", t).Set("_IsRange", isRange);
        }

        [Fact]
        public void MoveGimmickSendsTheCaptiveToItsTarget()
        {
            // The target at x = 0.8 lies on the ledge, short of its edge at 1, so the captive
            // stops there instead of falling.
            Stage(0, stage => MoveZone(stage, new Vector3(0.8f, -0.5f, 0)));
            Cut();
            Engine.Run(3);
            // Ends up to 0.15 short of the target, and facing +x, the way it walked.
            Assert.InRange(Human.transform.position.x, 0.65f, 0.8f);
            Assert.True(Human.transform.forward.x > 0.9f);
        }

        [Fact]
        public void JumpPointLaunchesTheCaptiveAndItLandsAgain()
        {
            Stage(0, stage =>
            {
                MoveZone(stage, new Vector3(0.9f, -0.5f, 0));
                // The point spans x = 0.5 to 0.7 on the ledge, between the landing at 0 and the
                // target at 0.9, so the walk crosses it; the power pushes up and toward +x.
                Prefabs.Zone("JumpPoint", stage, new Vector3(0.6f, -0.2f, 0), new Vector3(0.2f, 0.6f, 2), typeof(JumpPoint)).GetComponent<JumpPoint>().Set("_Power", new Vector3(2, 5, 0));
            });
            var actions = new System.Collections.Generic.List<ActionStatus>();
            Prov.OnActionStatusObservable.Subscribe(actions.Add);
            Cut();
            var top = float.MinValue;
            // Steps one by one to record the highest point of the flight, which a single Run would
            // not show.
            for (int i = 0; i < 270; i++) { Engine.Step(); top = Math.Max(top, Human.transform.position.y); }
            // Gimmick then Jump mark the point taking over; the last Air, Ground, Move is the
            // flight ending on the floor at -3.5, past the ledge.
            Assert.Equal(new[] { ActionStatus.Caught, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move, ActionStatus.Gimmick, ActionStatus.Jump, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move }, actions);
            // Higher than 0.5 is above the hanging height of 0.8 less 0.3, a height no plain walk
            // on the ledge at -0.5 reaches.
            Assert.True(top > 0.5f);
            Assert.Equal(-3.5f, Human.transform.position.y, 2);
        }

        /// <summary>A spring pad: its trigger on a child body, the mesh it squashes, and the attributes it launches.</summary>
        static LansaNo.App.Game.Collision.Jumper Spring(Transform stage, Vector3 position, Attr target)
        {
            var pad = Build.Go("Spring", stage);
            // Built inactive, so the Jumper's start-up only runs once the fields below are set and
            // the pad is switched on again.
            pad.SetActive(false);
            pad.transform.position = position;
            var jumper = pad.AddComponent<LansaNo.App.Game.Collision.Jumper>();
            Prefabs.Zone("Trigger", pad.transform, Vector3.zero, new Vector3(0.4f, 0.6f, 2));
            // WayData is a private type nested in Jumper, so an empty List of it is made through
            // reflection; resistance attributes are left empty so only _TargetAttrs decides who is
            // launched.
            jumper.Set("_Power", new Vector3(0, 6, 0)).Set("_Mesh", Build.Go("Mesh", pad.transform)).Set("_Root", pad)
                .Set("_WayDatas", Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(typeof(LansaNo.App.Game.Collision.Jumper).GetNestedType("WayData", System.Reflection.BindingFlags.NonPublic))))
                .Set("_TargetAttrs", new[] { target }).Set("_ResistanceAttrs", new Attr[0]);
            pad.SetActive(true);
            return jumper;
        }

        [Theory]
        [InlineData(Attr.BodyS, true)]
        [InlineData(Attr.BodyM, false)]
        public void SpringPadLaunchesBodiesOfItsSize(Attr target, bool launches)
        {
            // The pad stands where the walk toward x = 0.9 crosses it, as with the jump point.
            Stage(0, stage => { MoveZone(stage, new Vector3(0.9f, -0.5f, 0)); Spring(stage, new Vector3(0.6f, -0.2f, 0), target); });
            Cut();
            // The first second covers the fall and the landing, so the steps after it measure only
            // what the pad does.
            Engine.Run(1);
            var top = float.MinValue;
            for (int i = 0; i < 120; i++) { Engine.Step(); top = Math.Max(top, Human.transform.position.y); }
            // A launch lifts the captive above 0.5; BodyS launches it and BodyM leaves it walking
            // on the ledge top at -0.5.
            Assert.Equal(launches, top > 0.5f);
        }

        [Fact]
        public void PipeWarpsTheCaptiveThroughItsEnds()
        {
            Stage(0, stage =>
            {
                var pipe = Build.Go("Pipe", stage, typeof(Pipe));
                // The entry zone sits over the landing point, so the captive meets it right after
                // the cut; the exit zone hangs over the floor at x = 5.
                var enter = Prefabs.Zone("Enter", pipe.transform, new Vector3(0.5f, 0, 0), new Vector3(1, 1, 2));
                var exit = Prefabs.Zone("Exit", pipe.transform, new Vector3(5, -3, 0), new Vector3(1, 1, 2));
                Transform Point(string name, Vector3 p) { var t = Build.Go(name, pipe.transform).transform; t.position = p; return t; }
                // The T and U points of each end differ only in z, 0 and 1; the exit points sit on
                // the floor top at -3.5.
                pipe.GetComponent<Pipe>().Set("_Enter", enter.GetComponent<Rigidbody>()).Set("_Exit", exit.GetComponent<Rigidbody>())
                    .Set("_EnterT", Point("EnterT", new Vector3(0.7f, -0.5f, 0))).Set("_EnterU", Point("EnterU", new Vector3(0.7f, -0.5f, 1)))
                    .Set("_ExitU", Point("ExitU", new Vector3(5, -3.5f, 1))).Set("_ExitT", Point("ExitT", new Vector3(5, -3.5f, 0)));
            });
            var actions = new System.Collections.Generic.List<ActionStatus>();
            Prov.OnActionStatusObservable.Subscribe(actions.Add);
            Cut();
            Engine.Run(2);
            Assert.Contains(ActionStatus.Warp, actions);
            // Held kinematic while in Warp, two seconds after the cut.
            Assert.True(Prov.Rigid.isKinematic);
            Engine.Run(3);
            Assert.Equal(ActionStatus.Move, actions.Last());
            Assert.False(Prov.Rigid.isKinematic);
            // After the warp it is back under physics, walking, and standing at the exit's floor
            // point (5, -3.5) to within 0.1.
            Assert.Equal(5f, Human.transform.position.x, 1);
            Assert.Equal(-3.5f, Human.transform.position.y, 1);
        }

        /// <summary>An animator whose Action trigger plays Fire, whose event at its end sends AnimEvent's Attack.</summary>
        static AnimatorController Fuse() => new AnimatorController
        {
            parameters = { new AnimatorControllerParameter { name = "Action", type = AnimatorControllerParameterType.Trigger } },
            states =
            {
                new AnimatorState { name = "Idle", loop = true, transitions = { new AnimatorTransition { trigger = "Action", to = "Fire" } } },
                new AnimatorState { name = "Fire", length = 1, events = { new AnimatorEvent { time = 1, functionName = "SendEvent", intParameter = (int)AnimEvent.EventType.Attack } } },
            },
        };

        [Fact]
        public void DynamiteHoldsTheCaptiveUntilItsBombGoesOff()
        {
            Stage(0, stage =>
            {
                // The same size and place as MoveZone's zone, so the captive is caught in it at x
                // = 0 on landing.
                var dynamite = Prefabs.Zone("Dynamite", stage, new Vector3(0, 0, 0), new Vector3(2, 1.2f, 2), typeof(Dynamite));
                var sw = Build.Go("Switch", dynamite.transform, typeof(Animator));
                sw.GetComponent<Animator>().runtimeAnimatorController = Fuse();
                var bomb = Build.Go("Bomb", stage, typeof(Rigidbody), typeof(Animator), typeof(AnimEvent));
                bomb.transform.position = new Vector3(5, -3.5f, 0);
                // Kinematic so the bomb on the floor stays where it was put.
                bomb.GetComponent<Rigidbody>().isKinematic = true;
                bomb.GetComponent<Animator>().runtimeAnimatorController = Fuse();
                // The builder adds nothing, so each Blast(Clone) found below is a bare object.
                var blast = Engine.Asset("Blast", _ => { });
                dynamite.GetComponent<Dynamite>().Set("_PrefabShell", blast).Set("_Switch", sw.transform).Set("_Bombs", new System.Collections.Generic.List<Transform> { bomb.transform });
                MoveZone(stage, new Vector3(0.8f, -0.5f, 0));
            });
            Cut();
            Engine.Run(1);
            // One second after the cut the captive is held where it landed, x = 0, and no blast
            // has been made yet.
            Assert.True(Prov.IsStopMove);
            Assert.Null(GameObject.Find("Blast(Clone)"));
            Assert.Equal(0f, Human.transform.position.x, 2);
            // By 2.5 seconds the fuse's Attack event has gone off, the blast exists and the
            // captive is free again.
            Engine.Run(1.5f);
            Assert.False(Prov.IsStopMove);
            Assert.NotNull(GameObject.Find("Blast(Clone)"));
            Engine.Run(2);
            // Two seconds more bring it to the Move target at 0.8, allowing 0.15 short.
            Assert.InRange(Human.transform.position.x, 0.65f, 0.8f);
        }

        [Fact]
        public void GoalCompletesTheStage()
        {
            // The goal stands on the ledge half a unit right of the landing point.
            Stage(0, stage => Prefabs.Goal(stage, new Vector3(0.5f, 0, 0)));
            Cut();
            Engine.Run(2.5f);
            Assert.Equal(GameStatus.Complete, Status());
            Assert.True(GameObject.Find("GoalGround(Clone)").activeSelf);
            // At the goal the captive turns to face y = 180 and is made kinematic with the
            // Complete trigger set.
            Assert.Equal(180f, Human.transform.eulerAngles.y, 1);
            Assert.True(Prov.Anim.IsTriggerSet("Complete"));
            Assert.True(Prov.Rigid.isKinematic);
        }

        [Fact]
        public void DeadlyHitKillsTheCaptiveAndEndsTheGame()
        {
            // The spikes span y = -0.5 to -0.1, lying on the ledge top where the captive lands.
            Stage(0, stage => TestPrefabs.Spikes(stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2)));
            Cut();
            Engine.Run(1);
            Assert.Equal(LansaNo.App.Game.Actor.Status.Dead, Prov.GetStatus);
            Assert.Equal(GameStatus.GameOver, Status());
            // On death the main collider and animator go off and the pelvis is left to physics
            // with its own collider on, so the body falls loose.
            Assert.False(Prov.Collider.enabled);
            var pelvis = JointSetter.GetRigidbody(Human, JointName.Pelvis);
            Assert.False(pelvis.isKinematic);
            Assert.True(pelvis.GetComponent<Collider>().enabled);
            Assert.True(GameObject.Find("DeadBlood(Clone)").activeSelf);
            Assert.False(Prov.Anim.enabled);
        }

        [Theory]
        [InlineData(DamageType.Contact, false)]
        [InlineData(DamageType.Head, true)]
        public void OnlyKillingHitsKill(DamageType type, bool kills)
        {
            // Same place as the spikes above; only the damage type differs between the two cases.
            Stage(0, stage => Prefabs.Zone("Hazard", stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2), typeof(Damage)).GetComponent<Damage>().Set("_DamageType", type));
            Cut();
            Engine.Run(1);
            Assert.Equal(kills, !Prov.IsAlive);
            // A hit that does not kill leaves the game in Play.
            Assert.Equal(kills ? GameStatus.GameOver : GameStatus.Play, Status());
        }

        [Fact]
        public void BlowAwayThrowsTheDeadCaptiveAlongItsPower()
        {
            // Default BlowAway fields; the zone lies on the ledge top where the captive lands.
            Stage(0, stage => Prefabs.Zone("Fan", stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2), typeof(BlowAway)));
            Cut();
            var top = float.MinValue;
            for (int i = 0; i < 90; i++) { Engine.Step(); top = Math.Max(top, Human.transform.position.y); }
            Assert.False(Prov.IsAlive);
            // Higher than 2 is well above the 0.8 the captive hung at, so it was thrown upward.
            Assert.True(top > 2, "top " + top);
        }

        [Fact]
        public void GoalEnteredByAnEnemyCompletesNothing()
        {
            // At x = 3 the human hangs beyond the ledge, which ends at 1, and is never cut, so
            // only the enemy can reach the goal.
            Stage(3, stage =>
            {
                Prefabs.Goal(stage, new Vector3(-3, -3, 0));
                var enemy = Build.Go("Enemy", stage, typeof(Rigidbody), typeof(BoxCollider), typeof(LansaNo.App.Game.Enemy.Provider), typeof(LansaNo.App.Game.Enemy.Controller), typeof(LansaNo.App.Game.Enemy.Mover));
                enemy.transform.position = new Vector3(-3, -3.5f, 0);
                // Raising the box centre by half its default size of 1 puts its bottom at the
                // enemy's feet on the floor top.
                enemy.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            });
            Engine.Run(1);
            Assert.True(GameObject.Find("Door").GetComponent<Animator>().enabled);
            // An enemy in the goal leaves the game in Play.
            Assert.Equal(GameStatus.Play, Status());
        }

        [Fact]
        public void EquippedSkinReplacesTheModel()
        {
            Stage(0);
            var before = JointSetter.GetJoint(Human, JointName.Root);
            Assert.Equal("Skin0(Clone)", before.name);
            // The new skin is taken after one step, not at the moment of the change.
            SaveManager.Instance.Game.AvatarSkin.EquipNo = 3;
            Engine.Step();
            var model = JointSetter.GetJoint(Human, JointName.Root);
            Assert.Equal("Skin3(Clone)", model.name);
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // checks the old model was destroyed.
            Assert.True(before == null);
            Assert.All(model.GetComponentsInChildren<Transform>(), t => Assert.Equal(LayerMask.NameToLayer("Human"), t.gameObject.layer));
            Assert.Same(model.GetComponent<Animator>(), Prov.Anim);
            // While the captive is alive the new model's ragdoll is kinematic with colliders off,
            // as in the starting skin.
            Assert.All(model.GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.isKinematic));
            Assert.All(model.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));

            // With 42 the model stays as it was and the captive still hangs Caught.
            SaveManager.Instance.Game.AvatarSkin.EquipNo = 42;
            Engine.Step();
            Assert.Same(model, JointSetter.GetJoint(Human, JointName.Root));
            Assert.Equal(LansaNo.App.Game.Actor.Status.Caught, Prov.GetStatus);
        }
    }
}
