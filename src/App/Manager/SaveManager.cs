/*
 * Keeps the game's saved state, config and game progress, in one SaveData object and plugs it into
 * the base SaveSystem. LoadJson swaps in the object parsed from JSON, and CompletedLoad then gives
 * a first run its Guid. The Get methods find or create per-stage and per-skin records, so callers
 * always receive an entry that lives in the saved lists. The nested classes define the JSON shape
 * that LitJson reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using LansaNo.Core;
using LansaNo.Ext;

namespace LansaNo.App.Manager
{
    /// <summary>
    /// セーブマネージャー
    /// </summary>
    [DisallowMultipleComponent]
    public class SaveManager : SaveSystem
    {
        #region フィールド

        /// <summary>
        /// セーブデータ
        /// </summary>
        private SaveData _SaveData = new SaveData();
        
        #endregion

        #region プロパティ

        #region オーバーライド

        protected override string AesIV { get { return "AES_IV_16_BYTES_"; } }

        protected override string AesKey { get { return "AES_KEY_16_BYTES"; } }

        /// <summary>
        /// インスタンス
        /// </summary>
        public static new SaveManager Instance
        {
            // The explicit cast throws InvalidCastException if the registered SaveSystem singleton
            // is some other subclass.
            get { return (SaveManager)Singleton<SaveSystem>.Instance; }
        }

        /// <summary>
        /// 基本セーブデータ
        /// </summary>
        protected override SaveDataBase _AppData { get { return this._SaveData; } }

        #endregion

        /// <summary>
        /// コンフィグ
        /// </summary>
        public ConfigData Config
        {
            // Reads through _SaveData on each call, so after LoadJson replaces it a fresh read
            // returns the loaded Config. A reference kept from before the load still points at the
            // old object.
            get { return this._SaveData.Config; }
        }

        /// <summary>
        /// ゲーム時
        /// </summary>
        public GameData Game
        {
            get { return this._SaveData.Game; }
        }

        #endregion
        
        #region メソッド

        /// <summary>
        /// JSONをもとに、メンバーを初期化させます
        /// </summary>
        /// <param name="json">JSON形式のデータ</param>
        protected override void LoadJson(string json)
        {
            // LitJson builds a whole new SaveData, and the previous one is dropped rather than
            // merged.
            var data = JsonMapper.ToObject<SaveData>(json);
            this._SaveData = data;
        }

        /// <summary>
        /// データ読み込みが完了した時点で実行されるイベントです
        /// </summary>
        protected override void CompletedLoad()
        {
            //初回起動時
            if (string.IsNullOrEmpty(this.Game.Guid)) this.Game.Guid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 保存が完了した時点で実行されるイベントです
        /// </summary>
        protected override void CompletedSave()
        {
        }

        #region ゲームモードのカテゴリ

        /// <summary>
        /// ステージデータとクローンされたデータを取得します
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        /// <param name="no">表示ステージ番号</param>
        public StageData GetStageData(GameMode mode, int no)
        {
            // Looks up by both mode and stage number; if duplicates exist, the first in list order
            // wins.
            var data = this.Game.Stages.FirstOrDefault(x => x.Mode == mode && x.StageNo == no);
            if (data == null)
            {
                // A missing record is created with default flags and added to Stages, so later
                // calls return this same instance.
                data = new StageData { Mode = mode, StageNo = no };
                this.Game.Stages.Add(data);
            }
            return data;
        }

        #endregion
        
        #region アバターカテゴリ

        /// <summary>
        /// スキンデータを取得します
        /// </summary>
        public SkinData GetAvatarData(int no)
        {
            // Uses the same find-or-create pattern, keyed on No alone.
            var data = this.Game.AvatarSkin.Skins.FirstOrDefault(x => x.No == no);
            if (data == null)
            {
                data = new SkinData { No = no };
                this.Game.AvatarSkin.Skins.Add(data);
            }
            return data;
        }
        
        #endregion

        #endregion
        
        #region データクラス

        /// <summary>
        /// コンフィグ情報
        /// </summary>
        [Serializable]
        public class ConfigData
        {
            /// <summary>
            /// レビューを促すポップアップを表示させたか
            /// </summary>
            public bool IsReview;

            /// <summary>
            /// 死亡回数
            /// </summary>
            public int ReviewCount;

            /// <summary>
            /// SE音が鳴ってよいか
            /// </summary>
            public bool IsSe = true;

            /// <summary>
            /// BGM音が鳴ってよいか
            /// </summary>
            public bool IsBgm = true;

            /// <summary>
            /// 初回起動か
            /// </summary>
            public bool IsFirstBoot;

            /// <summary>
            /// チュートリアルに入ったかどうか
            /// </summary>
            public bool IsTutorial;
        }

        /// <summary>
        /// ゲームモード情報
        /// </summary>
        [Serializable]
        public class GameData
        {
            /// <summary>
            /// プレイ中のゲームモード
            /// </summary>
            public GameMode PlayingMode;

            /// <summary>
            /// ボーナスステージ番号
            /// </summary>
            public int BonusStageNo;

            /// <summary>
            /// Left empty until CompletedLoad assigns a fresh GUID string on the first load that
            /// finds it empty.
            /// </summary>
            public string Guid = "";

            /// <summary>
            /// GetStageData appends a new record here for each mode and stage number it cannot
            /// find.
            /// </summary>
            public List<StageData> Stages = new List<StageData>();

            /// <summary>
            /// Starts at 1 here, whereas a new StageData's Round starts at 0.
            /// </summary>
            public int Round = 1;

            /// <summary>
            /// プレイ中のステージ番号
            /// </summary>
            public int PlayingStageNo = 1;

            /// <summary>
            /// 表示ステージ番号
            /// </summary>
            public int StageDisplayNo = 1;

            /// <summary>
            /// アバタースキン情報
            /// </summary>
            public AvatarSkinData AvatarSkin = new AvatarSkinData();

            /// <summary>
            /// 広告情報
            /// </summary>
            public AdData Ad { get; set; } = new AdData();
        }
        
        /// <summary>
        /// ステージモード格納データ
        /// </summary>
        [Serializable]
        public class StageData
        {
            /// <summary>
            /// ゲームモード状態
            /// </summary>
            public GameMode Mode;

            /// <summary>
            /// ステージ状態
            /// </summary>
            public int StageNo;

            /// <summary>
            /// ステージクリアしているか
            /// </summary>
            public bool IsClear;

            /// <summary>
            /// 入場しているか
            /// </summary>
            public bool IsEnter;

            /// <summary>
            /// 周回数
            /// </summary>
            public int Round;

            /// <summary>
            /// Each stage record carries its own analytics flags, created along with it.
            /// </summary>
            public AnalyticsData Analytics = new AnalyticsData();
        }

        [Serializable]
        public class AnalyticsData
        {
            public bool IsGAStart;
            public bool IsGAComplete;
            public bool IsGABonusBreak;
            public bool IsGABonusGet;

            /// <summary>
            /// Clears only the start and complete flags; the two bonus flags keep their values.
            /// </summary>
            public void Reset()
            {
                this.IsGAStart = this.IsGAComplete = false;
            }
        }
        
        /// <summary>
        /// 図鑑機能スキンを格納します
        /// </summary>
        [Serializable]
        public class SkinData
        {
            /// <summary>
            /// 解放状態
            /// </summary>
            public enum StatusType
            {
                /// <summary>
                /// Lock is 0, so a SkinData created with defaults, as GetAvatarData does, starts
                /// locked with Amount 0.
                /// </summary>
                Lock = 0,
                Unlock = 1,
            };

            /// <summary>
            /// 解放状態
            /// </summary>
            public StatusType Status;

            /// <summary>
            /// スキン所持枚数
            /// </summary>
            public int Amount;

            /// <summary>
            /// 昇順の何番目のスキンなのか(1-N)
            /// </summary>
            public int No = 1;
        }

        [Serializable]
        public class AvatarSkinData
        {
            public int EquipNo;
            public int RewardCount;

            public bool IsFirstInvitation;
            public int GARandomRewardCount;
            public int BonusAvatarAnimationIndex;
            public int BonusAvatarNo = -1;

            /// <summary>
            /// GetAvatarData appends here any skin number it cannot find.
            /// </summary>
            public List<SkinData> Skins = new List<SkinData>();
        }

        [Serializable]
        public class AdData
        {
            public int PopupCount;
            public int InterstitialCount;
        }

        /// <summary>
        /// セーブデータ
        /// </summary>
        [Serializable]
        public class SaveData : SaveDataBase
        {
            /// <summary>
            /// Both parts are created up front, so a fresh SaveData already has usable Config and
            /// Game objects before any load.
            /// </summary>
            public ConfigData Config = new ConfigData();
            public GameData Game = new GameData();
        }

        #endregion
    }
}
