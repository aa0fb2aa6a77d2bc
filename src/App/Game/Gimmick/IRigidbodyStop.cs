namespace LansaNo.App.Game.Gimmick
{
    /// <summary>
    /// A body that reports the collider it stopped on.
    /// </summary>
    public interface IRigidbodyStop
    {
        System.IObservable<UnityEngine.Collider> OnObservable();
    }
}
