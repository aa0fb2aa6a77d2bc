/*
 * Pins the object to its starting world position by restoring it in LateUpdate every frame, after
 * the frame's Update calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;

namespace LansaNo.App.Game
{
    public class PositionFixer : MonoBehaviour
    {
	    void Start()
	    {
		    var defaultPos = transform.position;
		    
		    this.LateUpdateAsObservable().Subscribe( _ => 
		    {
			    transform.position = defaultPos;
		    } );

	    }
    }
}
