using UnityEngine;

namespace LansaNo.App.Pooler
{
	/// <summary>
	/// Base of the poolers: a subclass names the prefab its holders are made from.
	/// </summary>
	public abstract class Pooler<THolder, TParam> : MonoBehaviour where THolder : ObjectBase<TParam>, IHolder
	{
		protected abstract GameObject GetPrefab();
	}
}
