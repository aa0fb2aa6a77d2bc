/*
 * Hides this object the first time the rope's ICut reports a cut. OnReset clears the first
 * TrailRenderer on this object or its children, inactive ones included.
 */
using UniRx;
using UnityEngine;
using LansaNo.App.Game.Rope;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：チュートリアル
	/// </summary>
	public class Tutorial : MonoBehaviour
	{
		/// <summary>
		/// ロープ
		/// </summary>
		[SerializeField]
		private GameObject _Rope = default;

		private void Start()
		{
			_Rope.GetComponent<ICut>().OnCutObservable()
				.Take(1)
				.Subscribe(_ =>
				{
					// 本来は時使用されるのはヒューマンにアタッチしたもの
					// なので gameObject で問題はない
					gameObject.SetActive(false);
				});
		}

		public void OnReset()
		{
			GetComponentInChildren<TrailRenderer>(true).Clear();
		}
	}
}
