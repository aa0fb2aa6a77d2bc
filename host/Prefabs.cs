using System;
using System.Collections.Generic;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Gimmick;
using LansaNo.App.Game.Rope;
using LansaNo.App.Manager;
using LansaNo.Core.Effect;
using LansaNo.Data;
using UniRx.Triggers;
using UnityEngine;
using ActorAnimator = LansaNo.App.Game.Actor.Animator;
using ActorCollider = LansaNo.App.Game.Actor.Collider;
using Animator = UnityEngine.Animator;
using Identifier = LansaNo.App.Game.Actor.Identifier;
using Attribute = LansaNo.App.Game.Collision.Attribute;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The prefabs and data assets the stages are made of, each in its plainest working form: the
    /// game's own components, boxes for bodies, blank placeholders for art.
    /// </summary>
    public static class Prefabs
    {
        public static AnimatorController Controller(string[] triggers, string[] bools, string[] ints, string[] floats, params AnimatorState[] states)
        {
            var c = new AnimatorController { name = "Controller" };
            void Add(string[] names, AnimatorControllerParameterType type) { foreach (var n in names) c.parameters.Add(new AnimatorControllerParameter { name = n, type = type }); }
            Add(triggers, AnimatorControllerParameterType.Trigger);
            Add(bools, AnimatorControllerParameterType.Bool);
            Add(ints, AnimatorControllerParameterType.Int);
            Add(floats, AnimatorControllerParameterType.Float);
            c.states.AddRange(states.Length > 0 ? states : new[] { new AnimatorState { name = "Idle", loop = true } });
            c.behaviours.Add(typeof(ObservableStateMachineTrigger));
            return c;
        }

        /// <summary>The human's animator: the parameters Actor.Animator and SkinController drive, one idle state.</summary>
        static AnimatorController HumanController() => Controller(new[] { "Release", "Release2", "Complete", "Jump", "Cage", "Action", "Reward" }, new[] { "Grounded", "Dead" }, new[] { "Caught" }, new[] { "MoveSpeed" });

        /// <summary>A character model as a skin: its animator on the Root joint, with head, pelvis (ragdoll bodies, saved kinematic
        /// with colliders off, as Damager keeps them while the actor lives) and blood joints.</summary>
        public static GameObject Skin(string name) => Engine.Asset(name, model =>
        {
            model.AddComponent<JointSetter>().Set("_Joint", JointName.Root);
            model.AddComponent<Animator>().runtimeAnimatorController = HumanController();
            var head = Build.Go("Head", model.transform, typeof(JointSetter), typeof(Rigidbody), typeof(SphereCollider));
            head.transform.localPosition = new Vector3(0, 0.85f, 0);
            head.GetComponent<JointSetter>().Set("_Joint", JointName.Head);
            head.GetComponent<SphereCollider>().radius = 0.15f;
            head.GetComponent<SphereCollider>().enabled = false;
            head.GetComponent<Rigidbody>().isKinematic = true;
            var pelvis = Build.Go("Pelvis", model.transform, typeof(JointSetter), typeof(Rigidbody), typeof(BoxCollider));
            pelvis.transform.localPosition = new Vector3(0, 0.45f, 0);
            pelvis.GetComponent<JointSetter>().Set("_Joint", JointName.Pelvis);
            pelvis.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            pelvis.GetComponent<BoxCollider>().enabled = false;
            pelvis.GetComponent<Rigidbody>().isKinematic = true;
            Build.Go("Blood", model.transform, typeof(JointSetter)).GetComponent<JointSetter>().Set("_Joint", JointName.Blood);
            var body = Build.Go("Body", model.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            body.materials = new[] { new Material((Shader)null) { name = name } };
            body.rootBone = pelvis.transform;
        });

        /// <summary>DataAvatar: the skins, two free ones, six unlocked by video and two special ones.</summary>
        public static DataAvatar Avatars()
        {
            var data = ScriptableObject.CreateInstance<DataAvatar>();
            data.Skins = new List<DataAvatar.SkinData>();
            for (int no = 0; no < 10; no++)
                data.Skins.Add(new DataAvatar.SkinData
                {
                    No = no, Prefab = Skin("Skin" + no), Amount = no,
                    Lock = no < 2 ? DataAvatar.LockType.None : no < 8 ? DataAvatar.LockType.Video : DataAvatar.LockType.Special,
                });
            return data;
        }

        /// <summary>A character's body on its layer (a box standing on its pivot), its provider and then its components in the order they start.</summary>
        public static void Character(GameObject go, string layer, Type provider, Identifier id, params Type[] components)
        {
            go.layer = LayerMask.NameToLayer(layer);
            go.AddComponent<Rigidbody>();
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.5f, 0);
            box.size = new Vector3(0.4f, 1, 0.4f);
            go.AddComponent(provider).Set("_Identifier", id);
            foreach (var t in components) go.AddComponent(t);
        }

        /// <summary>The captive: its body, the actor components in the order they start, its model and the rope it holds.</summary>
        public static GameObject Human(DataAvatar avatars) => Engine.Asset("Human", human =>
        {
            Character(human, "Human", typeof(Provider), Identifier.Human,
                typeof(Controller), typeof(ActorCollider), typeof(Mover), typeof(LansaNo.App.Game.Actor.Jumper), typeof(Warper), typeof(Damager), typeof(ActorAnimator), typeof(Effector));
            var model = Object.Instantiate(Skin("Model"), human.transform);
            model.name = "Model";
            var rope = Build.Go("HumanRope", human.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(RopeRenderer));
            rope.transform.localPosition = new Vector3(0, 1, 0);
            rope.GetComponent<Rigidbody>().isKinematic = true;
            rope.GetComponent<BoxCollider>().enabled = false;
            rope.GetComponent<MeshRenderer>().materials = new[] { new Material((Shader)null) };
            human.AddComponent<RopeFixer>().Set("_Rope", rope);
            human.AddComponent<SkinChanger>().Set("_DataAvatar", avatars);
        });

        /// <summary>An explosion: a trigger sphere that hits with Explosion for a moment, then goes.</summary>
        public static GameObject Explosion() => Engine.Asset("Explosion", go =>
        {
            go.layer = LayerMask.NameToLayer("Shell");
            go.AddComponent<Attribute>().Set("_Attrs", new[] { Attr.Explosion });
            go.AddComponent<LansaNo.App.Game.Shell.ShellExplosion>().Set("_Sec", 0.2f);
            var sphere = Build.Go("Blast", go.transform, typeof(SphereCollider)).GetComponent<SphereCollider>();
            sphere.radius = 1.5f;
            sphere.isTrigger = true;
        });

        /// <summary>The bonus stage's cage: it hangs from a rope, shows the bonus avatar and opens when it lands.</summary>
        public static GameObject Cage(DataAvatar avatars) => Engine.Asset("Cage", cage =>
        {
            cage.layer = LayerMask.NameToLayer("Cage");
            cage.AddComponent<Rigidbody>();
            cage.AddComponent<Animator>().runtimeAnimatorController = Controller(new[] { "Action" }, new string[0], new string[0], new string[0]);
            var bars = Build.Go("Bars", cage.transform, typeof(BoxCollider));
            bars.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            var dummy = Build.Go("DummyAvatar", cage.transform);
            cage.AddComponent<Cage>().Set("_DataAvatar", avatars).Set("_DummyAvatar", dummy.transform).Set("_ShakePower", new Vector3(1, 0, 0));
        });

        /// <summary>An effect: a particle system that plays for a second.</summary>
        static GameObject Effect(string name) => Engine.Asset(name, go =>
        {
            go.AddComponent<ParticleSystem>();
            go.AddComponent<EffectParticle>();
        });

        /// <summary>The effect manager with a pool for each EffectType.</summary>
        public static EffectManager EffectManager(Transform parent)
        {
            var go = Build.Go("EffectManager", parent);
            go.SetActive(false);
            var manager = go.AddComponent<EffectManager>();
            var type = typeof(EffectSystem).GetNestedType("PoolData", System.Reflection.BindingFlags.NonPublic);
            var listType = typeof(List<>).MakeGenericType(type);
            var list = (System.Collections.IList)Activator.CreateInstance(listType);
            for (var e = (EffectType)0; e < EffectType.Max; e++)
                list.Add(Activator.CreateInstance(type, true).Set("Prefab", Effect(e.ToString())).Set("Num", 1));
            manager.Set("_Prefabs", list);
            go.SetActive(true);
            return manager;
        }

        /// <summary>A solid box: floor, wall or platform.</summary>
        public static GameObject Block(string name, Transform parent, Vector3 position, Vector3 size)
        {
            var go = Build.Go(name, parent, typeof(BoxCollider));
            go.transform.localPosition = position;
            go.GetComponent<BoxCollider>().size = size;
            return go;
        }

        /// <summary>A trigger box on a kinematic body, as gimmicks hold theirs.</summary>
        public static GameObject Zone(string name, Transform parent, Vector3 position, Vector3 size, params Type[] components)
        {
            var go = Build.Go(name, parent, typeof(Rigidbody), typeof(BoxCollider));
            go.transform.localPosition = position;
            go.GetComponent<Rigidbody>().isKinematic = true;
            var box = go.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>The goal: its trigger, the point the actor walks to and a door animator with its Open state.</summary>
        public static GameObject Goal(Transform parent, Vector3 position)
        {
            var goal = Zone("Goal", parent, position, new Vector3(1, 1, 1), typeof(Goal));
            var target = Build.Go("Target", goal.transform);
            target.transform.localPosition = new Vector3(0, -0.5f, 0);
            var door = Build.Go("Door", goal.transform, typeof(Animator));
            door.GetComponent<Animator>().runtimeAnimatorController = Controller(new string[0], new string[0], new string[0], new string[0], new AnimatorState { name = "Open", length = 0.5f });
            goal.GetComponent<Goal>().Set("_Target", target.transform).Set("_AnimDoor", door.GetComponent<Animator>());
            return goal;
        }
    }
}
