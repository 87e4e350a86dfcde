// Host side of the engine stand-in (not engine API): what the engine's player loop and the phone
// would do, for the example and the tests: reset, step frames, scene builders for LoadLevel,
// Resources entries, screen size, network reachability, input state and the PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		static string prefsPath;

		// Destroys every object (kept ones too) at once and puts the engine back to its start.
		public static void Reset()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.transform.parent == null) Engine.DestroyNow(go);
			foreach (Object obj in Engine.resources.Values)
				Engine.DestroyNow(obj);
			Engine.objects.Clear();
			Engine.destroyQueue.Clear();
			Engine.routines.Clear();
			Engine.invokes.Clear();
			Engine.invokeTimes.Clear();
			Engine.scenes.Clear();
			Engine.resources.Clear();
			Engine.loads.Clear();
			Engine.pendingLevel = null;
			Engine.fixedAccum = 0f;
			Physics.Reset();
			PlayerPrefs.values.Clear();
			PrefsPath = null;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.frameCount = 0;
			Application.loadedLevelName = "";
			Input.held.Clear();
			Input.EndFrame();
			Input.mousePosition = Vector3.zero;
			SetScreen(960, 640);
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Random.rng = new System.Random(1);
			GameCenterMultiplayerBinding.resetHost();
			GameCenterMultiplayerManager.resetHost();
		}

		// Runs whole frames of `frame` seconds until `seconds` have passed.
		public static void Step(float seconds, float frame = 1f / 30f)
		{
			int frames = (int)Math.Ceiling(seconds / frame - 1e-4);
			for (int i = 0; i < frames; i++)
				Engine.Frame(frame);
		}

		// `pattern` is a regex matched against the whole scene name; `build` gets the name.
		public static void RegisterScene(string pattern, Action<string> build)
		{
			Engine.scenes.Add(new KeyValuePair<string, Action<string>>(pattern, build));
		}

		// What Resources.Load(path) returns. A GameObject (with its children) leaves the scene
		// and becomes an asset, as a prefab: no messages, not found, not destroyed by loads.
		public static void RegisterResource(string path, Object obj)
		{
			Engine.resources[path] = obj;
			GameObject go = obj as GameObject;
			if ((object)go != null) Unscene(go);
		}

		static void Unscene(GameObject go)
		{
			go.inScene = false;
			Engine.objects.Remove(go);
			foreach (Component c in go.components)
				if (c is Behaviour) Engine.Refresh((Behaviour)c);
			foreach (Transform child in go.transform.children)
				Unscene(child.gameObject);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void SetMouse(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
		}

		// The app goes to the background (true) or comes back (false): OnApplicationPause to the
		// scripts of every active object, as the engine sends it.
		public static void ApplicationPause(bool paused)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeFlag && go.inScene) Engine.Send(go, "OnApplicationPause", paused);
		}

		// The left button.
		public static void SetMouseButton(bool down)
		{
			Input.Set(Input.Mouse, down);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			Input.Set(key, down);
		}

		// Input.GetButton, e.g. "Jump".
		public static void SetButton(string name, bool down)
		{
			Input.Set("button " + name, down);
		}

		// The file PlayerPrefs load from and Save() writes; null = memory only.
		public static string PrefsPath
		{
			get { return prefsPath; }
			set
			{
				prefsPath = value;
				PlayerPrefs.loaded = false;
			}
		}
	}
}
