using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;

namespace jalriNor.Unity.Scenes
{
	/// <summary>
	/// Scene bookkeeping: the current scene's name, one parameter per scene name (set before a load,
	/// read in the loaded scene, dropped when that scene is left for another), and loading a scene
	/// through a loading scene while reporting start, progress and finish to the registered listeners.
	/// </summary>
	public class SceneManager : Singleton<SceneManager>
	{
		private readonly Dictionary<string, object> sceneParams = new Dictionary<string, object>();

		private Action onLoadingStart;
		private Action<float> onProgress;
		private Action onLoadingFinish;

		public string GetCurrentSceneName()
		{
			return Application.loadedLevelName;
		}

		public object GetSceneParam(string sceneName)
		{
			object param;
			if (sceneParams.TryGetValue(sceneName, out param))
			{
				return param;
			}
			return null;
		}

		/// <summary>
		/// Keeps param for the scene until it is replaced; null clears it.
		/// </summary>
		public void SetSceneParam(string sceneName, object param)
		{
			if (param == null)
			{
				sceneParams.Remove(sceneName);
			}
			else
			{
				sceneParams[sceneName] = param;
			}
		}

		/// <summary>
		/// Adds listeners for every later load: onLoadingStart once the loading scene is open,
		/// onProgress with the target scene's load progress (0..1) each frame, onLoadingFinish once
		/// the target scene is open and its objects have started.
		/// </summary>
		public void Register(Action onLoadingStart, Action<float> onProgress, Action onLoadingFinish)
		{
			this.onLoadingStart += onLoadingStart;
			this.onProgress += onProgress;
			this.onLoadingFinish += onLoadingFinish;
		}

		/// <summary>
		/// Opens loadingSceneName, then loads sceneName in the background. A param,
		/// when given, becomes sceneName's parameter; null leaves the one already set. The scene
		/// left keeps its parameter only when it is loaded again (a restart).
		/// </summary>
		public void LoadSceneAsync(string sceneName, string loadingSceneName, object param = null)
		{
			if (sceneName != GetCurrentSceneName())
			{
				sceneParams.Remove(GetCurrentSceneName());
			}
			if (param != null)
			{
				SetSceneParam(sceneName, param);
			}
			// The Handler is kept across loads, so the loading coroutine survives both scene changes.
			SingletonScript<Handler>.Instance.StartCoroutine(load(sceneName, loadingSceneName));
		}

		private IEnumerator load(string sceneName, string loadingSceneName)
		{
			Application.LoadLevel(loadingSceneName);
			// A level load completes at the end of the frame; the loading scene's objects start
			// the frame after.
			while (Application.loadedLevelName != loadingSceneName)
			{
				yield return null;
			}
			yield return null;
			if (onLoadingStart != null)
			{
				onLoadingStart();
			}

			AsyncOperation operation = Application.LoadLevelAsync(sceneName);
			while (!operation.isDone)
			{
				if (onProgress != null)
				{
					onProgress(operation.progress);
				}
				yield return null;
			}
			while (Application.loadedLevelName != sceneName)
			{
				yield return null;
			}
			if (onProgress != null)
			{
				onProgress(1f);
			}
			// One frame so the new scene's objects have run Awake and Start.
			yield return null;
			if (onLoadingFinish != null)
			{
				onLoadingFinish();
			}
		}
	}
}
