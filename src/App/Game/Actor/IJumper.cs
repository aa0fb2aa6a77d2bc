using UnityEngine;

namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// An actor that jump points and spring pads launch.
    /// </summary>
    public interface IJumper
    {
        void Prepare(Vector3? pos);
        void Jump(Vector3 power);
        void Cancel();
        int Attr();
    }
}
