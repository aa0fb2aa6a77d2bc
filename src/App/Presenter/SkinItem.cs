/*
 * Presents one avatar skin on the skin page, and clicking its button equips that skin and saves.
 * It replaces placeholder meshes with silhouette-shaded copies of the skin prefab and plays an
 * idle Caught toggle on the normal copy. For Special skins it also shades the cage and sets the
 * Cage parameter off a frame after start and after each enable. A watcher on the equipped number
 * switches the lock, equipped and button visuals, and focuses the parent page when this skin is
 * equipped. The page's culling signal shows or hides the object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Manager;
using LansaNo.Ext;
using LansaNo.Data;

namespace LansaNo.App.Presenter
{
    /// <summary>
    /// Skin項目
    /// </summary>
    public class SkinItem : MonoBehaviour
	{
		public DataAvatar.SkinData Data { get; set; }

		// 解布情報
		[SerializeField] private Transform _Unlock;
		// 実績解放
		[SerializeField] private Transform _Special;
		// 通常デバック
		[SerializeField] private Transform _UnlockMesh;
		// 特デバック
		[SerializeField] private Transform _SpecialMesh;
		// 特デバッグ（檻）
		[SerializeField] private Transform _SpecialCage;
		// 装備中
		[SerializeField] private Transform _Active;
		// ロック
		[SerializeField] private Image _Lock;
		// カスタムシェーダー（シルエット描画）
		[SerializeField] private Shader _Shader;
		// 画像（解放）
		[SerializeField] private Sprite _SpriteUnlockSp;
		// 画像（鍍座）
		[SerializeField] private Sprite _SpriteLockSp;

		private void Start()
		{
			var save = SaveManager.Instance;

			var btn = GetComponentInChildren<Button>();
			btn
				.OnClickAsObservable()
				.Subscribe(_ =>
				{
					save.Game.AvatarSkin.EquipNo = Data.No;
					save.Save();
				});

			// Without a prefab the children are hidden and nothing below is set up, including the
			// equip watcher and the culling link.
			if (Data.Prefab == null)
			{
				gameObject.SetActiveChild(false);
				return;
			}

			{
				// 通常デバック
				var mesh = Instantiate(Data.Prefab, _UnlockMesh.parent);
				mesh.transform.localPosition = _UnlockMesh.localPosition;
				mesh.transform.localRotation = _UnlockMesh.localRotation;
				mesh.transform.localScale = _UnlockMesh.localScale;

				// Only the first Renderer found is re-shaded; Renderer.materials returns
				// per-renderer instances, so shared materials stay untouched.
				mesh.GetComponentInChildren<Renderer>().materials.ToList().ForEach(x =>
				{
					x.shader = _Shader;
				});

				// The placeholder is removed once its transform has been copied onto the new mesh.
				DestroyImmediate(_UnlockMesh.gameObject);

				var anim = mesh.GetComponentInChildren<Animator>();
				var caught = new App.Game.Actor.Parameter<int>(anim, "Caught");
				// The first toggle comes after 1.5 s, then every 2 to 3 s.
				float caughtTimer = 1.5f;
				// Keeps the parameter values when the page deactivates this object through
				// culling.
				anim.keepAnimatorControllerStateOnDisable = true;
				this.UpdateAsObservable()
					.Do(_=> 
					{
						caughtTimer -= Time.deltaTime;
					})
					.Where(_=> caughtTimer <= 0f)
					.Subscribe(_ =>
					{
						// Flips Caught between 0 and 1; any other value leaves the timer at or
						// below zero, so the check repeats every frame.
						switch (caught.Value)
						{
							case 0:
								caught.Set(1);
								caughtTimer = UnityEngine.Random.Range(2f, 3f);
								break;
							case 1:
								caught.Set(0);
								caughtTimer = UnityEngine.Random.Range(2f, 3f);
								break;
						}
					});
			}

			// 実績解放
			if (Data.Lock == DataAvatar.LockType.Special)
			{
				// 実績解放
				// デバック
				var mesh = Instantiate(Data.Prefab, _SpecialMesh.parent);
				mesh.transform.localPosition = _SpecialMesh.localPosition;
				mesh.transform.localRotation = _SpecialMesh.localRotation;
				mesh.transform.localScale = _SpecialMesh.localScale;

				// 檻
				mesh.GetComponentInChildren<Renderer>().materials.ToList().ForEach(x =>
				{
					x.shader = _Shader;
				});
				_SpecialCage.GetComponentsInChildren<Renderer>().ToList().ForEach(y => 
				{
					y.materials.ToList().ForEach(x =>
					{
						x.shader = _Shader;
					});
				});

				DestroyImmediate(_SpecialMesh.gameObject);

				// 画像
				_Lock.sprite = _SpriteLockSp;
				btn.GetComponent<Image>().sprite = _SpriteUnlockSp;

				UnityEngine.Events.UnityAction setAnimation = () =>
				{
					// 初期化
					Animator anim = mesh.GetComponentInChildren<Animator>();
					if (anim != null)
					{
						anim.keepAnimatorControllerStateOnDisable = true;
					}
					var caged = new App.Game.Actor.Parameter<App.Game.Actor.trigger>(anim, "Cage");
					caged.Set(App.Game.Actor.trigger.Off);
				};
				Observable.ReturnUnit()
					.DelayFrame(1)
					.Subscribe(_ =>
					{
						setAnimation();
					}).AddTo(this);
				this.OnEnableAsObservable()
					.DelayFrame(1)
					.Subscribe(_ =>
					{
						setAnimation();
					}).AddTo(this);
			}

			var pageItem = GetComponentInParent<PageItem>();
			save.Game
				.ObserveEveryValueChanged(x => x.AvatarSkin.EquipNo)
				.Subscribe(x =>
				{
					bool isLock = false;
					if (Data.Lock != DataAvatar.LockType.None)
					{
						// 購入済みか
						isLock = !save.Game.AvatarSkin.Skins.Any(y => y.No == Data.No);
					}

					_Unlock.gameObject.SetActive(!isLock);
					// The achievement panel shows only for a locked Special skin.
					_Special.gameObject.SetActive(isLock && Data.Lock == DataAvatar.LockType.Special);
					_Lock.gameObject.SetActive(isLock);
					// x is the equipped number; ObserveEveryValueChanged polls each frame and
					// fires on the first check and on each change.
					_Active.gameObject.SetActive(x == Data.No);
					btn.gameObject.SetActive(!isLock);
					if (Data.No == x)
					{
						pageItem.OnFocus();
					}
				}).AddTo(this);

			// ScrollRectEx reads FirstCursor in its Start to choose the opening page.
			if (save.Game.AvatarSkin.EquipNo == Data.No)
			{
				pageItem.FirstCursor = true;
			}

			pageItem
				.OnCullingObservable()
				.Subscribe(x =>
				{
					gameObject.SetActive(x);
				});
		}
	}
}
