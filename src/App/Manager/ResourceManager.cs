/*
 * Picks the stage background from the background list by display stage number and caches it. Later
 * calls return the same texture even if the stage number has changed.
 */
using System.Linq;
using UnityEngine;
using LansaNo.Core;
using LansaNo.Data;

namespace LansaNo.App.Manager
{
    /// <summary>
    /// 画像などのリソースマネージャー
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        #region フィールド

        /// <summary>
        /// せっとう状態のシェーダー
        /// </summary>
        public Shader ShaderBurnt;

        /// <summary>
        /// 背景画像
        /// </summary>
        [SerializeField]
        private DataBg _DataBg;
        
        /// <summary>
        /// ステージの背景
        /// </summary>
        private Texture _StageTex;

        #endregion
        
        #region メソッド

        /// <summary>
        /// ステージに応じた背景テクスチャを取得します
        /// </summary>
        public Texture GetStageTex()
        {
            if (this._StageTex == null)
            {
                var stage = GameController.Instance.StageDisplayNo;
                // Stages 0 to threshold map straight onto the list in blocks of Interval: 3
                // backgrounds with Interval 5 give a threshold of 14, and stage 7 uses entry 7 / 5
                // = 1.
                var threshold = this._DataBg.BgList.Count * this._DataBg.Interval - 1;
                if (stage <= threshold)
                {
                    var num = (stage / this._DataBg.Interval);
                    this._StageTex = this._DataBg.BgList[num].Default;
                }
                else
                {
                    //ループ再生用
                    stage = stage - threshold - 1;
                    // Past the threshold, only entries not marked IsNoLoop are cycled: stage 20
                    // becomes 5, and with two looping entries 5 % 10 = 5 and 5 / 5 gives index 1.
                    var list = this._DataBg.BgList.Where(x => !x.IsNoLoop).ToList();
                    var index = stage % (list.Count * this._DataBg.Interval);
                    index /= this._DataBg.Interval;
                    this._StageTex = list[index].Default;
                }
            }
            return this._StageTex;
        }

        #endregion
    }
}
