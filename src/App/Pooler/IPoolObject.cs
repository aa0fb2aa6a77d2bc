using UniRx;

namespace LansaNo.App.Pooler
{
	/// <summary>
	/// An object a pooler activates with its parameter, and that reports when it is done.
	/// </summary>
	public interface IPoolObject<T>
	{
		void Activate(T param);
		System.IObservable<Unit> OnFinishStream();
	}
}
