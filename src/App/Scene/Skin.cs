/*
 * Builds a paged skin-selection screen and wires a rewarded video ad that unlocks a random skin
 * still locked behind video. Init lays out one page per six skins and keeps the video button
 * hidden until the ad reports ready while such a locked skin remains. A completed play unlocks,
 * equips and saves that skin, then asks the ad to get ready again. A shared isTransitioning flag
 * blocks both buttons once back navigation has started.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx;

using LansaNo.Core;
using LansaNo.Ext;
using LansaNo.Data;
using LansaNo.Utility;
using LansaNo.App.Manager;
using LansaNo.App.Presenter;

using System;
using System.Linq;

namespace LansaNo.App.Scene
{
    public class Skin : Base
    {
        [SerializeField] private DataAvatar _DataAvatar;

        [SerializeField] private Button _BtnBack;
        [SerializeField] private Button _BtnVideo;

        [SerializeField] private Transform _Content;
        [SerializeField] private Transform _PageIconRoot;
        [SerializeField] private GameObject _PrefabItem;
        [SerializeField] private GameObject _PrefabPageButton;
        [SerializeField] private GameObject _PrefabSkinPage;

        private MyAD_Video myAD = new MyAD_Video("rotary_mfzs");

        private void OnDestroy()
        {
            myAD?.Destroy();
            myAD = null;
        }
        protected override void Init()
        {
            base.Init();

            var save = SaveManager.Instance;

            var isTransitioning = false;
            // isTransitioning is set on the first accepted back click and never reset, so any
            // later back or video clicks are filtered out.
            _BtnBack.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Where(_ => !isTransitioning).Subscribe(_ =>
            {
                isTransitioning = true;
                Singleton<SceneManager>.Instance.Back();
            });

            // Counts video-locked skins whose No is not in the saved skins; for example three such
            // skins with one already saved gives 2.
            var lockCount = _DataAvatar.Skins.Where(x => x.Lock == DataAvatar.LockType.Video).Where(x => !save.Game.AvatarSkin.Skins.Any(y => y.No == x.No)).Count();
            _BtnVideo.gameObject.SetActive(false);

            GameObject page = null;
            _DataAvatar.Skins.ForEach(x =>
            {
                var index = _DataAvatar.Skins.IndexOf(x);
                // Indices 0 to 5 share page 0 and 6 to 11 go on page 1; page carries over between
                // iterations so later items attach to the latest page.
                if (index % 6 == 0)
                {
                    page = Instantiate(_PrefabSkinPage, _Content);
                    // The new page is the last child at this point, so this moves it just ahead of
                    // the child that was last before it.
                    page.transform.SetSiblingIndex(_Content.childCount - 2);

                    var item = page.GetComponent<PageItem>();

                    item.Root = _PageIconRoot;
                    item.Index = index / 6;
                    var image = _BtnVideo.GetComponent<Image>();
                    item.OnNormalPageObservable().Subscribe(y =>
                    {
                        // When the page reports false the video button becomes transparent and
                        // stops receiving clicks while staying active.
                        image.SetColorA(y ? 1 : 0);
                        image.raycastTarget = y;
                    });
                }

                Instantiate(_PrefabItem, page.transform).GetComponent<SkinItem>().Data = x;
            });
            
            // 再生準備完了
            myAD.SetCallback((isReady) =>
            {
                _BtnVideo.gameObject.SetActive(lockCount > 0 & isReady);
            }, (isPlayed) =>
            {
                if (!isPlayed) return;

                // Ordering by fresh GUIDs shuffles the remaining locked video skins so one is
                // picked at random.
                var data = _DataAvatar.Skins
                            .Where(x => x.Lock == DataAvatar.LockType.Video)
                            .Where(x => !save.Game.AvatarSkin.Skins.Any(y => y.No == x.No))
                            .OrderBy(__ => Guid.NewGuid())
                            .FirstOrDefault();

                save.GetAvatarData(data.No).Status = SaveManager.SkinData.StatusType.Unlock;
                save.Game.AvatarSkin.EquipNo = data.No;
                save.Game.AvatarSkin.GARandomRewardCount++;

                save.Save();

                // The recount lets later readiness callbacks keep the button hidden once no locked
                // video skins remain.
                lockCount = _DataAvatar.Skins.Where(x => x.Lock == DataAvatar.LockType.Video).Where(x => !save.Game.AvatarSkin.Skins.Any(y => y.No == x.No)).Count();
                _BtnVideo.gameObject.SetActive(false);


                myAD.CheckReady();

				GAUtility.SendRewardRandom(save.Game.AvatarSkin.GARandomRewardCount);
            });

            _BtnVideo.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Where(_ => !isTransitioning).Subscribe(_ =>
            {
                myAD.ShowAD();
            });

            // 再生準備完了チェック
            myAD.CheckReady();
        }
    }
}
