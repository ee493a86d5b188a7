/*
 * Scene-change controller kept as one persistent instance. A change builds the configured cover,
 * reveal and wait objects from Resources under ImageRoot, covers the screen, optionally reveals a
 * wait screen that is fed loading progress, runs the callbacks around the scene load, optionally
 * waits for EndSceneLoading, covers again, then reveals the new scene. _isFading blocks
 * overlapping changes; IsUpdateProgress is set by UpdateProgress and cleared once a wait object's
 * bar catches up.
 */
using System.Collections;
using Assets.Revolve.Scripts.Utility.Transition.Transitions;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using System;

namespace Revolve.Utility
{
	public class FadeSceneTransition : UnityEngine.MonoBehaviour
	{
		private static FadeSceneTransition _instance;

		public static FadeSceneTransition Instance
		{
			// Lookup order: the cached instance, then any instance in the loaded scenes, then a
			// new one instantiated from the FadeSceneTransition prefab in Resources.
			get
			{
				if(_instance != null)
				{
					return _instance;
				}

				_instance = (FadeSceneTransition)FindObjectOfType(typeof(FadeSceneTransition));
				if(_instance == null)
				{
					// プレハブの取得
					var obj = Resources.Load("SceneTransition/FadeSceneTransition");
					// プレハブからインスタンスを生成
					var go = (GameObject) Instantiate(obj);
					// インスタンスにアタッチされているスクリプトへアクセス
					_instance = go.GetComponent<FadeSceneTransition>();
				}

				return _instance;
			}
		}

		private ReactiveProperty<bool> _isFading = new BoolReactiveProperty(false);
		private ReadOnlyReactiveProperty<bool> _isFadingReadOnly;
		/// <summary>
		/// One read-only wrapper, built at the first read and shared by every later read.
		/// </summary>
		public ReadOnlyReactiveProperty<bool> IsFading
		{
			get
			{
				return _isFadingReadOnly ?? (_isFadingReadOnly = _isFading.ToReadOnlyReactiveProperty());
			}
		}

		FloatReactiveProperty LoadingProgressReactiveProperty = new FloatReactiveProperty(0f);
		public float NowLoadingProgress 
		{
			get
			{
				return LoadingProgressReactiveProperty.Value;
			}
		}

		[SerializeField]
		GameObject ImageRoot;

		public bool IsUpdateProgress { get; private set; }

		bool EndSceneLoadingFlag;

		public enum MoveType
		{
			In,
			Out,
		}

		public void Awake()
		{
			// A second instance destroys itself, so only the one returned by Instance survives.
			if (this != Instance)
			{
				Destroy(gameObject);
				return;
			}

			if (ImageRoot == null)
			{
				DestroyImmediate(gameObject);
				// Unity treats the destroyed object as null, so this read finds another instance
				// or instantiates the prefab.
				_ = Instance;
				return;
			}

			// Survives scene loads, which the transition coroutine needs because it keeps running
			// across the load.
			DontDestroyOnLoad(gameObject);
		}

		public void ChangeScene(SceneTransitionConfig conf)
		{
			if (_isFading.Value) return;

			StartCoroutine(FadeChangeSceneAsCorutine(conf));
		}

		public void FadeChangeScene(SceneNameEnum sceneName, float interval = 0.5f)
		{
			FadeChangeScene(sceneName, null, interval);
		}

		public void FadeChangeScene(SceneNameEnum sceneName, Action func,  float interval = 0.5f)
		{
			// Shortcut for a plain black fade out and in, with no wait screen, synchronous loading
			// and no wait for EndSceneLoading.
			var sceneTransitionConfig = new SceneTransitionConfig
			{
				SceneName = sceneName.ToString(),
				inTransitionType = TransitionType.BlackFade,
				outTransitionType = TransitionType.BlackFade,
				waitTransitionType = TransitionWaitType.None,
				PreLoadSceneFunc = func,
				EndLoadSceneFunc = null,
				LoadingWait = false,
				Interval = interval,
				AsyncLoad = false,
			};
			ChangeScene(sceneTransitionConfig);
		}

		public T GetPrefab<T>(string name)
		{
			// name is an enum member's ToString, so each resource under SceneTransition must be
			// named exactly like its TransitionType or TransitionWaitType member.
			var obj = Resources.Load("SceneTransition/" + name);
			var go = (GameObject)Instantiate(obj);
			go.transform.SetParent(ImageRoot.transform, false);
			go.transform.position = this.transform.position;
			go.transform.localScale = Vector3.one;
			return go.GetComponent<T>();
		}
		
