/*
 * Runs one play of a stage. Start reads the saved mode and stage number and instantiates the
 * matching prefab under this object. It then attaches handlers to the game controller's status
 * stream and to a throttled action stream. On a normal Complete it picks the next stage, may
 * schedule a bonus stage and skin, advances counters and sends analytics; other handlers cover
 * bonus clears, interstitial counting and a save one frame later. On GameOver it shows an ad,
 * fades out and calls OnReload. The static retry flag and static video ads outlive each instance,
 * so they carry state into the Stage created by a reload.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using LansaNo.App.Manager;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Scene
{
	/// <summary>
	/// ステージ
	/// </summary>
	public class Stage : Base
	{
		/// <summary>
		/// 分析実装上限ステージ番号
		/// </summary>
		private const int AnalyticsMaxStageNo = 300;

		[SerializeField]
		protected Data.DataStage	_DataStage;
		[SerializeField]
		protected Data.DataSystem	_DataSystem;
		[SerializeField]
		protected Data.DataAvatar	_DataAvatar;

        /// <summary>
        /// One-based position of the normal stage in Order, or -1 in bonus mode; passed to the fail
        /// ad.
        /// </summary>
        public int levelId
        {
            private set; get;
        }
        /// <summary>
		/// 再スタートしたかどうか
		/// </summary>
		private static bool		_IsRetry;

		protected enum Action
		{
			Reload,
			Back,
			Next,
		}
		/// <summary>
		/// Fed by OnReload, OnBack and OnNext; Start subscribes only to a throttled view of it.
		/// </summary>
		protected Subject<Action> _Action = new Subject<Action>();

        /// <summary>
        /// Static, so each video ad is created only while still null and is shared by later Stage
        /// instances.
        /// </summary>
        public static MyAD_Video _myAD_SpecialSkin { private set; get; }

        public static MyAD_Video _myAD_NormalSkin { private set; get; }

        public MyAD_Video myAD_SpecialSkin { get { return _myAD_SpecialSkin; } }

        public MyAD_Video myAD_NormalSkin { get { return _myAD_NormalSkin; } }

        private void OnDestroy()
        {
            myAD_SpecialSkin?.Destroy();
            myAD_NormalSkin?.Destroy();
        }

        private void Start()
        {
			GameTest._DataStage = _DataStage;
            /*加载广告*/
            MyAD_Banner.ShowAD("banner");
            if (myAD_SpecialSkin == null)
            {
                _myAD_SpecialSkin = new MyAD_Video("dj_mfzs");
            }
            myAD_SpecialSkin.CheckReady();


            if (myAD_NormalSkin == null)
            {
                _myAD_NormalSkin = new MyAD_Video("goal_mfzs");
            }
            myAD_NormalSkin.CheckReady();


			var game	= Singleton<GameController>.Instance;
			var scene	= Singleton<App.Manager.SceneManager>.Instance;
			var save	= SaveManager.Instance;

			game.Mode	= save.Game.PlayingMode;
            // Without a ready special-skin video, bonus mode is not entered; the saved normal
            // stage is played instead.
            if (!myAD_SpecialSkin.isReady)
            {
                game.Mode = GameMode.Normal;
            }
            switch (game.Mode)
            {
            case GameMode.Normal:
                 game.StageNo = save.Game.PlayingStageNo;
                break;

            case GameMode.Bonus:
                game.StageNo = save.Game.BonusStageNo;
                break;

            default:
                break;
            }
            
			game.StageDisplayNo	= save.Game.StageDisplayNo;
			// The handlers below update this saved record through the captured reference.
			var data			= save.GetStageData(game.Mode, game.StageNo);

			// 実際の再生ステージ読み込み
			var stageIndex		= -1;
			switch (game.Mode)
			{
			case GameMode.Normal:
				var stage = _DataStage.Order.FirstOrDefault(x => x.StageNo == game.StageNo);
				// The index is zero-based, so the first stage in Order reports level 1.
				stageIndex = _DataStage.Order.IndexOf(stage);
				Instantiate(stage.Prefab, transform);
				GameTJ.Level_Enter(stageIndex + 1);
                levelId = stageIndex + 1;
                break;
			case GameMode.Bonus:
				var bonusStage = _DataStage.Bonus.FirstOrDefault(x => x.StageNo == game.StageNo);
				stageIndex = _DataStage.Bonus.IndexOf(bonusStage);
				Instantiate(bonusStage.Prefab, transform);
				GameTJ.Level_Enter(stageIndex + 1, true);
                levelId = -1;
                break;
			}

            // リトライ
            // OK：OnReloadから通知
            var action = _Action.ThrottleFirst(TimeSpan.FromSeconds(0.1f));
			// The throttle drops further actions for 0.1 seconds after one passes, so a double tap
			// reloads once.
			action.Where(x => x == Action.Reload).Subscribe(_ => scene?.Reload());
            action.Where(x => x == Action.Next).Subscribe(_ => scene?.Reload());

			// ゲームオーバー
			game.OnStatusObservable().Where(x => x == GameStatus.GameOver).Delay(TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>
			{
                // Runs one second after GameOver; the fade-out ends by calling OnReload, which
                // emits Reload.
                MyAD_Plaque.ShowAD("level_fail", levelId);
                FadeManager.Instance.BlackOut(1.0f, OnReload);
			}).AddTo(this);

			// 始まりのフェードイン
			FadeManager.Instance.BlackIn(0.0f, null);

			// クリア・ノーマル
			game.OnStatusObservable().Where(x => x == GameStatus.Complete).Where(_ => game.Mode == GameMode.Normal).Subscribe(_ =>
			{
                GameTJ.Level_Succ();
                var round		= save.Game.Round;
				var nextStageNo	= 0;
				data.IsClear	= true;
				data.Round		= round;

                

                // 次の処理のために、データを先に更新
                if (round == 1)
				{
					// まず初期状態であれば、順番にプレイ
					if (stageIndex + 1 < _DataStage.Order.Count)
					{
						// In round 1, stages follow Order. After the last one, the round is
						// incremented and nextStageNo stays 0 for the fallbacks below.
						nextStageNo = _DataStage.Order[stageIndex + 1].StageNo;
					}
					else
					{
						// シード初期話
						round = ++save.Game.Round;
					}
				}

				// The first fallback is the first stage in Order that has no saved record.
				if (nextStageNo == 0)
				{
					// 一周し終わった時の初期ステージ
					var firstStage = _DataStage.Order.Where(x => !save.Game.Stages.Any(y => x.StageNo == y.StageNo)).FirstOrDefault();
					if (firstStage != null) nextStageNo = firstStage.StageNo;
				}

				// Shuffle among saved normal stages from earlier rounds, excluding the one just
				// cleared. Candidates must still be in Order with a one-based position of at least
				// StageNoLoopStart. Ordering by new GUIDs gives a random pick.
				if (nextStageNo == 0)
				{
					// シードを変えてシャッフル再生
					// 本来は途中から再スタートということも考えるべきであるが、
					// 普通に遊んだ場合は起こり得ないので、今回は考えないことにする
					for (var i = 0; i < 2; ++i)
					{
						var candidate = save.Game.Stages
							.Where(x => x.Mode == GameMode.Normal)
							.Where(x => x.Round < round)
							.Where(x => x.StageNo != game.StageNo)
							.Where(x => _DataStage.Order.Any(y => y.StageNo == x.StageNo))
							.Where(x => _DataStage.Order.FindIndex(y => y.StageNo == x.StageNo) + 1 >= _DataSystem.StageNoLoopStart)
							.OrderBy(__ => Guid.NewGuid())
							.FirstOrDefault()
							;

						// When nothing qualifies, the round is raised so that this round's stages
						// qualify on the second pass; after two misses nextStageNo stays 0.
						if (candidate != null)
						{
							nextStageNo = candidate.StageNo;
							break;
						}
						else
						{
							++save.Game.Round;
							round = save.Game.Round;
						}
					}
				}

				save.Game.PlayingMode = GameMode.Normal;

				// Example: with BonusStartStageNo 5 and BonusInterval 3, clears at display numbers
				// 5, 8, 11 and so on try a bonus.
				if
				(
					game.StageDisplayNo >= _DataSystem.BonusStartStageNo &&
					(game.StageDisplayNo - _DataSystem.BonusStartStageNo) % _DataSystem.BonusInterval == 0
				)
				{
					// 数周によって登場
					var skins = _DataAvatar.Skins.Where(x => x.Lock == Data.DataAvatar.LockType.Special).Where(x => !save.Game.AvatarSkin.Skins.Any(y => y.No == x.No)).OrderBy(x => x.Amount).ToList();

					if (skins != null && skins.Count > 0)
					{
						// 最後のボーナスアバターから次にキャンペーンしていないアバターがないか検索
						var prevSkinOrder = -1;
						// Picks the next unowned special skin after the last bonus skin by Amount,
						// wrapping round. With amounts 10, 20, 30 and a previous 20 it picks 30;
						// with a previous 30 it picks 10.
						var skin = _DataAvatar.Skins.FirstOrDefault(x => x.No == save.Game.AvatarSkin.BonusAvatarNo);
						if (skin != null) prevSkinOrder = skin.Amount;
						skin = skins.FirstOrDefault(x => x.Amount > prevSkinOrder);
						if (skin == null) skin = skins.First();
						save.Game.AvatarSkin.BonusAvatarNo = skin.No;

						// These are the bonus stages whose range holds the display number; an
						// EndStageNo of 0 or less has no end. If none match, the first bonus stage
						// is used.
						var bonusStages = _DataStage.Bonus
							.Where(x => game.StageDisplayNo >= x.StartStageNo)
							.Where(x => game.StageDisplayNo <= x.EndStageNo || x.EndStageNo <= 0)
							.DefaultIfEmpty(_DataStage.Bonus.First())
							.ToList()
							;
						// Advances to the entry after the saved bonus stage. A missing entry gives
						// -1, which becomes 0, and the last entry wraps to 0.
						var bonusStageIndex = bonusStages.FindIndex(x => x.StageNo == save.Game.BonusStageNo);
						if (++bonusStageIndex >= bonusStages.Count) bonusStageIndex = 0;
						save.Game.BonusStageNo = bonusStages[bonusStageIndex].StageNo;

						// ボーナステージに移行
						save.Game.PlayingMode = GameMode.Bonus;
					}
				}

				// Checked before PlayingStageNo is overwritten below, so only a clear of the saved
				// playing stage advances the display number.
				if (save.Game.PlayingStageNo == game.StageNo)
				{
					// 通常のステージはStageDisplayNoを進める
					++save.Game.StageDisplayNo;
				}

				// A test selection overrides the computed next stage.
				if (GameTest.isEnabled && GameTest.StageNoSelected >= 0)
				{
					nextStageNo = GameTest.StageNoSelected;
				}

                save.Game.PlayingStageNo = nextStageNo;
                Debug.Log(string.Format("next round:{0} no:{1}, disp:{2}", save.Game.Round, save.Game.PlayingStageNo, save.Game.StageDisplayNo));
				if (game.StageDisplayNo >= _DataSystem.SkinRewardStartStageNo)
				{
					++save.Game.AvatarSkin.RewardCount;
				}

				// Level complete is sent at most once per record, and only up to display number
				// 300.
				if (!data.Analytics.IsGAComplete && game.StageDisplayNo <= AnalyticsMaxStageNo)
				{
					GAUtility.SendLevelComplete(game.StageDisplayNo);

					data.Analytics.IsGAComplete = true;
				}
			});

			// クリア・ボーナス
			game.OnStatusObservable().Where(x => x == GameStatus.Complete).Where(_ => game.Mode == GameMode.Bonus).Subscribe(_ =>
			{
				data.IsClear		= true;

				save.Game.PlayingMode	= GameMode.Normal;
			});

			// 広告
			game.OnStatusObservable().Where(x => x == GameStatus.Complete).Where(_ => !UIManager.Instance.IsReward).Subscribe(_ =>
			{
				UIManager.IsAds = false;
				if
				(
					game.StageDisplayNo >= _DataSystem.AdInterstitialStartStageNo &&
					!UIManager.Instance.IsShowReview
				)
				{
					// Example: with an interval of 3, every third eligible clear sets IsAds and
					// resets the count.
					--save.Game.Ad.InterstitialCount;

					if (save.Game.Ad.InterstitialCount <= 0)
					{
						save.Game.Ad.InterstitialCount	= _DataSystem.AdInterstitialInterval;
						UIManager.IsAds					= true;
					}
				}
			});

			// 保存
			game.OnStatusObservable().Where(x => x == GameStatus.Complete).DelayFrame(1).Subscribe(_ => save.Save());

			// 分析
			if (game.Mode == GameMode.Normal)
			{
				// 突破した場合ラウンドが変わったので初期化
				if (!_IsRetry && data.Round != save.Game.Round)
				{
					// The record's analytics flags restart when it belongs to an older round. This
					// is skipped on a retry, so a reload does not resend level start.
					data.Analytics.Reset();
					data.Round = save.Game.Round;
				}
			}

			// スタート
			var isRetry = _IsRetry;
			// A local copy is used because the static flag is cleared below, before Play arrives.
			game.OnStatusObservable().Where(_ => !isRetry).Where(x => x == GameStatus.Play).Where(_ => game.Mode == GameMode.Normal).Where(_ => !data.Analytics.IsGAStart && game.StageDisplayNo <= AnalyticsMaxStageNo).Subscribe(_ =>
			{
				GAUtility.SendLevelStart(game.StageDisplayNo);

				data.Analytics.IsGAStart	= true;
				save.Save();
			});

			// ボーナス
			game.OnStatusObservable().Where(_ => !isRetry).Where(x => x == GameStatus.Play).Where(_ => game.Mode == GameMode.Bonus).Where(_ => !data.Analytics.IsGAStart).Subscribe(_ =>
			{
				// Sends the display number minus one: the normal clear that led to this bonus
				// already advanced it.
				GAUtility.SendBonusStart(game.StageDisplayNo - 1, save.Game.AvatarSkin.BonusAvatarNo);

				data.Analytics.IsGAStart	= true;
				save.Save();
			});

			// Cleared after being read, so only the Start right after a reload sees a retry.
			_IsRetry = false;

			// リロード
			action.Where(x => x == Action.Reload).Where(_ => game.Mode == GameMode.Normal).Subscribe(_ =>
			{
				// Static, so it survives into the Stage created by the reload.
				_IsRetry = true;
				if (game.StageDisplayNo <= AnalyticsMaxStageNo) GAUtility.SendLevelFail(game.StageDisplayNo);
			});
		}

		/// <summary>
		/// The Reload action drives the scene reload and, in normal mode, the retry flag and the
		/// fail event.
		/// </summary>
		public void OnReload()
		{
            GameTJ.Level_Fail();
            _Action	.OnNext(Action.Reload);
		}

		public void OnBack()
		{
			_Action	.OnNext(Action.Back);
		}

		public void OnNext()
		{
			_Action	.OnNext(Action.Next);
		}
	}
}
