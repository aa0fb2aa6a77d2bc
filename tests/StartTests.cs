/*
 * Checks that on a device without a valid signature, the start scene logs the failed check and
 * never loads the stage scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests : Play
    {
        [Fact]
        public void UnsignedDeviceStaysOnTheStartScene()
        {
            Load(0);
            Engine.Run(2);

            Assert.Contains("@@@@@@@@@@@@@@@@@ SignatureVerify Is NOT Correct", Log);
            Assert.Equal(1, SceneManager.sceneCount);
            Assert.Equal(0, SceneManager.GetSceneAt(0).buildIndex);
        }
    }
}
