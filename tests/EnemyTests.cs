/*
 * Puts enemies, weapons and shells on the actor stage and checks who dies once the captive is
 * released with Cut. Enemy assets are assembled in code from components whose private fields are
 * filled through Set. Most tests build the stage with an extra-objects callback, cut, run the
 * engine a few seconds, then check Prov and the game status. The first argument to Stage picks the
 * layout; the callback adds objects under the stage transform.
 */
using System.Linq;
using Host;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Manager;
using UniRx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Animator = UnityEngine.Animator;
using Attribute = LansaNo.App.Game.Collision.Attribute;
using Enemy = LansaNo.App.Game.Enemy;
using System.Collections.Generic;

namespace Tests
{
    /// <summary>Enemies, weapons and shells on the actor stage.</summary>
    public class EnemyTests : StageTests
    {
        /// <summary>
        /// Copies the gunman asset under the stage at floor height y -3.5, the same height the
        /// other floor actors here use.
        /// </summary>
        static GameObject Gunman(Transform stage, float x)
        {
            var enemy = Object.Instantiate(TestPrefabs.Gunman(), stage);
            enemy.transform.position = new Vector3(x, -3.5f, 0);
            return enemy;
        }

        [Fact]
        public void GunmanSeesTheCaptiveAndShootsIt()
        {
            // Before Cut the captive survives a second in the gunman's sight. After Cut it dies
            // within three seconds, while the gunman at x -4 lives on, attacking to the right.
            Stage(4, stage => Gunman(stage, -4));
            var enemy = Object.FindObjectsOfType<Enemy.Provider>().Single();
            Engine.Run(1);
            Assert.True(Prov.IsAlive);
            Cut();
            Engine.Run(3);
            Assert.False(Prov.IsAlive);
            Assert.Equal(GameStatus.GameOver, Status());
            Assert.True(enemy.IsAlive);
            Assert.Equal(Vector3.right, enemy.AttackDir);
        }

        [Fact]
        public void WallBlocksTheGunmansView()
        {
            Stage(4, stage =>
            {
                Gunman(stage, -4);
                // A thin wall at x 2 between gunman and captive blocks the view, so no
                // ShellVelocity shell is ever spawned.
                Prefabs.Block("Wall", stage, new Vector3(2, -2, 0), new Vector3(0.2f, 3, 2));
            });
            Cut();
            Engine.Run(3);
            Assert.True(Prov.IsAlive);
            Assert.Empty(Object.FindObjectsOfType<LansaNo.App.Game.Shell.ShellVelocity>());
        }

        [Fact]
        public void AttackerSparesItsOwnerKind()
        {
            Stage(0, stage => TestPrefabs.Spikes(stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2)));
            // Spikes owned by Human leave the captive alive, so an attacker spares its owner's
            // kind.
            GameObject.Find("Spikes").GetComponent<Dead>().OwnerId = Identifier.Human;
            Cut();
            Engine.Run(1);
            Assert.True(Prov.IsAlive);
        }

        [Theory]
        [InlineData(Attr.Glide, false)]
        [InlineData(Attr.Wall, true)]
        public void CaptiveLandsOnSurfacesNotOnlyForGliding(Attr attr, bool lands)
        {
            Stage(0);
            // The ledge is removed so the only surface under the captive is the board carrying the
            // given attribute.
            Object.Destroy(GameObject.Find("Ledge"));
            var board = Prefabs.Block("Board", null, new Vector3(0, -1, 0), new Vector3(2, 1, 2));
            // Dynamic friction is requested on the Ground component; the assert below expects 0.1
            // to reach the board collider's material.
            board.AddComponent<Ground>().Set("_Attr", attr).Set("_IsDynamicFriction", true).Set("_DynamicFriction", 0.1f);
            // One step lets Ground start and apply its settings before the captive is released.
            Engine.Step();
            Cut();
            Engine.Run(1.5f);
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
            Assert.Equal(0.1f, board.GetComponent<UnityEngine.Collider>().material.dynamicFriction);
            // A Glide surface does not count as ground, so the captive stays in Air; a Wall
            // surface lands it in Move.
            Assert.Equal(lands, Prov.IsGrounded);
            Assert.Equal(lands ? ActionStatus.Move : ActionStatus.Air, Prov.GetActionStatus);
        }

