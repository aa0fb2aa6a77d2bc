/*
 * Plays a one-shot enter and exit animation on this object and mirrors it to the parent's side of
 * the screen. Start merges four exit sources: a click, a timeout counted from game start, a long
 * press and the parent Provider reporting Fine. The first of these that arrives while the game is
 * playable fires the "IsExit" trigger, and leaving the "Exit" state deactivates the object. When
 * the game status reaches Play, the timeout clock starts and "IsStart" fires.
 */
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.App.Manager;
using LansaNo.Core;
using LansaNo.Ext;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using Animator = UnityEngine.Animator;

namespace LansaNo.App.Presenter
{
	public class Helpme : MonoBehaviour
	{
		[SerializeField]
		private float _TimeoutSec = 2.0f;

		// Use this for initialization
		void Start()
		{
			var anim = GetComponent<Animator>();
			var isExit = false;

			var game = Singleton<GameController>.Instance;

			// MaxValue keeps the timeout difference hugely negative until Play sets it; with 2 s
			// and Play at 10 s, the timeout fires on the first frame after 12 s.
			var time = float.MaxValue;
			// エサを与えたら
			var eat = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(0));
			var timeout = this.UpdateAsObservable().Where(_ => Time.time - time > _TimeoutSec);
			var pressTime = 0f;
			// Emits once the button has been held at least 0.25 s and completes on the first
			// release.
			var praise =  this.UpdateAsObservable().SkipUntil(this.UpdateAsObservable().Where(_ => Input.GetMouseButton(0)).Do(_ => pressTime = Time.time)).TakeUntil(this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0))).Where(_ => Time.time - pressTime >= 0.25f);
			var health = this.GetComponentInParent<Provider>().OnStatusObservable.Where(x =>x == Status.Fine).Select(_ => Unit.Default);
			eat.Merge(timeout, praise, health).Where(_ => game.IsPlayable).Take(1).Where(_ => !isExit).Subscribe(_ =>
			{
				isExit = true;
				anim.SetTrigger("IsExit");
			}).AddTo(this);
			// 退場アニメーション終了時に
			anim.GetBehaviour<ObservableStateMachineTrigger>().OnStateExitAsObservable().Where(x => x.StateInfo.IsName("Exit")).Take(1).Subscribe(_ =>
			{
				gameObject.SetActive(false);
			}).AddTo(this);

			// ゲームがスタート時に 
			game.OnStatusObservable().Where(x => x == GameStatus.Play).Take(1).Subscribe(_ =>
			{
				time = Time.time;
				anim.SetTrigger("IsStart");
			});

			// 親が回転しているのを逆回転して相殺させる
			transform.localRotation = Quaternion.Inverse(transform.parent.rotation);
			// 親のワールド座標が0より大きい場合
			if(transform.parent.position.x > 0.0f)
			{
				// 座標を-1倍で反転させる
				transform.SetLocalPositionX(-transform.localPosition.x);
				transform.SetScaleX(transform.localScale.x * -1.0f);
				// テキストは反転させない
				(GetComponentInChildren<Text>()).transform.SetScaleX(-1.0f);
			}
		}
	
	}
}
