/*
 * Abstract singleton that builds one effect pool per serialized prefab entry, preloads each to its
 * count, and lets subclasses spawn effects by pool index. A spawned effect is placed, optionally
 * parented, and given a finish callback that moves it back under this object and returns it to its
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace LansaNo.Core.Effect
{
	public abstract class EffectSystem : Singleton<EffectSystem>
	{
		[System.Serializable]
		class PoolData
		{
			public GameObject Prefab;
			public int Num = 1;
		}

		[SerializeField]
		List<PoolData> _Prefabs = new List<PoolData>();
		List<EffectPool> _Pooler = new List<EffectPool>();

		void Awake()
		{
			foreach( var v in _Prefabs )
			{
				var pool = new EffectPool(transform, v.Prefab);
				pool.PreloadAsync( v.Num, v.Num ).Subscribe();
				_Pooler.Add( pool );
			}
		}

		void OnDestroy()
		{
			_Pooler.ForEach(x =>
			{
				x.Dispose();
			});
			_Pooler.Clear();
		}

		protected GameObject Activate( int type, Vector3 wpos, Quaternion rot, Transform parent = null )
		{
			// The type is the entry's index in the list; with two entries, type 2 returns null.
			if( type < 0 || type >= _Pooler.Count ) return null;

			var go = _Pooler[type].Rent();
			if( go == null ) return null;

			go.transform.position = wpos;
			go.transform.rotation = rot;
			if( parent != null ) go.transform.SetParent( parent, true );
			// Replaces any earlier callback, so each rent carries one return action for the pool
			// it came from.
			go.GetComponent<EffectBase>().OnFinished = new UnityEngine.Events.UnityAction(() => 
			{
				go.transform.SetParent( transform );
				_Pooler[type].Return( go );
			});
			return go.gameObject;
		}
	}
}
