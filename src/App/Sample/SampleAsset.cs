/*
 * Holds one value of each of several serializable kinds: text, number, enum, list of positions and
 * 2D vector. Each value is edited on an asset created from the editor's Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App.Sample
{
    /// <summary>
    /// サンプル用アセット
    /// </summary>
    [CreateAssetMenu(menuName = "Skeleton/CreateSampleAsset")]
    public class SampleAsset : ScriptableObject
    {
        /// <summary>
        /// Chosen in the inspector through EnumSample.
        /// </summary>
        public enum SampleType
        {
            Sample1,
            Sample2,
            Sample3,
            Sample4
        }
        public string                   TextSample;
        public int                      IntSample;
        public float                    FloatSample;
        public SampleAsset.SampleType   EnumSample;
        public List<Vector3>            ListVec;
        public Vector2                  Vec2;
    }
}
