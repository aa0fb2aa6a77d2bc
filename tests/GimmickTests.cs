/*
 * Builds each remaining stage gimmick in code, fills its private fields with Set, and triggers it
 * as the game does: by releasing the captive with Cut, by an explosion, by contact, or on the
 * gimmick's own timer. Asserts read animator triggers through IsTriggerSet, collider and rigidbody
 * state, and whether Prov still lives. Objects whose components read their fields on start are
 * built inactive and switched on after wiring. Moving gimmicks share StopsWhenTheStageIsOver to
 * check that they freeze at GameOver.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Gimmick;
using LansaNo.App.Game.Rope;
using LansaNo.App.Manager;
using LansaNo.Core;
using UniRx;
using UnityEngine;
using Xunit;
using Animator = UnityEngine.Animator;
using Object = UnityEngine.Object;
using Attribute = LansaNo.App.Game.Collision.Attribute;
using Collider = UnityEngine.Collider;

namespace Tests
{
    /// <summary>The other gimmicks, each triggered as in the game.</summary>
    public class GimmickTests : StageTests
    {
        /// <summary>
        /// Most gimmicks here drive a controller that has only the Action and Back triggers.
        /// </summary>
        static AnimatorController Actions() => Triggers("Action", "Back");

        /// <summary>
        /// Sets GameOver and allows one step for it to be picked up, then expects no movement at
        /// all over the next half second.
        /// </summary>
        static void StopsWhenTheStageIsOver(Transform moving)
        {
            GameController.Instance.SetStatus(GameStatus.GameOver);
            Engine.Step();
            var x = moving.position.x;
            Engine.Run(0.5f);
            Assert.Equal(x, moving.position.x);
        }

        [Fact]
        public void BombLandsExplodesAndKillsWhatItsBlastReaches()
        {
            Stage(0);
            Cut();
            Engine.Run(1.5f);
            // The bomb is dropped at (0.7, 1) after the captive has had 1.5 s to land.
            var bomb = Object.Instantiate(Engine.Asset("Bomb", go =>
            {
                go.AddComponent<Rigidbody>();
                go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                go.AddComponent<Animator>().runtimeAnimatorController = Actions();
                go.AddComponent<Bomb>().Set("_PrefabShell", Prefabs.Explosion());
            }), new Vector3(0.7f, 1, 0), Quaternion.identity);
            Engine.Run(0.6f);
            Assert.True(bomb.GetComponent<Animator>().IsTriggerSet("Action"));
            // Landing sets Action and makes the bomb kinematic. Its blast kills the captive, and
            // half a second later the explosion clone is gone.
            Assert.True(bomb.GetComponent<Rigidbody>().isKinematic);
            Assert.False(Prov.IsAlive);
            Engine.Run(0.5f);
            Assert.Null(GameObject.Find("Explosion(Clone)"));
        }

        [Fact]
        public void WallShieldsFromTheBlast()
        {
            // A wall at x 0.8 stands between the captive and the first blast at x 1.5, which
            // spares it. The second blast at x -1, on the open side, kills.
            Stage(0, stage => Prefabs.Block("Wall", stage, new Vector3(0.8f, 0, 0), new Vector3(0.2f, 1, 2)));
            Cut();
            Engine.Run(1.5f);
            Object.Instantiate(Prefabs.Explosion(), new Vector3(1.5f, -0.2f, 0), Quaternion.identity);
            Engine.Run(0.5f);
            Assert.True(Prov.IsAlive);
            Object.Instantiate(Prefabs.Explosion(), new Vector3(-1, -0.2f, 0), Quaternion.identity);
            Engine.Run(0.5f);
            Assert.False(Prov.IsAlive);
        }

        [Fact]
        public void CageOpensWhenCutDownAndGivesTheReward()
        {
            Stage(4, stage =>
            {
                // A UIManager is created so the cage's reward has somewhere to go; IsReward is
                // read from it below.
                new GameObject("UIManager", typeof(UIManager));
                var cage = Object.Instantiate(Prefabs.Cage(Avatars), stage);
                cage.name = "Cage";
                cage.transform.position = new Vector3(-3, 0.8f, 0);
                var rope = Object.Instantiate(Resources.Load<GameObject>("Rope/Rope"), stage);
                rope.transform.position = new Vector3(-3, 3, 0);
                rope.GetComponent<Rope>().Set("_PostJoint", cage);
                // BonusAvatarNo 8 selects the avatar placed in the cage, found below as
                // Skin8(Clone), which plays its Cage trigger.
                SaveManager.Instance.Game.AvatarSkin.BonusAvatarNo = 8;
            });
            var avatar = GameObject.Find("Skin8(Clone)");
            Assert.True(avatar.GetComponent<Animator>().IsTriggerSet("Cage"));
            Assert.False(UIManager.Instance.IsReward);
            // The swipe at y 2.5 from x -4 to -2 crosses the rope hanging above the cage at x -3.
            Swipe(-4, 2.5f, -2, 2.5f);
            Assert.True(UIManager.Instance.IsReward);
            // Breaking the cage sends the bonus to analytics exactly once and marks stage 0's save
            // data.
            Assert.Single(Log, "GAUtility.SendBonusBreak -1 8");
            Assert.True(SaveManager.Instance.GetStageData(GameMode.Normal, 0).Analytics.IsGABonusBreak);
            Engine.Run(3);
            // Three seconds later the bars are gone and the avatar has played Action and been
            // hidden.
            Assert.False(GameObject.Find("Bars") != null);
            Assert.True(avatar.GetComponent<Animator>().IsTriggerSet("Action"));
            Assert.False(avatar.activeSelf);
        }

        [Fact]
        public void CannonFiresAtTheCaptiveInFrontOfIt()
        {
            Stage(0, stage =>
            {
                // The cannon at x -4 aims right through its muzzle. The 10 s interval allows only
                // one shot during the test.
                var cannon = Build.Go("Cannon", stage, typeof(Animator), typeof(Cannon));
                cannon.transform.position = new Vector3(-4, 0, 0);
                cannon.GetComponent<Animator>().runtimeAnimatorController = Actions();
                var muzzle = Build.Go("Muzzle", cannon.transform).transform;
                muzzle.rotation = Quaternion.LookRotation(Vector3.right);
                cannon.GetComponent<Cannon>().Set("_Muzzle", muzzle).Set("_PrefabShell", TestPrefabs.Bullet()).Set("_Interval", 10f);
            });
            var cannon = GameObject.Find("Cannon").GetComponent<Animator>();
            // Before Cut the cannon holds fire; once the captive is in front of it, the cannon
            // fires and the bullet kills.
            Engine.Run(0.5f);
            Assert.False(cannon.IsTriggerSet("Action"));
            Cut();
            Engine.Run(1.5f);
            Assert.True(cannon.IsTriggerSet("Action"));
            Assert.False(Prov.IsAlive);
        }

        [Fact]
        public void BoardBreaksOnlyUnderExplosions()
        {
            Stage(4, stage =>
            {
                var board = Build.Go("Board", stage, typeof(Rigidbody), typeof(BoxCollider), typeof(BreakBoard));
                board.GetComponent<Rigidbody>().isKinematic = true;
                Build.Go("Mesh", board.transform);
                // Debris is the effect spawned when the board breaks.
                board.GetComponent<BreakBoard>().Set("_PrefabEffect", Engine.Asset("Debris", d => d.AddComponent<ParticleSystem>()));
            });
            var board = GameObject.Find("Board");
            // Spikes on the board register a hit without breaking it; only the explosion below
            // destroys it and leaves debris.
            var spikes = TestPrefabs.Spikes(board.transform.parent, board.transform.position, Vector3.one).GetComponent<Dead>();
            var hits = 0;
            spikes.OnHitObservable().Subscribe(_ => hits++);
            Engine.Run(0.1f);
            Assert.Equal(1, hits);
            Assert.True(board != null);
            Object.Instantiate(Prefabs.Explosion(), new Vector3(0, 0.5f, 0), Quaternion.identity);
            Engine.Run(0.2f);
            Assert.True(board == null);
            Assert.NotNull(GameObject.Find("Debris(Clone)"));
        }

        [Fact]
        public void PlatformMovesWhilePlayingOnly()
        {
            Stage(4, stage =>
            {
                var platform = Build.Go("Platform", stage, typeof(MovePingpong));
                platform.transform.position = new Vector3(-3, 2, 0);
                var body = Build.Go("PlatformBody", platform.transform, typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>();
                body.useGravity = false;
                // Speed 1 with MoveSec 1 moves the body about 0.3 to the right in 0.3 s.
                platform.GetComponent<MovePingpong>().Set("_Speed", 1f).Set("_MoveSec", 1f);
            });
            var body = GameObject.Find("PlatformBody").transform;
            var x0 = body.position.x;
            Engine.Run(0.3f);
            Assert.Equal(x0 + 0.3f, body.position.x, 1);
            StopsWhenTheStageIsOver(body);
        }

        [Fact]
        public void TrapSnapsAtTheLivingAndResets()
        {
            Stage(0, stage =>
            {
                // The jaws start off. When the captive enters the zone, the trap plays Action and
                // the jaws kill. After _AttackIdleSec of 0.5 they switch off and Back plays.
                var trap = Prefabs.Zone("Trap", stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2), typeof(Animator), typeof(Trap));
                trap.GetComponent<Animator>().runtimeAnimatorController = Actions();
                var dead = Prefabs.Zone("Jaws", trap.transform, Vector3.zero, new Vector3(2, 0.4f, 2), typeof(Dead));
                trap.GetComponent<Trap>().Set("_Dead", dead).Set("_AttackIdleSec", 0.5f);
            });
            var jaws = GameObject.Find("Trap").transform.Find("Jaws").gameObject;
            Assert.False(jaws.activeSelf);
            Cut();
            Engine.Run(0.7f);
            Assert.True(GameObject.Find("Trap").GetComponent<Animator>().IsTriggerSet("Action"));
            Assert.False(Prov.IsAlive);
            Engine.Run(0.5f);
            Assert.False(jaws.activeSelf);
            Assert.True(GameObject.Find("Trap").GetComponent<Animator>().IsTriggerSet("Back"));
        }

        [Fact]
        public void EffectPoolPlacesItsEffectsAndTakesThemBackWhenDone()
        {
            Stage(4);
            var manager = EffectManager.Instance;
            var holder = new GameObject("Holder").transform;
            // Activate puts the pooled effect at the given pose under the given parent and starts
            // its particles. When done, the effect returns under the manager.
            var effect = manager.Activate(EffectType.Rain, new Vector3(1, 2, 0), Quaternion.identity, holder);
            Assert.Equal(new Vector3(1, 2, 0), effect.transform.position);
            Assert.Same(holder, effect.transform.parent);
            Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
            Engine.Run(2.5f);
            Assert.Same(manager.transform, effect.transform.parent);
            // EffectType.Max is past the last kind, so Activate returns null.
            Assert.Null(manager.Activate(EffectType.Max, Vector3.zero, Quaternion.identity));
        }

        [Fact]
        public void BucketTipsWaterThatShutsTheReceiver()
        {
            Stage(4, stage =>
            {
                // The receiver has only an Off trigger; water reaching it sets Off and disables
                // its collider.
                var receiver = Build.Go("Receiver", stage, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(WaterReceiver));
                receiver.transform.position = new Vector3(-3, -3.2f, 0);
                receiver.GetComponent<Rigidbody>().isKinematic = true;
                receiver.GetComponent<BoxCollider>().size = new Vector3(1, 0.6f, 1);
                receiver.GetComponent<Animator>().runtimeAnimatorController = Triggers("Off");
                var bucket = Build.Go("Bucket", stage, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(Bucket));
                bucket.transform.position = new Vector3(-3, 1, 0);
                bucket.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
                bucket.GetComponent<Animator>().runtimeAnimatorController = Actions();
                // The water shell is a kinematic Contact damage trigger marked Attr.Water.
                var water = Engine.Asset("Water", w =>
                {
                    w.AddComponent<Attribute>().Set("_Attrs", new[] { Attr.Water });
                    w.AddComponent<Rigidbody>().isKinematic = true;
                    var box = w.AddComponent<BoxCollider>();
                    box.isTrigger = true;
                    box.size = new Vector3(1, 1, 1);
                    w.AddComponent<Damage>().Set("_DamageType", DamageType.Contact);
                });
                bucket.GetComponent<Bucket>().Set("_PrefabShell", water);
            });
            // Without any Cut, the bucket plays Action and spawns its water within 1.5 s.
            Engine.Run(1.5f);
            Assert.True(GameObject.Find("Bucket").GetComponent<Animator>().IsTriggerSet("Action"));
            Assert.NotNull(GameObject.Find("Water(Clone)"));
            var receiver = GameObject.Find("Receiver");
            Assert.True(receiver.GetComponent<Animator>().IsTriggerSet("Off"));
            Assert.False(receiver.GetComponent<Collider>().enabled);
        }

        [Fact]
        public void CutAndTriggersSwitchTheStagesHelpers()
        {
            Stage(0, stage =>
            {
                // The stage's own rope is the first child carrying a Rope.
                var rope = stage.Cast<Transform>().First(t => t.GetComponent<Rope>() != null).gameObject;
                // Tutorial and CutDisable both watch that rope, and Cut removes them before any
                // engine run.
                Build.Go("Hint", stage, typeof(Tutorial)).GetComponent<Tutorial>().Set("_Rope", rope);
                Build.Go("Arrow", stage, typeof(CutDisable)).GetComponent<CutDisable>().Set("_Rope", rope);
                // The switch zone lies where the captive lands; when active it turns on its hidden
                // Lamp child.
                var switcher = Prefabs.Zone("Switch", stage, new Vector3(0, -0.2f, 0), new Vector3(2, 0.6f, 2), typeof(Switcher));
                Build.Go("Lamp", switcher.transform).SetActive(false);
                switcher.GetComponent<Switcher>().Set("_IsActive", true);
                var effect = Prefabs.Zone("Sparkle", stage, new Vector3(0, -0.2f, 0), new Vector3(2, 0.6f, 2), typeof(Effect));
                effect.GetComponent<Effect>().Set("_EffectType", EffectType.Spray).Set("_Target", effect.transform);
                // ResourceManager holds the background data that BgChanger reads to set the
                // backdrop's _MainTex to the first background's Default texture.
                new GameObject("ResourceManager", typeof(ResourceManager)).GetComponent<ResourceManager>().Set("_DataBg", Data.Get().Bg);
                var wall = Build.Go("Backdrop", stage, typeof(MeshRenderer), typeof(LansaNo.App.Game.BgChanger));
                wall.GetComponent<MeshRenderer>().materials = new[] { new Material((Shader)null) };
            });
            Assert.Same(Data.Get().Bg.BgList[0].Default, GameObject.Find("Backdrop").GetComponent<MeshRenderer>().material.GetTexture(Shader.PropertyToID("_MainTex")));
            Cut();
            Assert.Null(GameObject.Find("Hint"));
            Assert.Null(GameObject.Find("Arrow"));
            Engine.Run(1);
            Assert.True(GameObject.Find("Switch").transform.Find("Lamp").gameObject.activeSelf);
            Assert.True(GameObject.Find("Spray(Clone)").activeSelf);
        }

        [Fact]
        public void SawGoesRoundItsPathAndSwayingPlatformStopsWithTheStage()
        {
            Stage(4, stage =>
            {
                var saw = Build.Go("SawRig", stage, typeof(ElectricSaw));
                saw.transform.position = new Vector3(-3, 1, 0);
                var blade = Build.Go("Blade", saw.transform, typeof(BoxCollider));
                // Four points trace a 2-by-2 square from (-4, 0) round to (-2, 0), and the blade
                // starts at the first.
                var paths = new[] { new Vector3(-4, 0, 0), new Vector3(-4, 2, 0), new Vector3(-2, 2, 0), new Vector3(-2, 0, 0) }
                    .Select((p, i) => { var t = Build.Go("P" + i, saw.transform).transform; t.position = p; return t; }).ToList();
                blade.transform.position = paths[0].position;
                // The blade's extremes over 300 steps must fall within about 0.2 of the square's
                // sides.
                saw.GetComponent<ElectricSaw>().Set("_Paths", paths).Set("_Saw", blade.transform).Set("_Sec", 4f).Set("_CornerLength", 0.3f).Set("_IsAutoStart", true);
                var sway = Build.Go("Sway", stage, typeof(MovePingpongSin));
                sway.transform.position = new Vector3(2, 2, 0);
                Build.Go("SwayBody", sway.transform, typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>().useGravity = false;
                // A range of 2 along x gives a total swing of about 2, which the spread between
                // swayMin and swayMax checks.
                sway.GetComponent<MovePingpongSin>().Set("_Range", new Vector2(2, 0)).Set("_Sec", new Vector2(2, 0));
            });
            var blade = GameObject.Find("Blade").transform;
            var sway = GameObject.Find("SwayBody").transform;
            float minX = 0, maxX = -9, minY = 9, maxY = -9, swayMin = 9, swayMax = -9;
            for (int i = 0; i < 300; i++)
            {
                Engine.Step();
                minX = Mathf.Min(minX, blade.position.x); maxX = Mathf.Max(maxX, blade.position.x);
                minY = Mathf.Min(minY, blade.position.y); maxY = Mathf.Max(maxY, blade.position.y);
                swayMin = Mathf.Min(swayMin, sway.position.x); swayMax = Mathf.Max(swayMax, sway.position.x);
            }
            Assert.InRange(minX, -4.05f, -3.8f);
            Assert.InRange(maxX, -2.2f, -1.95f);
            Assert.InRange(minY, -0.05f, 0.2f);
            Assert.InRange(maxY, 1.8f, 2.05f);
            Assert.InRange(swayMax - swayMin, 1.8f, 2.05f);
            StopsWhenTheStageIsOver(sway);
        }

        [Fact]
        public void SwordboxLaunchesItsKnivesAndSteelTrapClosesOnTheCaptive()
        {
            Stage(0, stage =>
            {
                // The swordbox zone sits above the captive. Its single knife, at x 3 and pointing
                // up, starts kinematic.
                var box = Prefabs.Zone("Swordbox", stage, new Vector3(0, 0.55f, 0), new Vector3(2, 0.4f, 2), typeof(Swordbox));
                var knife = Build.Go("SwordKnife", box.transform, typeof(Rigidbody));
                knife.transform.position = new Vector3(3, 1, 0);
                knife.transform.rotation = Quaternion.LookRotation(Vector3.up);
                knife.GetComponent<Rigidbody>().isKinematic = true;
                box.GetComponent<Swordbox>().Set("_Knifes", new List<Rigidbody> { knife.GetComponent<Rigidbody>() }).Set("_Power", 5f);

                // The steel trap's Jaws zone kills the captive and is switched off again, while
                // the mesh collider goes from off to on.
                var trap = Prefabs.Zone("SteelTrap", stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2), typeof(Dead), typeof(SteelTrap));
                var jaws = Prefabs.Zone("Jaws", trap.transform, Vector3.zero, new Vector3(2, 0.4f, 2), typeof(Dead));
                var mesh = Build.Go("JawMesh", trap.transform, typeof(BoxCollider));
                trap.GetComponent<SteelTrap>().Set("_Dead", jaws.GetComponent<Dead>()).Set("_MeshColliders", new List<Collider> { mesh.GetComponent<BoxCollider>() });
            });
            var knife = GameObject.Find("SwordKnife").GetComponent<Rigidbody>();
            var mesh = GameObject.Find("JawMesh").GetComponent<Collider>();
            Assert.False(mesh.enabled);
            Cut();
            Engine.Run(0.6f);
            Assert.True(mesh.enabled);
            Assert.False(GameObject.Find("SteelTrap").transform.Find("Jaws").gameObject.activeSelf);
            Assert.False(Prov.IsAlive);
            // Power 5 launches the knife: it is no longer kinematic and has risen above its
            // starting height of 1.
            Assert.False(knife.isKinematic);
            Assert.True(knife.transform.position.y > 1);
        }

        [Fact]
        public void BlastBreaksTheCannonWhichFadesAway()
        {
            Stage(4, stage =>
            {
                var rig = Build.Go("CannonRig", stage);
                // The rig stays inactive until BreakCannon is wired, so it starts with every field
                // set.
                rig.SetActive(false);
                rig.transform.position = new Vector3(-3, -3, 0);
                var body = Build.Go("CannonBody", rig.transform, typeof(Rigidbody), typeof(BoxCollider));
                body.GetComponent<Rigidbody>().isKinematic = true;
                var anim = Build.Go("CannonModel", body.transform, typeof(Animator));
                anim.GetComponent<Animator>().runtimeAnimatorController = Triggers("Breaking");
                Build.Go("Barrel", anim.transform, typeof(MeshRenderer));
                var cannon = Build.Go("Gun", rig.transform, typeof(Cannon));
                cannon.GetComponent<Cannon>().Set("_Muzzle", cannon.transform).Set("_PrefabShell", TestPrefabs.Bullet());
                rig.AddComponent<BreakCannon>().Set("_RigidCannon", body.GetComponent<Rigidbody>()).Set("_Anim", anim.GetComponent<Animator>())
                    .Set("_Board", Build.Go("Board", rig.transform)).Set("_Cannon", cannon.GetComponent<Cannon>()).Set("_BreakBoad", Build.Go("BrokenBoard", rig.transform))
                    .Set("_MatTransparent", new Material((Shader)null)).Set("_PrefabEffect", Engine.Asset("Debris", d => d.AddComponent<ParticleSystem>()));
                rig.SetActive(true);
            });
            // A blast below the cannon disables the Cannon, swaps Board for BrokenBoard and sets
            // Breaking. Within 2.5 s more, the body has been destroyed.
            Object.Instantiate(Prefabs.Explosion(), new Vector3(-3, -2.5f, 0), Quaternion.identity);
            Engine.Run(0.2f);
            Assert.False(GameObject.Find("Gun").GetComponent<Cannon>().enabled);
            Assert.NotNull(GameObject.Find("BrokenBoard"));
            Assert.Null(GameObject.Find("Board"));
            Assert.True(GameObject.Find("CannonModel").GetComponent<Animator>().IsTriggerSet("Breaking"));
            Engine.Run(2.5f);
            Assert.Null(GameObject.Find("CannonBody"));
        }

        [Fact]
        public void GuillotineDropsItsBladeOnTheFirstHit()
        {
            Stage(0, stage =>
            {
                // The frame zone's Rigidbody anchors the blade's FixedJoint, and Edge is the
                // killing zone on the blade.
                var frame = Prefabs.Zone("Guillotine", stage, new Vector3(0, 0.2f, 0), new Vector3(2, 0.4f, 2));
                frame.SetActive(false);
                var blade = Build.Go("Blade", frame.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(FixedJoint));
                blade.transform.position = new Vector3(3, 2, 0);
                blade.GetComponent<FixedJoint>().connectedBody = frame.GetComponent<Rigidbody>();
                var edge = Prefabs.Zone("Edge", blade.transform, Vector3.zero, new Vector3(1, 0.2f, 1), typeof(Dead));
                frame.AddComponent<Guillotine>().Set("_Blade", blade.GetComponent<Rigidbody>()).Set("_Dead", edge);
                frame.SetActive(true);
            });
            var blade = GameObject.Find("Blade");
            var edge = blade.transform.Find("Edge").gameObject;
            Assert.False(edge.activeSelf);
            Cut();
            // The first hit removes the joint. The blade then rests with its centre half a unit
            // above the -3.5 floor, its edge switched off again.
            Engine.Run(0.4f);
            Assert.Null(blade.GetComponent<FixedJoint>());
            Engine.Run(1.5f);
            Assert.Equal(-3.5f + 0.5f, blade.transform.position.y, 1);
            Assert.False(edge.activeSelf);
        }

        [Fact]
        public void StickingShellStopsInTheWall()
        {
            Stage(4, stage => Prefabs.Block("Wall", stage, new Vector3(-1, -3, 0), new Vector3(0.2f, 1, 2)));
            // The arrow flies right without gravity from x -3 towards the wall, which spans x -1.1
            // to -0.9. It sticks, takes the wall as parent, turns kinematic and stays between -1.4
            // and -1.0.
            var arrow = Object.Instantiate(Engine.Asset("Arrow", go =>
            {
                go.layer = LayerMask.NameToLayer("Shell");
                go.AddComponent<Rigidbody>().useGravity = false;
                var trigger = go.AddComponent<SphereCollider>();
                trigger.radius = 0.1f;
                trigger.isTrigger = true;
                Build.Go("Trail", go.transform, typeof(TrailRenderer));
                go.AddComponent<LansaNo.App.Game.Shell.ShellVelocityFixed>();
            }), new Vector3(-3, -3, 0), Quaternion.LookRotation(Vector3.right));
            Engine.Run(1);
            Assert.Equal("Wall", arrow.transform.parent.name);
            Assert.True(arrow.GetComponent<Rigidbody>().isKinematic);
            var x = arrow.transform.position.x;
            Engine.Run(0.5f);
            Assert.Equal(x, arrow.transform.position.x);
            Assert.InRange(x, -1.4f, -1.0f);
        }

        [Fact]
        public void SpearLooksWhereItFallsAndSticksWhereItLands()
        {
            Stage(4, stage =>
            {
                // Each spear is built under its own inactive rig, so Sticker and LookAtVelocity
                // start with their fields set.
                void Spear(string name, float x)
                {
                    var rig = Build.Go(name + "Rig", stage);
                    rig.SetActive(false);
                    var spear = Build.Go(name, rig.transform, typeof(Rigidbody), typeof(SphereCollider));
                    spear.transform.position = new Vector3(x, 0, 0);
                    spear.GetComponent<SphereCollider>().isTrigger = true;
                    spear.GetComponent<SphereCollider>().radius = 0.1f;
                    Build.Go("Trail", spear.transform, typeof(TrailRenderer));
                    var tip = Prefabs.Zone("Tip", spear.transform, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), typeof(Dead));
                    rig.AddComponent<Sticker>().Set("_Rigid", spear.GetComponent<Rigidbody>()).Set("_Dead", tip.GetComponent<Dead>()).Set("_UnionObjects", new List<GameObject>());
                    rig.AddComponent<LookAtVelocity>().Set("_Rigid", spear.GetComponent<Rigidbody>());
                    rig.SetActive(true);
                }
                Spear("Spear", -3);
                Spear("CrateSpear", -1.5f);
                Build.Go("Crate", stage, typeof(Rigidbody), typeof(BoxCollider)).transform.position = new Vector3(-1.5f, -3, 0);
            });
            var spear = GameObject.Find("Spear");
            Engine.Run(0.3f);
            // While the spear falls, LookAtVelocity points its forward straight down.
            Assert.Equal(-1f, spear.transform.forward.y, 2);
            Engine.Run(1.5f);
            // Landing on the floor sticks it: kinematic, tip off, trail off.
            Assert.True(spear.GetComponent<Rigidbody>().isKinematic);
            Assert.False(spear.transform.Find("Tip").gameObject.activeSelf);
            Assert.False(spear.GetComponentInChildren<TrailRenderer>().enabled);
            Assert.InRange(spear.transform.position.y, -3.6f, -3.0f);
            var stuck = GameObject.Find("CrateSpear");
            // The second spear lands on the crate at x -1.5 and is joined to it by a FixedJoint,
            // stopping above the floor.
            Assert.Same(GameObject.Find("Crate").GetComponent<Rigidbody>(), stuck.GetComponent<FixedJoint>().connectedBody);
            Assert.InRange(stuck.transform.position.y, -2.5f, -1.9f);
        }

        [Fact]
        public void WheelTurnsAtItsSpeedAndItsDetectorStaysUpright()
        {
            Stage(4, stage =>
            {
                var wheel = Build.Go("Wheel", stage, typeof(Rigidbody), typeof(Rotation), typeof(Fixer));
                wheel.GetComponent<Rigidbody>().useGravity = false;
                wheel.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                // Speed -2 turns the wheel about -2 radians, roughly -114.6 degrees, in one
                // second. Adding 540 before taking mod 360 and subtracting 180 wraps the angle
                // change into the range -180 to 180.
                wheel.GetComponent<Rotation>().Set("_Rigid", wheel.GetComponent<Rigidbody>()).Set("_Speed", -2f);
                wheel.GetComponent<Fixer>().Set("_Detection", Build.Go("Detection", wheel.transform).transform);
            });
            var wheel = GameObject.Find("Wheel").transform;
            var turned = wheel.eulerAngles.z;
            Engine.Run(1);
            Assert.InRange((wheel.eulerAngles.z - turned + 540) % 360 - 180, -2 * Mathf.Rad2Deg - 1, -2 * Mathf.Rad2Deg + 1);
            // Fixer keeps the Detection child upright whatever the wheel's angle.
            Assert.Equal(1f, GameObject.Find("Detection").transform.up.y, 3);
        }

        [Fact]
        public void CrushingBallTipsOverAfterItsKill()
        {
            Stage(0, stage =>
            {
                var ball = Prefabs.Zone("Ball", stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2), typeof(Gizaball));
                var dead = ball.GetComponent<BoxCollider>();
                var body2 = Build.Go("Rolled", ball.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
                body2.enabled = false;
                // After the kill, the Dead box goes off and the Rolled box comes on, and the
                // Rigidbody constraints are cleared so the ball can tip over.
                ball.GetComponent<Gizaball>().Set("_Dead", dead).Set("_Body2", body2);
            });
            Cut();
            Engine.Run(1);
            Assert.False(Prov.IsAlive);
            var ball = GameObject.Find("Ball");
            Assert.False(ball.GetComponent<BoxCollider>().enabled);
            Assert.True(ball.transform.Find("Rolled").GetComponent<BoxCollider>().enabled);
            Assert.Equal(RigidbodyConstraints.None, ball.GetComponent<Rigidbody>().constraints);
        }
    }
}
