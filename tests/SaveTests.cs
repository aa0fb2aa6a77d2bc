/*
 * Checks saved progress across restarts. Load(0) brings up SaveManager; a test then edits or saves
 * data and may change files under persistentDataPath. Restart and Load(0) then start again, and
 * SaveManager.Instance is read afresh.
 */
using System.IO;
using LansaNo.App.Manager;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveTests : Play
    {
        string Persistent(string file) => Path.Combine(Application.persistentDataPath, file);

        [Fact]
        public void ProgressSurvivesARestart()
        {
            Load(0);
            var save = SaveManager.Instance;
            Assert.True(File.Exists(Persistent("system.bin")));
            Assert.True(File.Exists(Persistent("game.bin")));
            Assert.False(string.IsNullOrEmpty(save.Game.Guid));
            var guid = save.Game.Guid;
            save.Game.PlayingStageNo = 7;
            save.Game.StageDisplayNo = 12;
            save.Game.AvatarSkin.EquipNo = 3;
            // GetStageData and GetAvatarData add an entry for the given key; after reloading,
            // Assert.Single shows that each added exactly one.
            save.GetStageData(GameMode.Bonus, 2).IsClear = true;
            save.GetAvatarData(3).Status = SaveManager.SkinData.StatusType.Unlock;
            save.Save();

            Restart();
            Load(0);
            save = SaveManager.Instance;
            Assert.Equal(guid, save.Game.Guid);
            Assert.Equal(7, save.Game.PlayingStageNo);
            Assert.Equal(12, save.Game.StageDisplayNo);
            Assert.Equal(3, save.Game.AvatarSkin.EquipNo);
            var stage = Assert.Single(save.Game.Stages);
            Assert.Equal((GameMode.Bonus, 2, true), (stage.Mode, stage.StageNo, stage.IsClear));
            Assert.Equal(SaveManager.SkinData.StatusType.Unlock, Assert.Single(save.Game.AvatarSkin.Skins).Status);
        }

        [Fact]
        public void DamagedGameFileIsRewrittenFromTheDefaults()
        {
            Load(0);
            SaveManager.Instance.Game.PlayingStageNo = 7;
            SaveManager.Instance.Save();
            var bytes = File.ReadAllBytes(Persistent("game.bin"));
            // Inverting every bit of the middle byte damages the file without changing its length.
            bytes[bytes.Length / 2] ^= 0xFF;
            File.WriteAllBytes(Persistent("game.bin"), bytes);

            Restart();
            Load(0);
            Assert.Contains("Error: ファイル破損", Log);
            // The corruption is logged, the game data falls back to stage 1, and game.bin is
            // written again with different bytes.
            Assert.Equal(1, SaveManager.Instance.Game.PlayingStageNo);
            Assert.NotEqual(bytes, File.ReadAllBytes(Persistent("game.bin")));

            Restart();
            Load(0);
            // After one more start, exactly one corruption line is in the log.
            Assert.Single(Log, "Error: ファイル破損");
        }

        [Fact]
        public void SystemFileIsCopiedFromTheDeviceFilesFolder()
        {
            Load(0);
            SaveManager.Instance.Game.PlayingStageNo = 5;
            SaveManager.Instance.Save();
            Directory.CreateDirectory(Android.Activity.FilesDir);
            // With system.bin moved into the Android files folder, the next start puts it back
            // under persistentDataPath and still reads stage 5.
            File.Move(Persistent("system.bin"), Path.Combine(Android.Activity.FilesDir, "system.bin"));

            Restart();
            Load(0);
            Assert.True(File.Exists(Persistent("system.bin")));
            Assert.Equal(5, SaveManager.Instance.Game.PlayingStageNo);
        }
    }
}
