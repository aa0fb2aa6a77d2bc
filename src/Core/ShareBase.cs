using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Utility;
using System.IO;
using UnityEngine.Events;

namespace LansaNo.Core
{
	/// <summary>
	/// シェア
	/// </summary>
	public abstract class ShareBase : MonoBehaviour
	{
		[SerializeField] private GameObject _PrefabCanvasShareRender;

#if (UNITY_ANDROID && !UNITY_EDITOR)
		private const string PathDirectory = "images";
		private const string Path = "images/share.png";
#else
		private const string PathDirectory = "images";
		private const string Path = "images/share.png";
#endif
		private const int ShareImageW = 512;
		private const int ShareImageH = 512;

		// スクリーンショットから除くヘッダーの高さ
		private const int InfoBarHeight = 170;

		private static bool _IsInit = false;

		protected static string _SharePath = null;

		private UnityAction _CallbackShareComplete = null;
		private bool _IsOpenShare = false;

		// =============================================================================
		//	メソッド
		// =============================================================================
		protected virtual void Start()
		{
			if (_IsInit == false)
			{
				_IsInit = true;

				_SharePath = Utility.Utility.GetPath(Path);

				Directory.CreateDirectory(Utility.Utility.GetPath(PathDirectory));
			}
		}

		/// <summary>
		/// Xシェア
		/// </summary>
		/// <param name="msg">シェア文章</param>
		/// <param name="isImage">画像付与</param>
		/// <param name="cb">完了時コールバック</param>
		protected void Twitter(string msg, bool isImage = false, UnityAction cb = null)
		{
			_IsOpenShare = true;
			_CallbackShareComplete = cb;
			Plugins.ShareTwitter(msg, isImage ? _SharePath : null);
		}

		/// <summary>
		/// シェア完了時受信
		/// </summary>
		/// <param name="activityType">完了アクティビティ</param>
		private void OnCompleteShare(string activityType)
		{
			Debug.Log("OnCompleteShare " + activityType);

			_IsOpenShare = false;
			if (_CallbackShareComplete != null)
			{
				_CallbackShareComplete();
				_CallbackShareComplete = null;
			}
		}

		private void OnApplicationFocus(bool focus)
		{
			if (_IsOpenShare)
			{
				if (focus)
				{
					OnCompleteShare("");
				}
			}

			if (focus)
			{
				if (_IsOpenShare) _IsOpenShare = false;
			}
		}

		/// <summary>
		/// シェア画像作成
		/// </summary>
		/// <param name="sprite">画像</param>
		/// <param name="cb">完了後処理</param>
		protected void CreateShareImage(Sprite sprite, UnityAction cb)
		{
			StartCoroutine(CreateShareImageSub(sprite, cb));
		}
		private IEnumerator CreateShareImageSub(Sprite sprite, UnityAction cb)
		{
			GameObject go = Instantiate(_PrefabCanvasShareRender);

			RenderTexture renderTex = new RenderTexture(ShareImageW, ShareImageH, 24);
			Camera cam = go.transform.Find("Camera").GetComponent<Camera>();
			cam.targetTexture = renderTex;

			go.transform.Find("Item").GetComponent<Image>().sprite = sprite;

			cam.Render();

			yield return new WaitForEndOfFrame();

			RenderTexture.active = renderTex;
			Texture2D tex = new Texture2D(ShareImageW, ShareImageH, TextureFormat.ARGB32, false, false);
			tex.ReadPixels(new Rect(0, 0, ShareImageW, ShareImageH), 0, 0);
			tex.Apply();
			RenderTexture.active = null;
			cam.targetTexture = null;

			Destroy(go);
			Destroy(renderTex);

			var ba = tex.EncodeToPNG();
			Destroy(tex);

			File.WriteAllBytes(_SharePath, ba);

			if (cb != null) cb();
		}


		/// <summary>
		/// スクリーンショットを取る
		/// </summary>
		/// <param name="cb"></param>
		protected void CreateScreenShot(UnityAction<Sprite> cb)
		{
			StartCoroutine(CreateScreenShotSub(cb));
		}
		private IEnumerator CreateScreenShotSub(UnityAction<Sprite> cb)
		{
			yield return new WaitForEndOfFrame();

			var headerH = ScreenUtility.ScalingHeight(InfoBarHeight);
			var footerH = Screen.height - headerH;

			var tex = new Texture2D(Screen.width, footerH, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, Screen.width, footerH), 0, 0);
			tex.Apply();


            var data = tex.EncodeToPNG();

			File.WriteAllBytes(_SharePath, data);

			if (cb != null)
			{
				var sprite = Sprite.Create(tex, new Rect(0, 0, Screen.width, footerH), new Vector2(0.5f, 0.5f));
				cb(sprite);
			}
		}


		/// <summary>
		/// スクリーンに保存
		/// </summary>
		/// <param name="cb"></param>
		protected void SavePicture(UnityAction cb)
		{
			StartCoroutine(SavePictureSub(cb));
		}
		private IEnumerator SavePictureSub(UnityAction cb)
		{
			var path = Utility.Utility.GetPath("save.png");
			File.Copy(_SharePath, path, true);

			yield return new WaitForEndOfFrame();

			Plugins.SaveImage(path);

			if(cb != null)cb();
        }
	}
}
