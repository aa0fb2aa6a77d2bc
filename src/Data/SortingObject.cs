/*
 * Abstract serializable base holding a runtime IsSelectedForMove flag, declared as a property
 * rather than a field.
 */
using System;

namespace LansaNo.Data
{
    [Serializable]
    public abstract class SortingObject
    {
        public bool IsSelectedForMove { get; set; }
    }
}
