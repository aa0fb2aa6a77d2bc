/*
 * On Start, replaces this object's text with the TextData entry named in the inspector.
 */
using UnityEngine;
using LansaNo.Ext;
using LansaNo.Utility;

namespace LansaNo.App.Presenter {
	public class TextSetter : MonoBehaviour {
		[SerializeField] string _VariableName = "";

		void Start() {
			gameObject.GetText().text = TextData.Get( _VariableName );
		}
	}
}
