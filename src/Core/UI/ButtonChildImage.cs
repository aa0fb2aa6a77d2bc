/*
 * Mirrors a parent Button's interactable state on this object's Image. When the button becomes
 * non-interactable, the alpha passed to SetColorA drops to _DisableAlpha, or to the button's
 * disabled colour alpha when _DisableAlpha is negative; when the button is usable again, it
 * returns to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Ext;

namespace LansaNo.Core.UI
{
    public class ButtonChildImage : MonoBehaviour
    {
        [SerializeField]
        private float _DisableAlpha = -1.0f;
        private void Start()
        {
            var btn = transform.parent.GetComponentInParent<Button>();

            if (btn == null)
            {
                Destroy(this);
                return;
            }

            var img = GetComponent<Image>();

            var valueChangedStream = btn.ObserveEveryValueChanged(x => x.interactable);

            // Both subscriptions share this flag, so each fires only on a real change; a button
            // that starts non-interactable leaves the alpha as it is until its state changes.
            bool isEnabled = btn.interactable;
            valueChangedStream.Where(_ => isEnabled)//有効
                .Where(x => !x)//無効になった時の判定
                .Subscribe(_ =>
                {
                    isEnabled = false;
                    img.SetColorA(_DisableAlpha >= 0.0f ? _DisableAlpha : btn.colors.disabledColor.a);
                });

            valueChangedStream.Where(_ => !isEnabled)//無効
                .Where(x => x)//有効になった時の判定
                .Subscribe(_ =>
                {
                    isEnabled = true;
                    img.SetColorA(1.0f);
                });
        }

    }
}
