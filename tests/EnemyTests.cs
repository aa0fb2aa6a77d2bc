using System.Linq;
using Host;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Manager;
using UniRx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Enemies, weapons and shells on the actor stage.</summary>
    public class EnemyTests : StageTests
    {
        static GameObject Gunman(Transform stage, float x)
        {
            var enemy = (GameObject)Object.Instantiate(Prefabs.Gunman(Prefabs.Bullet()), stage);
            enemy.transform.position = new Vector3(x, -3.5f, 0);
            return enemy;
        }

        [Fact]
        public void GunmanSeesTheCaptiveAndShootsIt()
        {
            Stage(4, stage => Gunman(stage, -4));
            var enemy = Object.FindObjectsOfType<LansaNo.App.Game.Enemy.Provider>().Single();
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
                Prefabs.Block("Wall", stage, new Vector3(2, -2, 0), new Vector3(0.2f, 3, 2));
            });
            Cut();
            Engine.Run(3);
            Assert.True(Prov.IsAlive);
            Assert.Empty(Object.FindObjectsOfType<LansaNo.App.Game.Shell.ShellVelocity>());
        }

        [Theory]
        [InlineData(Identifier.Invalid, true)]
        [InlineData(Identifier.Human, false)]
        public void AttackerSparesItsOwnerKind(Identifier owner, bool kills)
        {
            Stage(0, stage => Prefabs.Spikes(stage, new Vector3(0, -0.3f, 0), new Vector3(2, 0.4f, 2)));
            GameObject.Find("Spikes").GetComponent<Dead>().OwnerId = owner;
            Cut();
            Engine.Run(1);
            Assert.Equal(kills, !Prov.IsAlive);
        }

        [Theory]
        [InlineData(Attr.Glide, false)]
        [InlineData(Attr.Wall, true)]
        public void CaptiveLandsOnSurfacesNotOnlyForGliding(Attr attr, bool lands)
        {
            Stage(0);
            Object.Destroy(GameObject.Find("Ledge"));
            var board = Prefabs.Block("Board", null, new Vector3(0, -1, 0), new Vector3(2, 1, 2));
            board.AddComponent<Attribute>().Set("_Attrs", new[] { attr });
            Engine.Step();
            Cut();
            Engine.Run(1.5f);
            Assert.Equal(lands, Prov.IsGrounded);
            Assert.Equal(lands ? ActionStatus.Move : ActionStatus.Air, Prov.GetActionStatus);
        }
    }
}
