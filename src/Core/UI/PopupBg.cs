/*
 * Every frame, shows the shared backdrop under "Root" while any UIBase with IsEnableBg is shown,
 * and hides it otherwise. The shown popup with the highest SiblingIndex picks the backdrop alpha:
 * the original value, or 1/255 when IsBgMask is false. The backdrop then moves to one index below
 * that popup, so a popup at index 4 puts it at 3, never below 0.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using LansaNo.Ext;

namespace LansaNo.Core.UI
{
	public class PopupBg : MonoBehaviour
	{
		private void Start()
		{
			var ui = (gameObject.name.Equals(GetType().Name)) 
				? gameObject : transform.Find(GetType().Name)?.gameObject;
			var root = ui.FindEx("Root");
			var img = root.GetComponentInChildren<Image>();
			var alpha = img.color.a;
			var list = GetComponentsInChildren<UIBase>()?.ToList();
			if (list == null || list.Count == 0)
			{
				list = transform.parent?.GetComponentsInChildren<UIBase>().ToList();
			}

			this.UpdateAsObservable()
				.Subscribe(b =>
				{
					var isShow = false;
					var maxIndex = 0;
					list.ForEach(d =>
					{
						if (d.IsEnableBg &&
							d.IsShow)
						{
							isShow = true;
							maxIndex = Mathf.Max(maxIndex, d.SiblingIndex);
							if (maxIndex == d.SiblingIndex)
							{
								img.SetColorA((d.IsBgMask) ? alpha : 1.0f / 255.0f);
							}
						}
					});

					root.SetActive(isShow);
					if (isShow)
					{
						ui.transform.SetSiblingIndex(Mathf.Max(maxIndex - 1, 0));
					}
				});
		}
	}
}
