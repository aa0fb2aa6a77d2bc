/*
 * Represents one page of a paged skin list. At Start it creates its own indicator icon under Root.
 * Each selection call lights the icon on the chosen page, reports whether that page holds
 * Special-lock skins, and tells each page whether it is near the selection.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using LansaNo.Data;

namespace LansaNo.App.Presenter
{
    public class PageItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject _PrefabPageIcon;

        private Subject<int> _Stream = new Subject<int>();
        private Subject<int> _FocusStream = new Subject<int>();
        private Subject<bool> _NormalPageStream = new Subject<bool>();
        private Subject<bool> _CullingStream = new Subject<bool>();

        public bool FirstCursor { get; set; }
        public int Index { get; set; }
        public Transform Root { get; set; }

        private void Start()
        {
            // Root must be assigned before Start runs. The icon's first child is shown only while
            // this page's Index is the selected one.
            var cursor = Instantiate(_PrefabPageIcon, Root);
            var image = cursor.transform.GetChild(0);

            _Stream
                .Subscribe(x => image.gameObject.SetActive(x == Index));
        }

        public void OnSelecting(int index)
        {
            _Stream.OnNext(index);

            // Only the selected page publishes on the normal-page stream: true when none of its
            // child SkinItems has the Special lock type.
            if (index == Index)
            {
                var isSpecial = GetComponentsInChildren<SkinItem>()
                    .Any(x => x.Data.Lock == DataAvatar.LockType.Special);

                _NormalPageStream.OnNext(!isSpecial);
            }

            // Example: selecting index 3 sends true to pages 2, 3 and 4 and false to every other
            // page.
            _CullingStream.OnNext(Index >= index - 1 && Index <= index + 1);
        }

        public void OnFocus()
        {
            _FocusStream.OnNext(Index);
        }

        public IObservable<int> OnFocusObservable()
        {
            return _FocusStream;
        }

        public IObservable<bool> OnNormalPageObservable()
        {
            return _NormalPageStream;
        }

        public IObservable<bool> OnCullingObservable()
        {
            return _CullingStream;
        }
    }
}