        /// <summary>A dog that follows food: an enemy with a Follower, whose animator walks in an Eat state while Eat is on.</summary>
        static GameObject Dog() => Engine.Asset("Dog", dog =>
        {
            dog.layer = LayerMask.NameToLayer("Enemy");
            var body = dog.AddComponent<Rigidbody>();
            var box = dog.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.25f, 0);
            box.size = new Vector3(0.6f, 0.5f, 0.3f);
            dog.AddComponent<Enemy.Provider>().Set("_Identifier", Identifier.Dog);
            foreach (var t in new[] { typeof(Enemy.Controller), typeof(LansaNo.App.Game.Actor.Collider), typeof(Enemy.Mover), typeof(Enemy.Animator) })
                dog.AddComponent(t);
            var model = Build.Go("Model", dog.transform, typeof(JointSetter), typeof(Animator));
            // The controller has two states. Idle goes to Eat when the Eat bool is set, and Eat
            // returns to Idle when it is cleared. UniRx's ObservableStateMachineTrigger lets code
            // subscribe to state entries and exits.
            model.GetComponent<Animator>().runtimeAnimatorController = new AnimatorController
            {
                parameters = { new AnimatorControllerParameter { name = "Eat", type = AnimatorControllerParameterType.Bool }, new AnimatorControllerParameter { name = "MoveSpeed", type = AnimatorControllerParameterType.Float } },
                states =
                {
                    new AnimatorState { name = "Idle", loop = true, transitions = { new AnimatorTransition { boolName = "Eat", to = "Eat" } } },
                    new AnimatorState { name = "Eat", tag = "Eat", loop = true, transitions = { new AnimatorTransition { boolName = "Eat", boolValue = false, to = "Idle" } } },
                },
                behaviours = { typeof(UniRx.Triggers.ObservableStateMachineTrigger) },
            };
            var eyes = Build.Go("Eyes", dog.transform).transform;
            // The Follower sees from the Eyes child. An OffsetDistance of 0.4 is what leaves the
            // dog at x -1.4 when the meat sits at x -1.
            dog.AddComponent<Enemy.Follower>().Set("_Eyes", eyes).Set("_Offset", new Vector3(0, 0.25f, 0)).Set("_OffsetDistance", 0.4f);
        });

        /// <summary>The dog at x -4 on the floor, and a piece of meat at x.</summary>
        static GameObject DogAndMeat(Transform stage, float x)
        {
            var dog = Object.Instantiate(Dog(), stage);
            dog.name = "Dog";
            dog.transform.position = new Vector3(-4, -3.5f, 0);
            // The meat is marked with Attr.Foods, the attribute the dog follows, and rests just
            // above the floor at y -3.35.
            var food = Build.Go("Meat", stage, typeof(Rigidbody), typeof(BoxCollider), typeof(Attribute));
            food.transform.position = new Vector3(x, -3.35f, 0);
            food.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            food.GetComponent<Attribute>().Set("_Attrs", new[] { Attr.Foods });
            return food;
        }

        [Fact]
        public void DogFollowsFoodAndGivesUpWhenItFlies()
        {
            Stage(4, stage =>
            {
                var food = DogAndMeat(stage, -1);
                // A trigger sphere of radius 0.5 is added around the meat's 0.3 box.
                var smell = Build.Go("Smell", food.transform, typeof(SphereCollider)).GetComponent<SphereCollider>();
                smell.radius = 0.5f;
                smell.isTrigger = true;
            });
            var dog = GameObject.Find("Dog").GetComponent<Enemy.Provider>();
            Engine.Run(4);
            Assert.Equal(ActionStatus.Follow, dog.GetActionStatus);
            Assert.True(dog.IsDontChangeAction);
            // The dog stops 0.4 short of the meat, matching the Follower's OffsetDistance.
            Assert.Equal(-1.4f, dog.transform.position.x, 1);

            // Sending the meat off at 5 units per second makes the dog give up within one step and
            // return to Move.
            GameObject.Find("Meat").GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
            Engine.Step();
            Assert.Equal(ActionStatus.Move, dog.GetActionStatus);
            Assert.False(dog.IsDontChangeAction);
        }

        [Fact]
        public void DogTakesOnlyTheFoodItsBoxTouches()
        {
            // The dog's 0.6-wide box spans x -4.3 to -3.7. Meat at -3.5 covers -3.65 to -3.35,
            // leaving a 0.05 gap, so it is ignored. Moved to -3.8, it covers -3.95 to -3.65,
            // overlaps the box, and is followed.
            Stage(4, stage => DogAndMeat(stage, -3.5f));
            var dog = GameObject.Find("Dog").GetComponent<Enemy.Provider>();
            Engine.Run(1);
            Assert.NotEqual(ActionStatus.Follow, dog.GetActionStatus);
            GameObject.Find("Meat").transform.position = new Vector3(-3.8f, -3.35f, 0);
            Engine.Run(0.5f);
            Assert.Equal(ActionStatus.Follow, dog.GetActionStatus);
        }

        [Fact]
        public void BruteStrikesEveryIntervalWithItsFist()
        {
            Stage(0, stage =>
            {
                // The brute reuses the gunman with its Attacker and gun removed and an
                // AttackerAuto facing left, so its only weapon is the fist below.
                var brute = Object.Instantiate(TestPrefabs.Gunman(), stage);
                brute.name = "Brute";
                Object.DestroyImmediate(brute.GetComponent<Enemy.Attacker>());
                Object.DestroyImmediate(brute.transform.Find("Gun").gameObject);
                brute.AddComponent<Enemy.AttackerAuto>().Set("_Direction", Vector3.left);
                brute.transform.position = new Vector3(0.8f, -0.5f, 0);
                // The fist is a killing trigger carrying a weapon Body, placed half a unit left of
                // and above the brute.
                var fist = Build.Go("Fist", brute.transform, typeof(BoxCollider), typeof(Dead), typeof(LansaNo.App.Game.Weapon.Body));
                fist.transform.localPosition = new Vector3(-0.5f, 0.5f, 0);
                fist.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.6f, 1);
                fist.GetComponent<BoxCollider>().isTrigger = true;
            });
            var fist = GameObject.Find("Fist").GetComponent<BoxCollider>();
            // After one step the fist collider is off, so it kills only while a strike switches it
            // on.
            Engine.Step();
            Assert.False(fist.enabled);
            Cut();
            Engine.Run(3);
            Assert.False(Prov.IsAlive);
            Assert.True(GameObject.Find("Brute").GetComponent<Enemy.Provider>().IsAlive);
        }

        [Fact]
        public void GorillaOnTheRopeFallsWhenTheCaptiveIsFreed()
        {
            Stage(-1, stage =>
            {
                // Rope and gorilla both start under Rig. As the asserts after setup show, the
                // Gorilla component with _IsFixedRope makes the body kinematic and moves it under
                // the rope.
                var rig = Build.Go("Rig", stage);
                var rope = Object.Instantiate(Resources.Load<GameObject>("Rope/Rope"), rig.transform);
                rope.transform.position = new Vector3(3, 3, 0);
                var gorilla = Object.Instantiate(TestPrefabs.Gunman(), rig.transform);
                gorilla.name = "Gorilla";
                gorilla.transform.position = new Vector3(3, 0.8f, 0);
                gorilla.AddComponent<Enemy.Gorilla>().Set("_IsFixedRope", true);
            });
            var gorilla = GameObject.Find("Gorilla");
            Assert.True(gorilla.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal("Rope(Clone)", gorilla.transform.parent.name);
            // While the rope holds, the gorilla stays at y 0.8. After Cut it turns dynamic, goes
            // back under Rig and drops to the floor at -3.5.
            Engine.Run(1);
            Assert.Equal(0.8f, gorilla.transform.position.y, 2);
            Cut();
            Engine.Run(1.5f);
            Assert.False(gorilla.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal("Rig", gorilla.transform.parent.name);
            Assert.Equal(-3.5f, gorilla.transform.position.y, 2);
        }

        /// <summary>A thrown or fired shell: a trigger that kills, on the Shell layer, with a body to fly.</summary>
        static GameObject Missile<T>(string name, bool gravity, System.Action<GameObject> more = null, bool solid = true) where T : Component => Engine.Asset(name, go =>
        {
            go.layer = LayerMask.NameToLayer("Shell");
            go.AddComponent<Rigidbody>().useGravity = gravity;
            var trigger = go.AddComponent<SphereCollider>();
            trigger.radius = 0.1f;
            trigger.isTrigger = true;
            // Without the solid box only the trigger remains, so the shell cannot collide with
            // bodies; the rocket is built this way.
            if (solid) go.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            go.AddComponent<T>();
            // more runs last, after T is added, so it can set fields on the T component.
            more?.Invoke(go);
        });

        [Theory]
        [InlineData("Launcher")]
        [InlineData("Knife")]
        [InlineData("Grenade")]
        [InlineData("Tackle")]
        public void EnemyWeaponsKillAtTheAttackEvent(string weapon)
        {
            Stage(4, stage =>
            {
                var enemy = Gunman(stage, -4);
                // Removing the gun leaves the weapon added below as the enemy's only way to kill.
                Object.DestroyImmediate(enemy.transform.Find("Gun").gameObject);
                var hand = enemy.transform.Find("Model/RightHand");
                var holder = Build.Go(weapon, enemy.transform);
                // The holder stays inactive while its component is added and its fields are set.
                // Activating it afterwards means the weapon's start-up code sees the fields
                // already in place.
                holder.SetActive(false);
                switch (weapon)
                {
                    case "Launcher":
                        holder.AddComponent<LansaNo.App.Game.Weapon.Launcher>().Set("_Muzzle", hand.gameObject).Set("_Shell", Missile<LansaNo.App.Game.Shell.ShellImpact>("Rocket", false, solid: false));
                        break;
                    case "Knife":
                        Build.Go("Blade", holder.transform);
                        holder.AddComponent<LansaNo.App.Game.Weapon.Knife>().Set("_Joint", hand).Set("_Shell", Missile<LansaNo.App.Game.Shell.ShellImpact>("ThrownKnife", false));
                        break;
                    case "Tackle":
                        // Tackle is added to the enemy itself, with a killing trigger in front and
                        // a charge speed of 6, so the holder stays empty.
                        var horn = Build.Go("Horn", enemy.transform, typeof(BoxCollider), typeof(Dead));
                        horn.transform.localPosition = new Vector3(0, 0.5f, 0);
                        horn.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.6f, 0.6f);
                        horn.GetComponent<BoxCollider>().isTrigger = true;
                        enemy.AddComponent<LansaNo.App.Game.Weapon.Tackle>().Set("_Collider", horn.GetComponent<BoxCollider>()).Set("_Speed", 6f).Set("_OffsetDistance", 0.3f);
                        break;
                    default:
                        // Both hands use the same joint. The grenade leaves with force (8, 3, 0),
                        // to the right and up towards the captive, and carries the explosion
                        // prefab.
                        holder.AddComponent<LansaNo.App.Game.Weapon.Grenade>().Set("_LeftHand", hand).Set("_RightHand", hand)
                            .Set("_Offset", new Vector3(0.3f, 0.8f, 0)).Set("_Force", new Vector3(8, 3, 0))
                            .Set("_Shell", Missile<LansaNo.App.Game.Shell.ShellGrenade>("Pineapple", true, g => g.GetComponent<LansaNo.App.Game.Shell.ShellGrenade>().Set("_PrefabExplosion", Prefabs.Explosion())));
                        break;
                }
                holder.SetActive(true);
            });
            Cut();
            Engine.Run(4);
            Assert.False(Prov.IsAlive);
            Assert.Equal(GameStatus.GameOver, Status());
        }

        [Fact]
        public void EnemysBoardBreaksWhenItDies()
        {
            Stage(4, stage =>
            {
                var enemy = Gunman(stage, -4);
                enemy.name = "Boarded";
                // Kept inactive while the board is wired, so EnemyBoard starts with its animator
                // already set.
                enemy.SetActive(false);
                Object.DestroyImmediate(enemy.GetComponent<Enemy.Attacker>());
                var board = Build.Go("Board", enemy.transform, typeof(Animator));
                // The board's controller goes from Idle to a 0.5 s Break state on the Break
                // trigger.
                board.GetComponent<Animator>().runtimeAnimatorController = Prefabs.Controller(new[] { "Break" }, new string[0], new string[0], new string[0],
                    new AnimatorState { name = "Idle", loop = true, transitions = { new AnimatorTransition { trigger = "Break", to = "Break" } } }, new AnimatorState { name = "Break", length = 0.5f });
                // The two planks are what gain a Rigidbody when the enemy dies, as the Plank0
                // check shows.
                for (int i = 0; i < 2; i++) Build.Go("Plank" + i, board.transform);
                enemy.AddComponent<LansaNo.App.Game.Gimmick.EnemyBoard>().Set("_Anim", board.GetComponent<Animator>());
                enemy.SetActive(true);
            });
            var board = GameObject.Find("Board");
            Engine.Step();
            Assert.True(board.activeSelf);
            // An explosion at the enemy kills it, and within one second the board object is
            // switched off.
            Object.Instantiate(Prefabs.Explosion(), new Vector3(-4, -3, 0), Quaternion.identity);
            Engine.Run(0.1f);
            Assert.False(GameObject.Find("Boarded").GetComponent<Enemy.Provider>().IsAlive);
            Assert.NotNull(board.transform.Find("Plank0").GetComponent<Rigidbody>());
            Engine.Run(1);
            Assert.False(board.activeSelf);
        }

        static GameObject Crocodile() => Engine.Asset("Crocodile", croc =>
        {
            croc.layer = LayerMask.NameToLayer("Enemy");
            croc.AddComponent<Rigidbody>();
            var box = croc.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.25f, 0);
            box.size = new Vector3(0.8f, 0.5f, 0.4f);
            croc.AddComponent<Enemy.Provider>().Set("_Identifier", Identifier.Crocodile);
            // Unlike the dog, the crocodile has no Enemy.Animator; its model controller takes only
            // the Action and Back triggers.
            foreach (var t in new[] { typeof(Enemy.Controller), typeof(LansaNo.App.Game.Actor.Collider), typeof(Enemy.Mover) }) croc.AddComponent(t);
            var model = Build.Go("Model", croc.transform, typeof(JointSetter), typeof(Animator));
            model.GetComponent<Animator>().runtimeAnimatorController = Triggers("Action", "Back");
            var chin = Build.Go("Chin", model.transform);
            // The jaw is a killing trigger 2.2 units to the left of the body, giving the bite its
            // reach from the bank. It starts inactive.
            var jaw = Build.Go("Jaw", croc.transform, typeof(BoxCollider), typeof(Dead));
            jaw.transform.localPosition = new Vector3(-2.2f, 0.3f, 0);
            jaw.GetComponent<BoxCollider>().size = new Vector3(1.2f, 0.4f, 1);
            jaw.GetComponent<BoxCollider>().isTrigger = true;
            jaw.SetActive(false);
            var eyes = Build.Go("Eyes", croc.transform);
            eyes.transform.localPosition = new Vector3(0, 0.3f, 0);
            // With _AttackToIdleSec at 0.5, the jaw closes and the crocodile is back in Move
            // before the second one-second run ends.
            croc.AddComponent<Enemy.Crocodile>().Set("_JointChin", chin.transform).Set("_AttackCollider", jaw.transform).Set("_MeshRoot", model).Set("_AttackToIdleSec", 0.5f);
            croc.AddComponent<Enemy.Attacker>().Set("_Eyes", eyes.transform).Set("_Direction", new List<Vector3> { Vector3.left });
        });

        [Fact]
        public void CrocodileBitesWithItsJawAndDiesOnlyAsItsRuleSays()
        {
            Stage(0, stage =>
            {
                // The crocodile stands on a bank at x 2.4 and faces left towards the captive,
                // through the Attacker's single Left direction.
                Prefabs.Block("Bank", stage, new Vector3(2.4f, -0.5f, 0), new Vector3(1.2f, 1, 2));
                var croc = Object.Instantiate(Crocodile(), stage);
                croc.name = "Croc";
                croc.transform.position = new Vector3(2.4f, 0, 0);
            });
            var croc = GameObject.Find("Croc");
            var prov = croc.GetComponent<Enemy.Provider>();
            Cut();
            Engine.Run(1);
            Assert.False(Prov.IsAlive);
            // The bite sets Action; one second later the jaw is off and the crocodile is back in
            // Move.
            Assert.True(croc.GetComponentInChildren<Animator>().IsTriggerSet("Action"));
            Engine.Run(1);
            Assert.False(croc.transform.Find("Jaw").gameObject.activeSelf);
            Assert.Equal(ActionStatus.Move, prov.GetActionStatus);

            // A contact, and a deadly stomp from another enemy standing on its back, leave it alive.
            var hits = 0;
            // Slap is a Contact damage zone over the crocodile. Rider is an enemy Provider one
            // unit above, whose Stomp zone reaches down onto the crocodile's back.
            var slap = Prefabs.Zone("Slap", croc.transform.parent, croc.transform.position, Vector3.one, typeof(Damage)).GetComponent<Damage>().Set("_DamageType", DamageType.Contact);
            var rider = new GameObject("Rider", typeof(Enemy.Provider));
            rider.transform.position = croc.transform.position + Vector3.up;
            var stomp = Prefabs.Zone("Stomp", rider.transform, new Vector3(0, -0.4f, 0), new Vector3(1, 0.4f, 1), typeof(Dead)).GetComponent<Dead>();
            // Counting hits from both zones shows each one touched the crocodile, so its survival
            // comes from its death rule and not from a miss.
            slap.OnHitObservable().Merge(stomp.OnHitObservable()).Subscribe(_ => hits++);
            Engine.Run(0.2f);
            Assert.Equal(2, hits);
            Assert.True(prov.IsAlive);
            // An explosion one unit to its left kills it, and death switches off its body box.
            Object.Instantiate(Prefabs.Explosion(), croc.transform.position + new Vector3(-1, 0.25f, 0), Quaternion.identity);
            Engine.Run(0.2f);
            Assert.False(prov.IsAlive);
            Assert.False(croc.GetComponent<BoxCollider>().enabled);
        }

        [Fact]
        public void EnemiesPatrolTheirZoneOrWalkToTheirTarget()
        {
            Stage(4, stage =>
            {
                // Guard starts inside a MoveZone 3 wide centred at x -5. Walker starts in a
                // MoveTarget zone pointing at Spot, x 2.5.
                foreach (var (name, x) in new[] { ("Guard", -5f), ("Walker", 1f) })
                {
                    var enemy = Gunman(stage, x);
                    enemy.name = name;
                    Object.DestroyImmediate(enemy.GetComponent<Enemy.Attacker>());
                }
                Prefabs.Zone("Zone", stage, new Vector3(-5, -3, 0), new Vector3(3, 1, 2), typeof(Enemy.MoveZone));
                var target = Build.Go("Spot", stage).transform;
                target.position = new Vector3(2.5f, -3.5f, 0);
                Prefabs.Zone("Lure", stage, new Vector3(1, -3, 0), new Vector3(1, 1, 2), typeof(Enemy.MoveTarget)).GetComponent<Enemy.MoveTarget>().Set("_Target", target);
            });
            var guard = GameObject.Find("Guard").transform;
            // min starts at 0 and max at -9, so the guard's first readings replace both. The 600
            // steps give it time to turn at both ends.
            float min = 0, max = -9;
            for (int i = 0; i < 600; i++)
            {
                Engine.Step();
                min = Mathf.Min(min, guard.position.x);
                max = Mathf.Max(max, guard.position.x);
            }
            // The zone spans x -6.5 to -3.5, and the guard's extremes must land within about 0.2
            // of those edges.
            Assert.InRange(min, -6.6f, -6.3f);
            Assert.InRange(max, -3.7f, -3.4f);
            Assert.Equal(2.5f, GameObject.Find("Walker").transform.position.x, 1);
        }
    }
}
