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
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The captive's jobs, on a small stage made of the host's prefabs: it hangs from a rope above a ledge and a floor.</summary>
    public class ActorTests : Play
    {
        protected GameObject Human;
        protected Provider Prov => Human.GetComponent<Provider>();
        protected DataAvatar Avatars;

        /// <summary>Loads the stage: the human hangs at x above a ledge (top at y = -0.5, from x = -1 to 1) and a floor (top at y = -3.5).</summary>
        protected void Stage(float x, Action<Transform> build = null)
        {
            Load(0);
            GameController.Transition = GameController.TransitionType.None;
            Avatars = Prefabs.Avatars();
            var human = Prefabs.Human(Avatars);
            Engine.RegisterScene("Actors", -1, () =>
            {
                Scenes.MainCamera();
                new GameObject("GameController", typeof(GameController));
                Prefabs.EffectManager(null);
                Scenes.Cutter();
                var stage = new GameObject("Stage").transform;
                Prefabs.Block("Floor", stage, new Vector3(0, -4, 0), new Vector3(20, 1, 2));
                Prefabs.Block("Ledge", stage, new Vector3(0, -1, 0), new Vector3(2, 1, 2));
                var h = (GameObject)Object.Instantiate(human, stage);
                h.name = "Human";
                h.transform.position = new Vector3(x, 0.8f, 0);
                var rope = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Rope/Rope"), stage);
                rope.transform.position = new Vector3(x, 3, 0);
                rope.GetComponent<Rope>().Set("_PostJoint", h);
                build?.Invoke(stage);
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Actors");
            Engine.Run(0.2f);
            Human = GameObject.Find("Human");
        }

        protected static GameStatus Status()
        {
            var status = GameStatus.Init;
            GameController.Instance.OnStatusObservable().Subscribe(x => status = x).Dispose();
            return status;
        }

        /// <summary>Cuts the human's rope with a swipe above its hands.</summary>
        protected void Cut() => Swipe(Human.transform.position.x - 1, 2.5f, Human.transform.position.x + 1, 2.5f);

        [Fact]
        public void CutCaptiveFallsLandsAndWalksOffAnEdge()
        {
            Stage(0);
            Assert.Equal(LansaNo.App.Game.Actor.Status.Caught, Prov.GetStatus);
            Assert.Equal(17f, Human.transform.eulerAngles.x, 1);
            var actions = new System.Collections.Generic.List<ActionStatus>();
            Prov.OnActionStatusObservable.Subscribe(actions.Add);

            Cut();
            Assert.Equal(LansaNo.App.Game.Actor.Status.Fine, Prov.GetStatus);
            Engine.Run(1.5f);
            Assert.Equal(new[] { ActionStatus.Caught, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move }, actions);
            Assert.Equal(-0.5f, Human.transform.position.y, 2);
            var rope = Human.GetComponent<RopeFixer>().Get<GameObject>("_Rope");
            Assert.Null(rope.transform.parent);
            Engine.Run(1.5f);
            Assert.False(rope.activeSelf);

            ((IAction)Human.GetComponent<Mover>()).SetAction(new LansaNo.App.Game.Actor.ActionData { TargetPos = new Vector3(4, -0.5f, 0) });
            Engine.Run(3);
            Assert.Equal(new[] { ActionStatus.Caught, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move, ActionStatus.Air, ActionStatus.Ground, ActionStatus.Move }, actions);
            Assert.Equal(-3.5f, Human.transform.position.y, 2);
        }
    }
}
