using UnityEngine;

namespace LansaNo.App.Game.Rope
{
    /// <summary>
    /// A rope that reports its cuts.
    /// </summary>
    public interface ICut
    {
        System.IObservable<GameObject> OnCutObservable();
    }
}
