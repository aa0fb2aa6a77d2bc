/*
 * Chooses the Image sprite on this object in Awake from AppLanguage.Language, so the localized
 * picture is in place before any Start runs. Any language other than Japanese or Chinese gets the
 * English sprite.
 */
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.Core;
using LansaNo.Ext;
using UniRx;
using LansaNo.App.Manager;

namespace LansaNo.App.Presenter
{
	public class ImageSetter : MonoBehaviour
	{
		[SerializeField]
		private Sprite _Sprite_ja;
		[SerializeField]
		private Sprite _Sprite_en;
		[SerializeField]
		private Sprite _Sprite_cn;
		[SerializeField]
		private Sprite _Sprite_tw;

		// Use this for initialization
		void Awake()
		{
			switch(AppLanguage.Language)
			{
				case SystemLanguage.Japanese: gameObject.GetImage().sprite = _Sprite_ja; break;
			    // Simplified and generic Chinese share one sprite.
			    case SystemLanguage.ChineseSimplified:
			    case SystemLanguage.Chinese: gameObject.GetImage().sprite = _Sprite_cn; break;
			    case SystemLanguage.ChineseTraditional: gameObject.GetImage().sprite = _Sprite_tw; break;
		        default:  gameObject.GetImage().sprite = _Sprite_en; break;

			}
		}
	}
}
