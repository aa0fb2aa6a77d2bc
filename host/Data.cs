/*
 * Builds the game's data objects once and hands the same instances to every caller of Get until
 * Forget clears the cache. Make fills DataSystem settings, orders two plain stages and one bonus
 * stage, and adds a one-entry background list. Each stage passes a build callback to Engine.Asset,
 * which places a floor, a ledge, the captive and the goal, and on some stages a bomb or a cage.
 * Captive and Hang are shared by both stage kinds, and Captive always calls Hang, so the captive
 * is never left without a rope.
 */
using System.Collections.Generic;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Rope;
using LansaNo.App.Presenter;
using LansaNo.Data;
using UniRx.Triggers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The data assets the stage and its screens read, and the stages themselves: each a small
    /// playable stage made of the game's own components.
    /// </summary>
    public class Data
    {
        public DataStage Stage;
        public DataSystem System;
        public DataAvatar Avatar;
        public DataBg Bg;

        /// <summary>The project's data assets, made once per registration of the build.</summary>
        public static Data Get() => _data ??= Make();
        /// <summary>
        /// Null until the first Get and again after Forget; the next Get then builds new instances
        /// instead of reusing the old ones.
        /// </summary>
        static Data _data;
        internal static void Forget() => _data = null;

        static Data Make()
        {
            // Avatar is assigned first because Plain and Bonus receive data.Avatar to build the
            // captive and the cage; assigning it later would hand them null.
            var data = new Data { Avatar = Prefabs.Avatars() };
            data.System = ScriptableObject.CreateInstance<DataSystem>();
            data.System.StageNoLoopStart = 1;
            data.System.ReviewStageNo = new List<int> { 3 };
            data.System.SkinRewardFirstUnlockNo = 2;
            data.System.BonusStartStageNo = 2;
            data.System.BonusInterval = 2;
            data.Stage = ScriptableObject.CreateInstance<DataStage>();
            // Stage 1 is built without the bomb and stage 2 with it; the bonus stage is numbered
            // 101, well away from the ordered numbers.
            data.Stage.Order.Add(new DataStage.OrderData { StageNo = 1, Prefab = Plain("Stage1", data.Avatar, false) });
            data.Stage.Order.Add(new DataStage.OrderData { StageNo = 2, Prefab = Plain("Stage2", data.Avatar, true) });
            data.Stage.Bonus.Add(new DataStage.BonusData { StageNo = 101, Prefab = Bonus("Bonus1", data.Avatar) });
            data.Bg = ScriptableObject.CreateInstance<DataBg>();
            // One background entry whose default image is a 1×1 texture named Bg.
            data.Bg.BgList = new List<DataBg.BgData> { new DataBg.BgData { Default = new Texture2D(1, 1) { name = "Bg" } } };
            data.Bg.Interval = 5;
            return data;
        }

        /// <summary>A rope from (x, 3) down to what hangs at its tip.</summary>
        static void Hang(Transform stage, GameObject post, float x)
        {
            // The rope prefab is loaded from Resources on every call, and the copy is parented to
            // the stage so it belongs to the stage asset.
            var rope = Object.Instantiate(Resources.Load<GameObject>("Rope/Rope"), stage);
            rope.name = "Rope " + post.name;
            // The rope's top is always at height 3, so a captive at 0.8 hangs 2.2 below it.
            rope.transform.localPosition = new Vector3(x, 3, 0);
            // The rope receives the hung object under _PostJoint; this is what ties the rope's
            // lower end to the captive, bomb or cage.
            rope.GetComponent<Rope>().Set("_PostJoint", post);
        }

        /// <summary>The captive, hanging at x with its "help me" bubble.</summary>
        static GameObject Captive(Transform stage, DataAvatar avatars, float x)
        {
            var human = Object.Instantiate(Prefabs.Human(avatars), stage);
            human.name = "Human";
            human.transform.localPosition = new Vector3(x, 0.8f, 0);
            // The bubble is a child of the human, offset 0.5 right and 1.2 up, so it moves with
            // the captive.
            var help = Build.Go("Helpme", human.transform, typeof(Animator), typeof(Helpme));
            help.transform.localPosition = new Vector3(0.5f, 1.2f, 0);
            // The bubble stays in Hidden until IsStart, stays in Show until IsExit, and then plays
            // Exit for 0.3 before passing to Gone on exit time with no trigger.
            help.GetComponent<Animator>().runtimeAnimatorController = Prefabs.Controller(new[] { "IsStart", "IsExit" }, new string[0], new string[0], new string[0],
                new AnimatorState { name = "Hidden", loop = true, transitions = { new AnimatorTransition { trigger = "IsStart", to = "Show" } } },
                new AnimatorState { name = "Show", loop = true, transitions = { new AnimatorTransition { trigger = "IsExit", to = "Exit" } } },
                new AnimatorState { name = "Exit", length = 0.3f, transitions = { new AnimatorTransition { hasExitTime = true, to = "Gone" } } },
                new AnimatorState { name = "Gone", loop = true });
            Build.Go("Text", help.transform, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>().text = "Help!";
            // The human is placed before the rope is hung, and the rope uses the same x, so the
            // rope falls straight down onto it.
            Hang(stage, human, x);
            return human;
        }

        /// <summary>The captive above a ledge with the goal; with danger, a bomb hangs beside it, and cutting that rope kills.</summary>
        static GameObject Plain(string name, DataAvatar avatars, bool danger) => Engine.Asset(name, stage =>
        {
            // The floor is 20 wide at y -4, and the 4-wide ledge at y -1 spans x -2 to 2, under
            // the captive at x -1.
            Prefabs.Block("Floor", stage.transform, new Vector3(0, -4, 0), new Vector3(20, 1, 2));
            Prefabs.Block("Ledge", stage.transform, new Vector3(0, -1, 0), new Vector3(4, 1, 2));
            Captive(stage.transform, avatars, -1);
            Prefabs.Goal(stage.transform, new Vector3(-0.5f, 0, 0));
            // Stage 1 ends here with only the captive and the goal.
            if (!danger) return;
            var bomb = Build.Go("Bomb", stage.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(LansaNo.App.Game.Gimmick.Bomb));
            // The bomb hangs from x 0 at height 1.5, one unit right of the captive and higher up.
            bomb.transform.localPosition = new Vector3(0, 1.5f, 0);
            bomb.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            bomb.GetComponent<Animator>().runtimeAnimatorController = Prefabs.Controller(new[] { "Action" }, new string[0], new string[0], new string[0]);
            // The explosion prefab goes to the bomb as _PrefabShell.
            bomb.GetComponent<LansaNo.App.Game.Gimmick.Bomb>().Set("_PrefabShell", Prefabs.Explosion());
            Hang(stage.transform, bomb, 0);
        });

        /// <summary>A bonus stage: the captive and the goal as in a plain stage, and the cage with the bonus avatar.</summary>
        static GameObject Bonus(string name, DataAvatar avatars) => Engine.Asset(name, stage =>
        {
            Prefabs.Block("Floor", stage.transform, new Vector3(0, -4, 0), new Vector3(20, 1, 2));
            Prefabs.Block("Ledge", stage.transform, new Vector3(0, -1, 0), new Vector3(4, 1, 2));
            Captive(stage.transform, avatars, -1);
            Prefabs.Goal(stage.transform, new Vector3(-0.5f, 0, 0));
            // The cage sits at x 2.5, just past the ledge's right edge at 2, and hangs from its
            // own rope at the same x.
            var cage = Object.Instantiate(Prefabs.Cage(avatars), stage.transform);
            cage.name = "Cage";
            cage.transform.localPosition = new Vector3(2.5f, 0.8f, 0);
            Hang(stage.transform, cage, 2.5f);
        });
    }
}
