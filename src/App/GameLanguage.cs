/*
 * Localizes one object in Awake. For each enabled flag it looks up the serialized key through
 * TextData and writes the result into the matching Text, Image, TextMesh or TextMeshPro component
 * on the same object. The flags are independent, and a flag whose component is missing is skipped.
 */
using UnityEngine;
using LansaNo.Utility;

namespace LansaNo.App
{
	public class GameLanguage : MonoBehaviour
	{
		[SerializeField]
		private bool isText = false;
		[SerializeField]
		private bool isImage = false;
		[SerializeField]
		private bool isTextMesh = false;
		[SerializeField]
		private bool isTextMeshPro = false;

		[SerializeField]
		private string name = "";

		void Awake()
		{
			if( isText )
			{
				var text = GetComponent<UnityEngine.UI.Text>();
				if( text != null )
				{
					text.text = TextData.Get( name );
				}
			}
			if( isImage )
			{
				var image = GetComponent<UnityEngine.UI.Image>();
				if( image != null )
				{
					// For images the looked-up value is a sprite path under the Resources "images"
					// folder, not display text.
					image.sprite = Resources.Load<Sprite>("images/" + TextData.Get( name ));
				}
			}
			if( isTextMesh )
			{
				var textMesh = GetComponent<TextMesh>();
				if( textMesh != null )
				{
					textMesh.text = TextData.Get( name );
				}
			}
			if( isTextMeshPro )
			{
				var textMeshPro = GetComponent<TMPro.TextMeshPro>();
				if( textMeshPro != null )
				{
					textMeshPro.text = TextData.Get( name );
				}
			}
		}
	}
}
