/*
 * Shows the Normal-mode skin reward panel, where the player can watch a video ad to unlock and
 * equip a new avatar skin. Start picks the skin once: when the reward counter plus one reaches the
 * configured interval, it takes the configured first-unlock skin if the first invitation has not
 * happened, otherwise a random unowned video-locked skin. When the Reward status arrives, the
 * panel opens if a skin was picked and the stage advances if not. Opening places the skin model,
 * wires the ad callbacks and shows No Thanks after a delay. A played ad fires completedVideo,
 * which unlocks, equips and saves the skin, switches pages, plays a dance and sends an event.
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
	public class Reward : UIBase
	{
		[SerializeField] private DataAvatar _DataAvatar = null;
		[SerializeField] private DataSystem _DataSystem = null;
		[SerializeField] private Transform _SrcAvatar = null;
		[SerializeField] private Button _BtnGet = null;
		[SerializeField] private Button _BtnNoThx = null;
		[SerializeField] private Transform _Page1 = null;
		[SerializeField] private Transform _Page2 = null;

		/// <summary>
		/// Number of dance motions the bonus animation index cycles through; RewardSpecial also
		/// uses it.
		/// </summary>
		public const int DanceMotionMax = 4;

		/// <summary>
		/// Emitted only by onADPlayed; every subscriber uses Take(1), so each one reacts to the
		/// first completed video only.
		/// </summary>
		private Subject<Unit> completedVideo = new Subject<Unit>();

		/// <summary>
		/// The ad reports availability here: when it is ready, the Get button and Page1 show; when
		/// it is not, Page2 shows instead.
		/// </summary>
		void onADReady(bool isReady) {
			_BtnGet.gameObject.SetActive(isReady);
			_Page1.gameObject.SetActive(isReady);
			_Page2.gameObject.SetActive(!isReady);
		}

		/// <summary>
		/// A false result changes nothing, so the offer page stays up.
		/// </summary>
		void onADPlayed(bool isPlayed) {
			if (!isPlayed) { return; }

			Debug.Log("onADPlayed - Reward");

			_BtnGet.gameObject.SetActive(false);
			// Subscribers run here, before the page switch below, and unlock the skin, restore
			// materials, start the dance and send the event.
			this.completedVideo.OnNext(Unit.Default);
			_Page1.gameObject.SetActive(false);
			_Page2.gameObject.SetActive(true);
		}

		void Start()
		{
			var game = Singleton<GameController>.Instance;
			var stage = GetComponentInParent<Scene.Stage>();
			var save = App.Manager.SaveManager.Instance;
			// Captured by the closures below and read when the events arrive, so the lottery that
			// runs after these subscriptions still decides whether the panel opens.
			DataAvatar.SkinData data = null;

			// 開始処理.
			game.OnStatusObservable()
				.Where(x => x == GameStatus.Reward)
				.Where(x => (game.Mode == GameMode.Normal))
				.Where(_ => data != null)
				.Subscribe(_ => {
					// UIのステータスを更新.
					Open();
				})
				.AddTo(this);

			// 開始処理.
			game.OnStatusObservable()
				.Where(x => x == GameStatus.Reward)
				.Where(x => (game.Mode == GameMode.Normal))
				.Where(_ => data == null)
				.Subscribe(_ =>
				{
					// No skin was picked, so the panel is skipped and the stage moves on.
					stage.OnNext();

				}).AddTo(this);

			// 新規抽選-特殊.
			if ((game.Mode == GameMode.Normal)
				&& ((save.Game.AvatarSkin.RewardCount + 1) >= this._DataSystem.SkinRewardInterval))
			{
				// The lottery runs when, for example, the interval is 5 and RewardCount is 4 (4 +
				// 1 >= 5); the very first offer is the fixed unlock skin.
				if (!save.Game.AvatarSkin.IsFirstInvitation)
				{
					// Null if no skin has that number, in which case the random pick below takes
					// over.
					data = this._DataAvatar.Skins
						.FirstOrDefault(x => x.No == this._DataSystem.SkinRewardFirstUnlockNo);
				}
				else
				{
					// The first invitation is used up, so only the random pick below can choose a
					// skin.
					data = null;
				}

				// 特殊洋服が入手できる場合.
				data =
					data ??
					this._DataAvatar.Skins
						.Where(x => x.Lock == DataAvatar.LockType.Video)
						.Where(x => !save.Game.AvatarSkin.Skins
							.Any(y => y.No == x.No)
						)
						.OrderBy(__ => Guid.NewGuid())
						.FirstOrDefault()
				;

				// 演出中、ステージを進めない.
				if (data != null)
				{
					// RewardSpecial reads this flag in Bonus mode to decide whether its own panel
					// opens.
					UIManager.Instance.IsReward = true;
				}
			}

			// 動画視聴完了.
			this.completedVideo
				.Take(1)
				.Subscribe(_ =>
				{
					// The skin becomes unlocked and equipped, then is saved to storage.
					save.GetAvatarData(data.No).Status = SaveManager.SkinData.StatusType.Unlock;
					save.Game.AvatarSkin.EquipNo = data.No;
					save.Save();
				})
			;

			// NG.
			OnClose()
				.Subscribe(_ =>
				{
					// Closing the panel counts as declining and advances the stage.
					stage.OnNext();
				})
			;

			// 表示時.
			OnOpen()
				.Subscribe(_ =>
				{
					// 洋服.
					var avatar = GameObject.Instantiate(data.Prefab);
					// Copying the placeholder's parent and local transform puts the new model in
					// the placeholder's slot.
					avatar.transform.SetParent(this._SrcAvatar.parent);
					avatar.transform.localPosition = this._SrcAvatar.localPosition;
					avatar.transform.localRotation = this._SrcAvatar.localRotation;
					avatar.transform.localScale = this._SrcAvatar.localScale;
					var anim = avatar.GetComponentInChildren<Animator>();
					anim.SetTrigger("Reward");
					// 元々あるマテリアルを持っておいて後ほど差し替えを行う.
					var renderer = avatar.GetComponentInChildren<Renderer>();
					// The prefab's own materials are kept here and put back when the video
					// completes.
					var mats = renderer.materials;
					// キャパギアのマテリアルに差し替えをしておく.
					renderer.materials = this._SrcAvatar.GetComponentInChildren<Renderer>().materials;

					// 先に描画されてしまうとマテリアルが差し替えられてないので、すぐに削除
					GameObject.DestroyImmediate(this._SrcAvatar.gameObject);

					// Page1 is the offer page; onADReady may switch to Page2 if no ad is ready.
					this._Page1.gameObject.SetActive(true);
					this._Page2.gameObject.SetActive(false);

					// set video button
					stage.myAD_NormalSkin.SetCallback(new Callback<bool>(onADReady), new Callback<bool>(onADPlayed));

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
							// マテリアルを戻す.
							renderer.materials = mats;

							// ページ切り替え.
							this._Page1.gameObject.SetActive(false);
							this._Page2.gameObject.SetActive(true);

							// 共通パーティクル.
							this._Page2.GetComponentsInChildren<ParticleSystem>().ToList()
								.ForEach(x => {
									var main = x.main;
									// Only positive multipliers are scaled, e.g. 1.0 becomes 0.01,
									// so the particles fall slowly; zero or negative values stay
									// as they are.
									if (main.gravityModifierMultiplier > 0f)
									{
										main.gravityModifierMultiplier *= 0.01f;
									}
								})
							;
							// ボーナスパーティ.
							anim.SetFloat("MoveSpeed", save.Game.AvatarSkin.BonusAvatarAnimationIndex);
							anim.SetTrigger("Action");
							// The index wraps, e.g. 3 becomes (3 + 1) % 4 = 0, and is saved so the
							// next reward plays the next motion.
							save.Game.AvatarSkin.BonusAvatarAnimationIndex = (save.Game.AvatarSkin.BonusAvatarAnimationIndex + 1) % Reward.DanceMotionMax;
							save.Save();
						})
					;

					// リセット.
					// 一回目から動画報酬がある.
					save.Game.AvatarSkin.IsFirstInvitation = true;
					// The counter and flag reset as soon as the panel opens, whether or not the
					// video is watched.
					save.Game.AvatarSkin.RewardCount = 0;
					save.Save();
				})
			;

			// 動画再生.
			this._BtnGet.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => this.IsShow)
				.Where(_ => this._Page1.gameObject.activeSelf)
				.Subscribe(_ =>
				{
					// ThrottleFirst drops repeat clicks within ClickInterval, and clicks count
					// only while the offer page is shown.
					stage.myAD_NormalSkin.ShowAD();

				});

			// 次へ.
			this._BtnNoThx.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => this.IsShow)
				.Where(_ => this._Page1.gameObject.activeSelf)
				.Subscribe(_ =>
				{
					// Declining on the offer page advances the stage without unlocking anything.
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
					// A press must first be seen on Page2, so a release from a press that began
					// before the page switch does not advance.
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
