/*
 * Gives the sound system typed entry points. It exposes the SoundSystem singleton as a
 * SoundManager, applies the saved SE and BGM switches when it wakes, and turns Se and Bgm enum
 * values into the int ids the base methods take.
 */
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App.Manager
{
    /// <summary>
    /// サウンドマネージャー
    /// </summary>
    [DisallowMultipleComponent]
    public partial class SoundManager : SoundSystem
    {
        /// <summary>
        /// SE
        /// </summary>
        public enum Se
        {
            /// <summary>
            /// Declaration order sets the ids: Decide is 0 and Cancel is 1, and PlaySe passes these
            /// numbers to the base.
            /// </summary>
            Decide,
            Cancel,
        };

        #region プロパティ

        #region オーバーライド

        /// <summary>
        /// インスタンス
        /// </summary>
        public static new SoundManager Instance
        {
            // The cast throws if the SoundSystem singleton is not a SoundManager.
            get { return (SoundManager) Singleton<SoundSystem>.Instance; }
        }

        /// <summary>
        /// 初期化時に、保存された音の設定を反映します
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Runs after base.Awake and reads SaveManager.Instance.Config at that moment, so the
            // save manager must already be reachable when this object wakes.
            this.SetSoundSetting(SaveManager.Instance.Config.IsSe,
                                 SaveManager.Instance.Config.IsBgm);
        }

        /// <summary>
        /// BGMの再生状態を更新します
        /// </summary>
        protected override void UpdateBgm()
        {
            base.UpdateBgm();
        }

        /// <summary>
        /// SEの再生状態を更新します
        /// </summary>
        protected override void UpdateSe()
        {
            base.UpdateSe();
        }

        #endregion

        #endregion

        #region メソッド

        #region BGM

        /// <summary>
        /// BGM再生
        /// </summary>
        /// <param name="id">BGM</param>
        /// <param name="time">フェード時間</param>
        public void PlayBgm(Bgm id, float time = 1.0f)
        {
            this.PlayBgm((int) id, time);
        }

        /// <summary>
        /// BGM停止
        /// </summary>
        /// <param name="id">BGM</param>
        /// <param name="time">フェード時間</param>
        public void StopBgm(Bgm id, float time = 1.0f)
        {
            // Stops only when the requested BGM is the one playing, passing -1 to the base; a
            // request to stop any other id does nothing.
            if (this.PlayingBgm == (int) id) this.StopBgm(-1, time);
        }

        #endregion

        #region SE

        /// <summary>
        /// SE再生
        /// </summary>
        public int PlaySe(Se id)
        {
            return this.PlaySe((int) id);
        }

        /// <summary>
        /// SE停止
        /// </summary>
        public void StopSe(Se id, int index)
        {
            this.StopSe((int) id, index);
        }

        /// <summary>
        /// SEが再生中かを取得
        /// </summary>
        /// <param name="id">SE</param>
        /// <param name="index">インデックス</param>
        /// <returns>再生中かどうか</returns>
        public bool IsPlayingSe(Se id, int index)
        {
            return this.IsPlayingSe((int) id, index);
        }

        #endregion

        #endregion
    }
}
