/*
 * Sets the MeshRenderer's sorting layer and order from serialized values so that TextMesh text can
 * be layered with sprites. It also runs in the editor.
 */
using UnityEngine;

namespace LansaNo.Utility {
    /// <summary>
    /// TextMeshの描画順を設定する
    /// </summary>
    [ExecuteInEditMode]
    public class TextMeshSort : MonoBehaviour {
        [SerializeField] private string _SortingLayer = "Default"; // レイヤー名
        [SerializeField] private int _OrderInLayer = 0; // 前後関係

        /// <summary>
        /// The values are applied only in Start, so later inspector changes take effect only when
        /// Start runs again.
        /// </summary>
        private void Start() {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.sortingLayerName = _SortingLayer;
            meshRenderer.sortingOrder = _OrderInLayer;
        }
    }
}
