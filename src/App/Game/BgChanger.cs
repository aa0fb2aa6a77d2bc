/*
 * On start, puts the stage texture from the resource manager into the main texture slot of every
 * material on this renderer.
 */
using System.Linq;
using UnityEngine;
using LansaNo.App.Manager;

namespace LansaNo.App.Game
{
	public class BgChanger : MonoBehaviour
	{
		private static int _HandleId = int.MaxValue;
		void Start()
		{
			// int.MaxValue marks the shared static ID as not yet fetched, so the lookup runs once.
			if( _HandleId == int.MaxValue )
			{
				_HandleId = Shader.PropertyToID( "_MainTex" );
			}
			
			var materials = GetComponent<Renderer>().materials.ToList();
			var tex = ResourceManager.Instance.GetStageTex();
			materials.ForEach( x => 
			{
				x.SetTexture( _HandleId, tex );
			} );
		}
	}
}