		private IEnumerator FadeChangeSceneAsCorutine(SceneTransitionConfig sceneTransitionConfig)
		{
			IsUpdateProgress = false;
			_isFading.Value = true;

			SceneTransitionBase outObj = null;
			SceneTransitionBase inObj = null;
			SceneTransitionWaitInterface waitObj = null;
			IDisposable outLoadingProgressUpdateDisposable = null;

			if (sceneTransitionConfig.waitTransitionType != TransitionWaitType.None)
			{
				waitObj = GetPrefab<SceneTransitionWaitInterface>(sceneTransitionConfig.waitTransitionType.ToString());
				outLoadingProgressUpdateDisposable = LoadingProgressReactiveProperty.DistinctUntilChanged().
				Subscribe(x => waitObj.UpdateProgress(x));
            }

			if (sceneTransitionConfig.outTransitionType != TransitionType.None)
			{
				outObj = GetPrefab<SceneTransitionBase>(sceneTransitionConfig.outTransitionType.ToString());
				outObj.Reset(MoveType.Out);
			}

			if(sceneTransitionConfig.inTransitionType != TransitionType.None)
			{
				inObj = GetPrefab<SceneTransitionBase>(sceneTransitionConfig.inTransitionType.ToString());
				inObj.Reset(MoveType.In);
				inObj.gameObject.SetActive(false);
			}

			UpdateProgress(0);

			// Cleared so that only an EndSceneLoading call from this point on ends the LoadingWait
			// loop.
			EndSceneLoadingFlag = false;
			float time = 0f;
			float interval = sceneTransitionConfig.Interval;

			if(outObj != null)
			{
				// Runs while time <= interval, and Lerp clamps, so the last step sends 1. An
				// interval of 0.5 at 60 fps gives about 31 steps; an interval of 0 gives a single
				// step at 1.
				while (time <= interval)
				{
					time += Time.deltaTime;
					yield return StartCoroutine(outObj.AnimationAsEnumerable(Mathf.Lerp(0f, 1f, time / interval)));
				}
				outObj.AnimationEnd(1f);
			}

			// With a wait screen, the in animation uncovers it before the scene loads, and the out
			// object is hidden so it no longer covers the screen.
			if (sceneTransitionConfig.waitTransitionType != TransitionWaitType.None)
			{
				waitObj.WaitStart();
				if (inObj != null) inObj.Reset(MoveType.In);
				if (inObj != null) inObj.gameObject.SetActive(true);
				if (outObj != null) outObj.gameObject.SetActive(false);

				time = 0f;
				if (inObj != null)
				{
					while (time <= interval)
					{
						time += Time.deltaTime;
						yield return StartCoroutine(inObj.AnimationAsEnumerable(Mathf.Lerp(1f, 0f, time / interval)));
					}
					inObj.AnimationEnd(0f);
				}
			}

			if (sceneTransitionConfig.PreLoadSceneFunc != null)
			{
				sceneTransitionConfig.PreLoadSceneFunc();
			}

			if (sceneTransitionConfig.AsyncLoad)
			{
				// Async loading waits here until the load finishes; the synchronous path continues
				// in the same frame.
				yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneTransitionConfig.SceneName);
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneTransitionConfig.SceneName);
			}

			if (sceneTransitionConfig.EndLoadSceneFunc != null)
			{
				sceneTransitionConfig.EndLoadSceneFunc();
			}

			// With LoadingWait, the transition holds, checking once per frame, until something
			// calls EndSceneLoading.
			if (sceneTransitionConfig.LoadingWait)
			{
				while (!EndSceneLoadingFlag) yield return 0;
			}

			// Covers the screen again, then destroys the wait screen behind it, so the final in
			// animation reveals the new scene.
			if (sceneTransitionConfig.waitTransitionType != TransitionWaitType.None)
			{
				if (outObj != null) outObj.Reset(MoveType.Out);
				if (inObj != null) inObj.Reset(MoveType.In);
				if (inObj != null) inObj.gameObject.SetActive(false);
				if (outObj != null) outObj.gameObject.SetActive(true);
				time = 0f;
				if (outObj != null)
				{
					while (time <= interval)
					{
						time += Time.deltaTime;
						yield return StartCoroutine(outObj.AnimationAsEnumerable(Mathf.Lerp(0f, 1f, time / interval)));
					}
					outObj.AnimationEnd(1f);
				}

				if (waitObj != null) waitObj.WaitEnd();
			}

			if(outLoadingProgressUpdateDisposable != null)
			{
				outLoadingProgressUpdateDisposable.Dispose();
				outLoadingProgressUpdateDisposable = null;
			}

			time = 0f;
			if (inObj != null) inObj.gameObject.SetActive(true);
			if (outObj != null) outObj.gameObject.SetActive(false);
			if (inObj != null)
			{
				while (time <= interval)
				{
					time += Time.deltaTime;
					yield return StartCoroutine(inObj.AnimationAsEnumerable(Mathf.Lerp(1f, 0f, time / interval)));
				}
				inObj.AnimationEnd(0f);
			}

			// Cleared before the transition objects are destroyed; from here on, UpdateProgress
			// only clears IsUpdateProgress.
			_isFading.Value = false;

			if(inObj != null)
			{
				Destroy(inObj.gameObject);
			}

			if (outObj != null)
			{
				Destroy(outObj.gameObject);
			}
			
		}

		public void EndSceneLoading()
		{
			// UpdateProgress(1) stores 1 only while fading; IsUpdateProgress is cleared afterwards
			// because UpdateProgress has just set it.
			EndSceneLoadingFlag = true;
			UpdateProgress(1f);

			IsUpdateProgress = false;
		}

		public void UpdateProgress(float progress)
		{
			if (IsFading.Value)
			{
				IsUpdateProgress = true;
				// Clamped to 0–1, so 1.3 is stored as 1 and -0.2 as 0; the DistinctUntilChanged
				// subscription then forwards it to any wait object.
				LoadingProgressReactiveProperty.Value = Mathf.Clamp01(progress);
			}
			else
			{
				// Outside a transition, progress reports are dropped and only the flag is cleared.
				UpdateProgressEnd();
			}
			
		}

		public void UpdateProgressEnd()
		{
			IsUpdateProgress = false;
		}
	}
}
