/*
 * Tracks registered scene names in order and drives scene loading, hiding and unloading through
 * two event streams. Change loads an unregistered scene asynchronously, publishing PreLoad then
 * Loaded, or publishes Hide for a registered one; both carry a CallbackAnim that the subscriber
 * calls when its transition ends, which publishes Showed or Hidden and unloads scenes.
 * OnChangeScene sees only those final events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LansaNo.Core;
using Scene = UnityEngine.SceneManagement.Scene;

namespace LansaNo.App.Manager
{
    /// <summary>
    /// Payload for every scene event; Priority is the registered-scene count when sent, and Param
    /// carries caller data.
    /// </summary>
    public class SceneParam
    {
        public SceneEvent Event { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public UnityEngine.Events.UnityAction CallbackAnim { get; set; }
        public object Param { get; set; }
    }

    public class SceneManager : Singleton<SceneManager>
    {
        private Subject<SceneParam> _StreamScene;
        private Subject<SceneParam> _StreamChangeScene;
        
        /// <summary>
        /// Registration order; the last entry acts as the top, which Back and the hide path rely
        /// on.
        /// </summary>
        private List<string> _SceneList = new List<string>();

        private string _ActiveName;


        void Awake()
        {
	        if( Singleton<SceneManager>.Instance != this )
	        {
		        Destroy( gameObject );
		        return;
	        }
        }

        /// <summary>
        /// A scene registers itself here; the first name added becomes active. Events published
        /// before the stream exists are lost.
        /// </summary>
        public IObservable<SceneParam> Add( string name )
        {
	        _SceneList.Add( name );

	        if(string.IsNullOrEmpty( _ActiveName ))
	        {
		        _ActiveName = name;
	        }

	        return _StreamScene ?? (_StreamScene = new Subject<SceneParam>());
        }

        public void Remove( string name )
        {
	        _SceneList.Remove( name );
        }

        public bool IsExist( string name )
        {
	        return _SceneList.Any( x => x.Equals( name ) );
        }
        
        public void Change( string name, bool isSingle, object param = null )
        {
	        _ActiveName = name;

	        // An unregistered name is loaded; a registered one is already open, so scenes above it
	        // are hidden.
	        if( !_SceneList.Any( x => x.Equals( name ) ) )
	        {
		        _StreamScene?.OnNext( new SceneParam
		        {
			        Event = SceneEvent.PreLoad,
			        Name = name
		        } );

		        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( name, isSingle ? LoadSceneMode.Single : LoadSceneMode.Additive )
		                    .AsObservable()
		                    .Subscribe( _ => 
		                    {
			                    _StreamScene?.OnNext( new SceneParam
			                    {
				                    Event = SceneEvent.Loaded,
				                    Name = name,
				                    Priority = _SceneList.Count,
				                    Param = param,
				                    CallbackAnim = () => 
				                    {
					                    var showedParam = new SceneParam
					                    {
						                    Event = SceneEvent.Showed,
						                    Name = name,
					                    };

					                    _StreamScene?.OnNext( showedParam );
					                    _StreamChangeScene?.OnNext( showedParam );

					                    if(isSingle)
					                    {
						                    // Unloads the scenes named by the first sceneCount
						                    // minus one registered entries, except the new one.
						                    Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount - 1)
						                              .Select(x => UnityEngine.SceneManagement.SceneManager.GetSceneByName(_SceneList[x]))
						                              .Where(x => !x.name.Equals(name))
						                              .ToList()
						                              .ForEach(x => 
						                              {
							                              UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(x.name);
						                              });
					                    }
				                    }
			                    } );
		                    } );
	        }
	        else
	        {
		        _StreamScene?.OnNext( new SceneParam
		        {
			        Event = SceneEvent.Hide,
			        Name = name,
			        Priority = _SceneList.Count,
			        Param = param,
			        CallbackAnim = () => 
			        {
				        // Example: list A, B, C and Change to A gives index 0, so entries 1 and 2,
				        // B and C, are unloaded; the list itself is not changed here.
				        var index = _SceneList.IndexOf( name );

				        Enumerable.Range( index + 1, _SceneList.Count - ( index + 1 ) )
				                  .Select( x => _SceneList[ x ] )
				                  .ToList()
				                  .ForEach( x => 
				                  {
					                  UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync( x ); 
				                  } );

				        var hiddenParam = new SceneParam
				        {
					        Event = SceneEvent.Hidden,
					        Name = name
				        };
				        
				        _StreamScene?.OnNext( hiddenParam );
				        _StreamChangeScene?.OnNext( hiddenParam );
			        }
		        } );
	        }
        }

        // 再読み込み
        public void Reload()
        {
	        // Reloads the active scene in Single mode, then publishes Showed on both streams with
	        // no Loaded or animation step.
	        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( _ActiveName, LoadSceneMode.Single ).AsObservable().Subscribe( _ => 
	        {
		        var param = new SceneParam
		        {
			        Event = SceneEvent.Showed,
			        Name = _ActiveName,
		        };
		        
		        _StreamScene?.OnNext( param );
		        _StreamChangeScene?.OnNext( param );
	        } );
        }

        // 戻る
        public void Back()
        {
	        // With fewer than two entries nothing happens; otherwise the entry below the top is
	        // registered, so Change takes the hide path.
	        if( _SceneList.Count > 1 )
	        {
		        Change( _SceneList[ _SceneList.Count - 2 ], false );
	        }
        }
        
        public string ActiveName => _ActiveName;

        public IObservable<SceneParam> OnChangeScene()
        {
	        return _StreamChangeScene ?? (_StreamChangeScene = new Subject<SceneParam>());
        }
    }
}
