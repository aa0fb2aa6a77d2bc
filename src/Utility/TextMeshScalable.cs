/*
 * Keeps a TextMesh at a consistent visual size by setting its local scale from a font-scale factor
 * and the mesh's font size. Because of ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

namespace LansaNo.Utility {
    /// <summary>
    /// TextMeshのスケールを調整する
    /// </summary>
    [ExecuteInEditMode]
    public class TextMeshScalable : MonoBehaviour {
        [SerializeField, Range(0, 6)]
        private float _FontScale = 1; // フォントのサイズ
        /// <summary>
        /// Starts at 0, so a scale of 0 is never applied until the value changes.
        /// </summary>
        private float _PreSize;

        private TextMesh _TextMesh;

        public float FontScale { get { return _FontScale; } set { _FontScale = value; } }

        private void Update() {
            if (_PreSize != _FontScale) {
                // The new value is recorded before the TextMesh check, so without a TextMesh
                // nothing is retried until the scale changes again.
                _PreSize = _FontScale;
                _TextMesh = _TextMesh ?? GetComponent<TextMesh>();
                if (_TextMesh == null) return;
                var scale = new Vector3(1, 1, 1) * _FontScale;
                // A font size of 0 means the default size and is treated as 12.
                int textMeshDefaultSize = _TextMesh.fontSize == 0 ? 12 : _TextMesh.fontSize; // デフォルトのフォントサイズ
                var parent = transform.parent != null ? transform.parent.GetComponent<TextMeshScalable>() : null;
                if (parent == null) {
                    // For example, a font size of 64 at scale 1 gives a local scale of 0.2, and a
                    // font size of 12 gives about 1.067. Objects whose parent also has this
                    // component keep their scale.
                    var rate = 12.8f / textMeshDefaultSize;
                    transform.localScale = scale * rate;
                }
            }
        }
    }
}
