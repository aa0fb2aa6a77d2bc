/*
 * Asset type, created from the Skeleton/SampleLevel menu, holding an editable list of levels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.Data
{
    [CreateAssetMenu(menuName = "Skeleton/SampleLevel")]
    public class DataLevelSample : DataBase
    {
        public List<LevelData> Levels = new List<LevelData>();
    }
}
