/*
 * Shows the Bonus-mode skin reward panel for the save's bonus avatar, following the same offer,
 * ad, unlock and dance flow as Reward. Start registers nothing outside Bonus mode. When the Reward
 * status arrives, the panel opens only if UIManager.IsReward is set; otherwise the stage advances
 * at once. Unlike Reward, the model keeps its own materials. A completed video also sends a bonus
 * event once per stage, tracked by a flag in the stage's saved data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.App.Scene;
using LansaNo.App.Manager;
using LansaNo.Data;
using LansaNo.Utility;
using LansaNo.App.Presenter;


namespace LansaNo.App.Presenter
{
	public class RewardSpecial : UIBase
	{
		[SerializeField] private DataAvatar _DataAvatar = null;
		[SerializeField] private DataSystem _DataSystem = null;
		[SerializeField] private Transform _SrcAvatar = null;
		[SerializeField] private Button _BtnGet = null;
		[SerializeField] private Button _BtnNoThx = null;
		[SerializeField] private Transform _Page1 = null;
		[SerializeField] private Transform _Page2 = null;

		/// <summary>
		/// Emitted only by onADPlayed; each subscriber takes just the first completion.
		/// </summary>
		private Subject<Unit> completedVideo = new Subject<Unit>();

		void onADReady(bool isReady) {
			_BtnGet.gameObject.SetActive(isReady);
			_Page1.gameObject.SetActive(isReady);
			_Page2.gameObject.SetActive(!isReady);
		}

		void onADPlayed(bool isPlayed) {
			if (!isPlayed) { return; }

			Debug.Log("onADPlayed - RewardSpecial");

			_BtnGet.gameObject.SetActive(false);
			this.completedVideo.OnNext(Unit.Default);
			_Page1.gameObject.SetActive(false);
			_Page2.gameObject.SetActive(true);
		}

		void Start()
		{
			var game = Singleton<GameController>.Instance;
			// In any other mode this panel never subscribes to anything, so it stays inert.
			if (game.Mode != GameMode.Bonus) { return; }

			var stage = GetComponentInParent<Scene.Stage>();
			var save = App.Manager.SaveManager.Instance;
			// The skin to offer is the saved bonus avatar number; null if no skin has that number.
			var data = this._DataAvatar.Skins
				.FirstOrDefault(x => x.No == save.Game.AvatarSkin.BonusAvatarNo);

			// 開始処理.
			game.OnStatusObservable()
				.Where(x => x == GameStatus.Reward)
				.Where(x => (game.Mode == GameMode.Bonus))
				.Where(_ => UIManager.Instance.IsReward)
				.Subscribe(_ => {
					// UIのステータスを更新.
					Open();
				})
				.AddTo(this);

			// 開始処理.
			game.OnStatusObservable()
				.Where(x => x == GameStatus.Reward)
				.Where(x => (game.Mode == GameMode.Bonus))
				.Where(_ => !UIManager.Instance.IsReward)
				.Subscribe(_ =>
				{
					// With the flag unset, the reward step is skipped and the stage moves on.
					stage.OnNext();

				}).AddTo(this);

			// 動画視聴完了.
			this.completedVideo
				.Take(1)
				.Subscribe(_ =>
				{
					// The bonus skin becomes unlocked and equipped, then is saved.
					save.GetAvatarData(data.No).Status = SaveManager.SkinData.StatusType.Unlock;
					save.Game.AvatarSkin.EquipNo = data.No;
					save.Save();
				})
			;

			// NG.
			OnClose()
				.Subscribe(_ =>
				{
					stage.OnNext();
				})
			;

			// 表示時.
			OnOpen()
				.Subscribe(_ =>
				{
					// 洋服.
					var avatar = GameObject.Instantiate(data.Prefab);
					// The new model takes the placeholder's parent and local transform.
					avatar.transform.SetParent(this._SrcAvatar.parent);
					avatar.transform.localPosition = this._SrcAvatar.localPosition;
					avatar.transform.localRotation = this._SrcAvatar.localRotation;
					avatar.transform.localScale = this._SrcAvatar.localScale;
					var anim = avatar.GetComponentInChildren<Animator>();
					anim.SetTrigger("Reward");

					// 先に描画されてしまうとマテリアルが差し替えられてないので、すぐに削除
					GameObject.DestroyImmediate(this._SrcAvatar.gameObject);

					// Page1 offers the video; onADReady may switch to Page2 if no ad is ready.
					this._Page1.gameObject.SetActive(true);
					this._Page2.gameObject.SetActive(false);

					// set video button
					stage.myAD_SpecialSkin.SetCallback(new Callback<bool>(onADReady), new Callback<bool>(onADPlayed));

					// NO THXボタンを一時的に制御
					this._BtnNoThx.gameObject.SetActive(false);

					// DataSystem.SkinRewardNoThxDelaySec 秒後に、NO THXボタン制御を解除する
					Observable.ReturnUnit()
						.Delay(TimeSpan.FromSeconds(this._DataSystem.SkinRewardNoThxDelaySec))
						.Take(1)
						.Subscribe((__) =>
						{
							// AddTo(this) cancels this delayed reveal if the panel is destroyed
							// first.
							this._BtnNoThx.gameObject.SetActive(true);

						}).AddTo(this);

					// 動画視聴完了.
					this.completedVideo
						.Take(1)
						.Subscribe(__ =>
						{
							// ページ切り替え.
							this._Page1.gameObject.SetActive(false);
							this._Page2.gameObject.SetActive(true);
							// 共通パーティクル.
							this._Page2.GetComponentsInChildren<ParticleSystem>().ToList()
								.ForEach(x => {
									var main = x.main;
									// Positive multipliers are scaled, e.g. 2.0 becomes 0.02;
									// others are left alone.
									if (main.gravityModifierMultiplier > 0f)
									{
										main.gravityModifierMultiplier *= 0.01f;
									}
								})
							;
							// ボーナスパーティ.
							anim.SetFloat("MoveSpeed", save.Game.AvatarSkin.BonusAvatarAnimationIndex);
							anim.SetTrigger("Action");
							// This is the same saved index Reward advances, so both panels share
							// one cycle of four motions.
							save.Game.AvatarSkin.BonusAvatarAnimationIndex = (save.Game.AvatarSkin.BonusAvatarAnimationIndex + 1) % Reward.DanceMotionMax;
							save.Save();
						})
						;

					// GA.
					var sdata = save.GetStageData(game.Mode, game.StageNo);
					this.completedVideo
						.Where(__ => !sdata.Analytics.IsGABonusGet)
						.Take(1)
						.Subscribe(__ => {
							// The flag is checked when the video completes, and is set and saved
							// afterwards, so later completions on this stage skip the event.
							GAUtility.SendBonusGet(game.StageDisplayNo - 1, save.Game.AvatarSkin.BonusAvatarNo);
							sdata.Analytics.IsGABonusGet = true;
							save.Save();
						})
					;
			})
			;

			// 動画再生.
			this._BtnGet.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => this.IsShow)
				.Where(_ => this._Page1.gameObject.activeSelf)
				.Subscribe(_ =>
				{
					// Clicks are throttled by ClickInterval and count only while the offer page is
					// shown.
					stage.myAD_SpecialSkin.ShowAD();

				});

			// 次へ.
			this._BtnNoThx.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => this.IsShow)
				.Where(_ => this._Page1.gameObject.activeSelf)
				.Subscribe(_ =>
				{
					// Declining advances the stage without unlocking.
					stage.OnNext();
				})
			;

			// 次へ.
			var isTap = false;
			this.UpdateAsObservable()
				.Where(_ => this.IsShow)
				.Where(_ => this._Page2.gameObject.activeSelf)
				.Where(_ => Input.GetMouseButtonDown(0))
				.Subscribe(_ =>
				{
					// A press must start on Page2 before a release counts.
					isTap = true;
				})
			;

			// 次へ.
			this.UpdateAsObservable()
				.Where(_ => this.IsShow)
				.Where(_ => this._Page2.gameObject.activeSelf)
				.Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => isTap)
				.Subscribe(_ =>
				{
					// Release after a press on Page2 advances the stage.
					stage.OnNext();
				})
				;

			// 動画視聴完了.
			this.completedVideo
				.Take(1)
				.Subscribe(_ => {
					// Sent once, on the first completed video.
					GAUtility.SendRewardNormal(game.StageDisplayNo);
				})
				;
		}
	}
}
