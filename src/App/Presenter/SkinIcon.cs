/*
 * In bonus mode, shows the icon only after the cage's first release: it jumps to the screen point
 * above the cage's joint setter, appears after a delay and slides back to its original spot. Other
 * modes keep it hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Ext;
using LansaNo.Utility;
using LansaNo.App.Manager;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Gimmick;
using UniRx;

namespace LansaNo.App.Presenter {
	public class SkinIcon : MonoBehaviour {
		void Start() {
			//--------------------
			//変数
			//--------------------
			GameController controller = GameController.Instance;
			Image icon        = GetComponent<Image>();
			icon.enabled = false;

			// ケージから解放時
			if( controller.Mode == GameMode.Bonus ) {
				Cage cage = FindObjectOfType<Cage>();
				// Where and Take(1) handle only the first release seen while the icon is hidden;
				// AddTo ties each subscription to this object's lifetime.
				cage.OnReleaseObservable()
					.Where( _ => !icon.enabled )
						.Take( 1 )
							.Subscribe( _ => {
								var setter = cage.GetComponentInChildren<JointSetter>().gameObject;
								var pos = RectTransformUtility.WorldToScreenPoint( Camera.main, setter.transform.position + new Vector3( 0f, 0.45f, 0f ) );
								var rect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
								var localPosition = Vector2.zero;
								RectTransformUtility.ScreenPointToLocalPointInRectangle( rect, pos, Camera.main, out localPosition );
								// Remembered so the tween can return the icon there.
								var defaultPos = icon.transform.localPosition;
								icon.transform.localPosition = localPosition;
								// 少し待ってからスキンを出す
								Observable.ReturnUnit()
									.Delay( System.TimeSpan.FromSeconds(1.3f) )
										.Subscribe( __ => {
											icon.enabled = true;
											LeanTween.moveLocal( gameObject, defaultPos, 0.5f ).setEaseOutCubic().setDelay(0.3f);
										})
											.AddTo(this);
							})
								.AddTo(this);
			}
		}
	}
}
