/*
 * Popup system singleton for the app, adding ad, review and reward flags and a show method
 * callable from the inspector by UI name.
 */
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.Manager
{
	[DisallowMultipleComponent]
	public class UIManager : PopupSystem
	{
		public static new UIManager Instance => ( UIManager )Singleton<PopupSystem>.Instance;

		public static bool IsAds
		{
			get;
			set;
		}

		public bool IsShowReview
		{
			get;
			set;
		}
		public bool IsReward
		{
			get;
			set;
		}

		void Awake()
		{
			// Any extra copy that is not the registered instance removes its own GameObject.
			if( Instance != this )
			{
				Destroy( gameObject );
			}
		}

		void Start()
		{
		}

		public void ShowFromInspector( string nameUI )
		{
			Show( nameUI );
		}
	}
}
