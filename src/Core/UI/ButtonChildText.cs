/*
 * Dims a child Text to its Button's disabled alpha and turns off its Outline when the interactable
 * state turns off, then restores full alpha and the Outline when it turns back on. Each frame,
 * Interactable is compared with a captured flag, and one subscription handles each direction of
 * change.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Ext;

namespace LansaNo.Core.UI
{
	public class ButtonChildText : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup _CanvasGroup;

		private Button _Button;

		private void Start()
		{
			// The search starts at the parent, so a Button on this same object is skipped.
			_Button = base.transform.parent.GetComponentInParent<Button>();
			// Interactable needs either source, so the component removes itself when both are
			// missing.
			if (_Button == null && _CanvasGroup == null)
			{
				Object.Destroy(this);
				return;
			}
			Text text = GetComponent<Text>();
			Outline outline = GetComponent<Outline>();
			bool isEnabled = Interactable;
			var changed = this.UpdateAsObservable().Where((Unit _) => isEnabled != Interactable);
			changed.Where((Unit _) => isEnabled).Where((Unit _) => !Interactable)
				.Subscribe(delegate
				{
					isEnabled = false;
					// With only a CanvasGroup, the default color block supplies the disabled
					// alpha.
					text.SetColorA((_Button ? _Button.colors : ColorBlock.defaultColorBlock).disabledColor.a);
					if (outline)
					{
						outline.enabled = false;
					}
				});
			changed.Where((Unit _) => !isEnabled).Where((Unit _) => Interactable)
				.Subscribe(delegate
				{
					isEnabled = true;
					text.SetColorA(1f);
					if (outline)
					{
						outline.enabled = true;
					}
				});
		}

		private bool Interactable
		{
			get
			{
				// When a CanvasGroup is assigned, it overrides the Button.
				if (_CanvasGroup)
				{
					return _CanvasGroup.interactable;
				}
				return _Button.interactable;
			}
		}
	}
}
