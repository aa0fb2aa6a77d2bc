/*
 * Horizontal paging scroll view that snaps its content to the nearest page, or to a page an item
 * asked to focus. It snaps only when the user isn't dragging and the scroll has slowed. Each frame
 * it picks the target page, eases the content toward it, clamps it between the first and last
 * page, and tells every PageItem which page is current. At start it also sizes the Content rect to
 * fit all children. If a scrollbar exists, it sizes the scrollbar and drives it from the content
 * position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using LansaNo.Ext;
using UniRx;
using UniRx.Triggers;
using System;

namespace LansaNo.App.Presenter
{
    /// <summary>
    /// Page自動スクロール
    /// </summary>
    public class ScrollRectEx : ScrollRect
	{
		private const float Power = 12f;

		private const float CorrectionVelocity = 200f;

		private const float MinVelocity = 15f;

		protected override void Start()
		{
			base.Start();

			var items = content.GetComponentsInChildren<PageItem>().ToList();

			bool isDrag = false;
			int selectIndex = 0;
			// Is -1 when no item has FirstCursor; afterwards it holds a page requested by an
			// item's focus until the snap reaches it.
			int clickIndex = items.FindIndex(x => x.FirstCursor);
			var layout = GetComponentInChildren<HorizontalLayoutGroup>();
			// Every page is taken to be as wide as the first item plus the layout spacing.
			var width = items.FirstOrDefault().GetComponent<RectTransform>().sizeDelta.x + layout.spacing;
			this.UpdateAsObservable()
				.Subscribe(_ =>
				{
					var x = content.anchoredPosition.x;
					// With no pending request, the nearest page wins: for a width of 500 and x at
					// -1300, 2.6 rounds to page 2.
					var pointIndex = clickIndex >= 0 ? clickIndex : Mathf.RoundToInt(Mathf.Abs(content.anchoredPosition.x / width));
					var pointX = -width * pointIndex;

					// Snapping waits while dragging or while speed is 200 or more, so inertia
					// carries the content first.
					if (!isDrag && Mathf.Abs(velocity.x) < CorrectionVelocity)
					{
						// Within 15 units the content lands exactly on the page, stops, and the
						// pending request clears.
						if (Mathf.Abs(x - pointX) <= MinVelocity)
						{
							velocity = Vector2.zero;
							x = pointX;
							selectIndex = pointIndex;
							clickIndex = -1;
						}
						else
						{
							var px = pointX - x;
							// Each frame it closes Power times deltaTime of the remaining gap; at
							// 60 fps that is 12/60, or 20 percent.
							x += px * Time.deltaTime * Power;
						}
						// Last page offset; e.g. 5 items of width 500 give -2000.
						var endX = -(items.Count - 1) * width;
						if (x >= 0)
						{
							x = 0;
							velocity = Vector2.zero;
						}
						else if (x <= endX)
						{
							x = endX;
							velocity = Vector2.zero;
						}

						content.SetAnchoredPositionX(x);
					}

					items.ForEach(item =>
					{
						item.OnSelecting(pointIndex);
					});
				});

			content.SetAnchoredPositionX(-width * clickIndex);
			items.ForEach(x => x.OnFocusObservable().Subscribe(index =>
			{
				clickIndex = index;
			}).AddTo(this));

			this.OnBeginDragAsObservable()
				.Subscribe(_ =>
				{
					isDrag = true;
				});
			this.OnEndDragAsObservable()
				.Subscribe(_ =>
				{
					isDrag = false;
				});

			var w = Enumerable
				.Select(Enumerable.Range(0, content.childCount), x => content.GetChild(x).GetComponent<RectTransform>())
				.Sum(x => x.sizeDelta.x);
			// Total width is the children's widths plus left and right padding plus spacing
			// between each pair of children.
			w += layout.padding.left + layout.padding.right + (content.childCount - 1) * layout.spacing;
			var t = GetComponentsInChildren<RectTransform>().Where(x => x.name.Equals("Content")).FirstOrDefault();
			var s = t.sizeDelta;
			s.x = w;
			t.sizeDelta = s;

			var bar = GetComponentInChildren<Scrollbar>();
			if (bar)
			{
				var scaler = GetComponentInParent<CanvasScaler>();
				// Visible reference width over the total, e.g. 1080 / (1080 + 5 * 500 - 20) is
				// about 0.30.
				bar.size = scaler.referenceResolution.x / (scaler.referenceResolution.x + items.Count * width - layout.spacing);
				this.LateUpdateAsObservable()
					.Subscribe(_ =>
					{
						var maxW = (items.Count - 1) * width;
						// Maps offsets from 0 to the last page onto 0 to 1.
						var pX = Mathf.InverseLerp(0, maxW, Mathf.Abs(content.anchoredPosition.x));
						bar.value = pX;
					});
			}
		}
	}
}
