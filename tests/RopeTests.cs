/*
 * Cuts ropes with simulated swipes and checks what happens to the rope, its loose part and what
 * hangs from it. Each test builds a scene, either the host's stage through Load or a small scene
 * registered by Ropes with a camera, GameController, cutter and floor. Ropes are made from a
 * Resources prefab with their post joint set, and the engine runs for a while so the physics can
 * settle before a swipe. After a cut the tests check joints, chain counts, positions and the
 * helpers that react to the cut.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using LansaNo.App.Game.Actor;
using Collider = UnityEngine.Collider;
using LansaNo.App.Game.Rope;
using LansaNo.App.Manager;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A swipe cuts a rope: the host's stage scene and ropes made from the host's Resources.</summary>
    public class RopeTests : Play
    {
        /// <summary>
        /// Scene changes in these tests use no transition.
        /// </summary>
        public RopeTests() => GameController.Transition = GameController.TransitionType.None;

        /// <summary>
        /// Each rope hangs from y 3 at the given x. A null post leaves its tip free; otherwise the
        /// tip is fixed to that object.
        /// </summary>
        static GameObject Rope(string name, float x, GameObject post, Transform parent = null)
        {
            var rope = Object.Instantiate(Resources.Load<GameObject>("Rope/Rope"), parent);
            rope.name = name;
            rope.transform.position = new Vector3(x, 3, 0);
            rope.GetComponent<Rope>().Set("_PostJoint", post);
            return rope;
        }

        /// <summary>A scene with the cutter, a floor and what the test hangs in it.</summary>
        void Ropes(System.Action build)
        {
            // Registered with index -1 so the scene can be loaded by name. Building runs inside
            // the loader, so the cutter and floor are present when build adds its objects.
            Engine.RegisterScene("Ropes", -1, () =>
            {
                Scenes.MainCamera();
                new GameObject("GameController", typeof(GameController));
                Scenes.Cutter();
                var floor = new GameObject("Floor", typeof(BoxCollider));
                // The floor is 1 high and centred at -4, so its top is at -3.5.
                floor.GetComponent<BoxCollider>().size = new Vector3(10, 1, 2);
                floor.transform.position = new Vector3(0, -4, 0);
                build();
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Ropes");
            // Half a second lets the ropes hang and their joints settle before the test swipes.
            Engine.Run(0.5f);
        }

        /// <summary>
        /// A 1 by 1 box at y 1.3, hung below the rope start at y 3.
        /// </summary>
        static GameObject Crate(float x) => new GameObject("Crate", typeof(Rigidbody), typeof(BoxCollider)) { transform = { position = new Vector3(x, 1.3f, 0) } };

        [Fact]
        public void SwipeAcrossTheRopeCutsItAndTheCaptiveFalls()
        {
            Load(0);
            Load(1);
            Engine.Run(0.5f);
            var rope = GameObject.Find("Rope Human");
            var human = GameObject.Find("Human");
            var cuts = new List<GameObject>();
            rope.GetComponent<ICut>().OnCutObservable().Subscribe(cuts.Add);
            // Before the cut, the captive hangs at 0.8.
            Assert.Equal(0.8f, human.transform.position.y, 2);

            // A swipe at y 3.5 passes above the rope and cuts nothing, while a swipe at 2.5
            // crosses it and reports this rope once.
            Swipe(-2, 3.5f, 0, 3.5f);
            Assert.Empty(cuts);
            Swipe(-2, 2.5f, 0, 2.5f);
            Assert.Equal(new[] { rope }, cuts);
            Assert.True(human.GetComponent<LansaNo.App.Game.Actor.Provider>().IsFine);
            var loose = GameObject.Find("Rope(Clone)");
            // The loose part stays hinged to the captive's rope body, and the hanging part keeps 2
            // links.
            Assert.Equal(GameObject.Find("HumanRope").GetComponent<Rigidbody>(), loose.GetComponent<HingeJoint>().connectedBody);
            Assert.Equal(2, rope.GetComponentsInChildren<RopeChain>().Length);
            Engine.Run(1);
            // One second after the cut the captive has dropped to -0.5, and two seconds later the
            // loose part is inactive.
            Assert.Equal(-0.5f, human.transform.position.y, 2);
            Engine.Run(2);
            Assert.False(loose.activeSelf);
        }

        [Fact]
        public void CutRopeWithNothingAtItsTipLetsItsLowerPartGo()
        {
            Ropes(() => Rope("Bare", 0, null));
            var rope = GameObject.Find("Bare");
            var tip = rope.GetComponentsInChildren<RopeChain>().Last().transform;
            Swipe(-1, 2.5f, 1, 2.5f);
            var loose = Object.FindObjectsOfType<Rope>().Where(r => r.IsCutRope).ToList();
            // Cutting below the second link of a 5-link rope leaves 2 links hanging and 3 in
            // cut-off pieces, none of them hinged to anything.
            Assert.Equal(3, loose.Sum(r => r.GetComponentsInChildren<RopeChain>().Length));
            Assert.Equal(2, rope.GetComponentsInChildren<RopeChain>().Length);
            Assert.All(loose, r => Assert.Null(r.GetComponent<HingeJoint>()));
            var y = tip.position.y;
            Engine.Run(0.5f);
            // With nothing holding it, the old tip drops more than 0.5 in half a second.
            Assert.True(tip.position.y < y - 0.5f);
        }

        [Fact]
        public void DetachedCutLeavesTheLoosePartUnhinged()
        {
            Ropes(() =>
            {
                var crate = Crate(0);
                // With the Detach attribute, a cut also removes the crate's FixedJoint, so the
                // crate falls free.
                crate.AddComponent<RopeCutAttr>().Attr = RopeCutAttr.AttrType.Detach;
                Rope("Rope", 0, crate);
            });
            var crate = GameObject.Find("Crate");
            Swipe(-1, 2.5f, 1, 2.5f);
            Assert.Null(GameObject.Find("Rope(Clone)").GetComponent<HingeJoint>());
            Assert.Null(crate.GetComponent<FixedJoint>());
            Engine.Run(3);
            // The crate comes to rest on the floor. Floor top at -3.5 plus half the crate's height
            // of 0.5 gives -3.
            Assert.Equal(-3f, crate.transform.position.y, 2);
        }

        [Fact]
        public void CutOfOneOfTwoWeldedRopesSetsTheOtherLooseAndStopsItsPullerButKeepsTheCrate()
        {
            // Both ropes are welded to one crate inside one asset, and the right rope carries a
            // puller with constant power and no interval.
            Ropes(() => Object.Instantiate(Engine.Asset("Rig", rig =>
            {
                var crate = Crate(0);
                crate.transform.SetParent(rig.transform);
                Rope("Left", -1, crate, rig.transform);
                var puller = new GameObject("Puller", typeof(Rigidbody), typeof(Puller));
                puller.transform.SetParent(Rope("Right", 1, crate, rig.transform).transform);
                puller.GetComponent<Rigidbody>().useGravity = false;
                puller.GetComponent<Puller>().Set("_PowerCurve", AnimationCurve.Linear(0, 1, 2, 1)).Set("_IntervalSec", 0f);
            })));
            var right = GameObject.Find("Right").GetComponentsInChildren<RopeChain>(true);
            var pulled = GameObject.Find("Puller").GetComponent<Rigidbody>();
            // While both ropes hold the crate, the right rope's last link has no active collider,
            // and the puller spins it.
            Assert.False(right.Last().GetComponent<Collider>().enabled);
            Assert.True(pulled.angularVelocity.z > 0);
            Assert.NotEqual(0f, pulled.transform.eulerAngles.z);
            // The swipe spans x -1.5 to -0.5, so it crosses only the left rope.
            Swipe(-1.5f, 2.5f, -0.5f, 2.5f);
            Assert.NotNull(GameObject.Find("Rope(Clone)"));
            // Cutting the left rope turns the right rope's last collider on and slows the puller's
            // spin, but the crate stays at 1.3 on the right rope.
            Assert.True(right.Last().GetComponent<Collider>().enabled);
            var spin = pulled.angularVelocity.z;
            Engine.Run(2);
            Assert.True(pulled.angularVelocity.z < spin);
            Assert.Equal(1.3f, GameObject.Find("Crate").transform.position.y, 2);
        }

        [Fact]
        public void CraneHangsFromItsRopeAndGetsItsLinksBackWhenCut()
        {
            Ropes(() =>
            {
                var rig = new GameObject("Rig");
                Rope("Rope", 0, null).transform.SetParent(rig.transform);
                var crane = new GameObject("Crane", typeof(Rigidbody), typeof(BoxCollider), typeof(RopeCrane));
                crane.transform.SetParent(rig.transform);
                crane.transform.position = new Vector3(0, 1.5f, 0);
                // The crane is kinematic and placed at y 1.5, below the rope, inside the same rig.
                crane.GetComponent<Rigidbody>().isKinematic = true;
            });
            var links = GameObject.Find("Rope").GetComponentsInChildren<HingeJoint>();
            // While the crane hangs, every link joint has a connected mass scale of 0, the crane
            // has gained a HingeJoint, and no exception is logged.
            Assert.All(links, j => Assert.Equal(0f, j.connectedMassScale));
            Assert.NotNull(GameObject.Find("Crane").GetComponent<HingeJoint>());
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
            Swipe(-1, 2.5f, 1, 2.5f);
            // After the cut the same links are back at a connected mass scale of 1.
            Assert.All(links, j => Assert.Equal(1f, j.connectedMassScale));
        }

        [Fact]
        public void CutRelaysReachTheCratesHelpers()
        {
            Ropes(() =>
            {
                var crate = Crate(0);
                crate.AddComponent<CutRopeWakeUp>().Set("_Rigid", crate.GetComponent<Rigidbody>());
                // The collider helper waits 0.5 seconds, and the ignore helper pairs the crate
                // with the floor.
                crate.AddComponent<CutRopeDisableCollider>().Set("_Collider", crate.GetComponent<BoxCollider>()).Set("_DelaySec", 0.5f);
                crate.AddComponent<CutRopeIgnoreCollider>().Set("_Collider0", crate.GetComponent<BoxCollider>()).Set("_Collider1", GameObject.Find("Floor").GetComponent<BoxCollider>());
                var controlled = new GameObject("Controlled", typeof(Rigidbody), typeof(LansaNo.App.Game.Gimmick.RigidbodyController));
                controlled.GetComponent<Rigidbody>().isKinematic = true;
                // The relay passes the cut to this kinematic body, whose controller freezes z
                // rotation and sets drag to 3.
                controlled.GetComponent<LansaNo.App.Game.Gimmick.RigidbodyController>().Set("_IsFreezeRotation", true).Set("_FreezeRotationZ", true).Set("_IsDrag", true).Set("_Drag", 3f);
                crate.AddComponent<CutRopeRelay>().Set("_Target", controlled);
                var pinned = new GameObject("Pinned", typeof(LansaNo.App.Game.PositionFixer));
                // PositionFixer keeps this child at its world position even when the crate moves.
                pinned.transform.SetParent(crate.transform, false);
                Rope("Rope", 0, crate);
            });
            var crate = GameObject.Find("Crate");
            var pinned = GameObject.Find("Pinned").transform;
            var pinnedAt = pinned.position;
            Swipe(-1, 2.5f, 1, 2.5f);
            var controlled = GameObject.Find("Controlled").GetComponent<Rigidbody>();
            // The relay sets the drag and constraints on the cut frame itself.
            Assert.Equal(3f, controlled.drag);
            Assert.Equal(RigidbodyConstraints.FreezeRotationZ, controlled.constraints);
            // The crate's collider stays on until the 0.5 second delay has passed.
            Assert.True(crate.GetComponent<BoxCollider>().enabled);
            Engine.Run(0.6f);
            Assert.False(crate.GetComponent<BoxCollider>().enabled);
            // By 0.6 seconds the collider is off and the crate has dropped below 0, while the
            // pinned child has not moved.
            Assert.True(crate.transform.position.y < 0);
            Assert.Equal(pinnedAt, pinned.position);
        }
    }
}
