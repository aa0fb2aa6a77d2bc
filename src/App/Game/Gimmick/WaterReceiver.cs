/*
 * On a hit whose attribute matches Water, disables every collider under this object and fires the
 * Off trigger on the first animator found.
 */
using System.Linq;
using UnityEngine;
using LansaNo.App.Game.Collision;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：水のオンオフに反応するアレ
	/// </summary>
	public class WaterReceiver : MonoBehaviour, IHit
    {
		void IHit.OnHit(HitParam param)
		{
			if(!AttrUtil.Check(param.Attr, AttrUtil.Get(Attr.Water)))
			{
				return;
			}
			GetComponentsInChildren<Collider>().ToList().ForEach(x => x.enabled = false);
			GetComponentInChildren<Animator>().SetTrigger("Off");
		}
    }
}
