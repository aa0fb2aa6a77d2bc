/*
 * Fills this object's Text from TextData by game mode: the stage label with {x} replaced by the
 * display number in normal mode, or the bonus label at a fixed font size.
 */
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Ext;
using LansaNo.Utility;
using LansaNo.App.Manager;
using LansaNo.App.Game.Actor;

namespace LansaNo.App.Presenter {
	public class StageNo : MonoBehaviour {
		void Start() {
			//--------------------
			//変数
			//--------------------
			Text text        = GetComponent<Text>();
			GameController c = GameController.Instance;

			switch( c.Mode ) {
				case GameMode.Normal: {
					text.text = TextData.Get( "StageNo" ).Replace( "{x}", string.Format( "{0}", c.StageDisplayNo ) );
					break;
				}
				case GameMode.Bonus: {
					text.text = TextData.Get( "Bonus" );
					text.fontSize = 32;
					break;
				}
			}
		}
	}
}
