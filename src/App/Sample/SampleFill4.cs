using UniRx;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core.UI;
using LansaNo.Ext;

namespace LansaNo.App.Sample
{
	public class SampleFill4 : UIBase
	{
		[SerializeField]
		private GameObject _AndroidRoot;
		[SerializeField]
		private GameObject _iOSRoot;

		[SerializeField]
		private InputField _AndroidMilliseconds;
		[SerializeField]
		private InputField _AndroidAmplitude;
		[SerializeField]
		private InputField _iOSSystemId;

		private int _Millisecond = 100;
		private int _Amplitude = 255;

		public override bool IsEnableBg
		{
			get { return false; }
		}
		protected override float AnimSec
		{
			get { return 0.2f; }
		}

		//================================================== 関数(protected/private)

		//--------------------------------------------- UIBase

		void Start()
		{
#if UNITY_ANDROID
			_AndroidRoot.SetActive(true);
			_iOSRoot.SetActive(false);
#elif UNITY_IOS
			_AndroidRoot.SetActive(false);
			_iOSRoot.SetActive(true);
#else
			_AndroidRoot.SetActive(true);
			_iOSRoot.SetActive(false);
#endif

			_AndroidMilliseconds.text = string.Format("{0}", _Millisecond);
			_AndroidMilliseconds.OnEndEditAsObservable().Subscribe(x =>
			{
				int value;
				if (int.TryParse(x, out value)) _Millisecond = value;
			});
			_AndroidAmplitude.text = string.Format("{0}", _Amplitude);
			_AndroidAmplitude.OnEndEditAsObservable().Subscribe(x =>
			{
				int value;
				if (int.TryParse(x, out value)) _Amplitude = Mathf.Clamp(value, 1, 255);
			});
		}



		protected override void OpenAnim(UnityEngine.Events.UnityAction cb)
		{
			var rt = _UI.GetRectTransform();
			rt.SetAnchoredPositionY(_CanvasSize.y);
			LeanTween.moveY(rt, 0, AnimSec).setOnComplete(()=>cb());
		}
		protected override void CloseAnim(UnityEngine.Events.UnityAction cb)
		{
			LeanTween.moveY(_UI.GetRectTransform(), _CanvasSize.y, AnimSec).setOnComplete(()=>cb());
		}

		//================================================== 関数(public)

		//----------------------------------------- Button

		public void OnButtonAndroid()
		{
			Plugins.Taptic(_Amplitude, _Millisecond);
		}
		public void OnButtoniOS(int id)
		{
			Plugins.Taptic(id);
		}
		public void OnButtoniOS2()
		{
			int value;
			if (int.TryParse(_iOSSystemId.text, out value)) Plugins.Taptic(value);
		}
	}
}
