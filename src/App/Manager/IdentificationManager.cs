/*
 * Hands out sequential integer IDs; Start zeroes the counter, so the first GetID returns 1.
 */
using UnityEngine;
using LansaNo.Ext;
using LansaNo.Utility;
using LansaNo.Core;

namespace LansaNo.App.Manager {
	/// <summary>
	/// IDマネージャー
	/// </summary>
	[DisallowMultipleComponent()]
	public class IdentificationManager : MonoBehaviour, IID {
		int Id;

		void Start() {
			Id = 0;
		}

		public int GetID() {
			return ++Id;
		}
	}
}
