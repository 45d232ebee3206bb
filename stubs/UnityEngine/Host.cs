// Host calls: the part Unity's editor and player play, for the start (player/) and the tests only. They register
// scenes, prefabs and clips, run frames, feed touches and keys, and send OnApplicationPause. Not a Unity API.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Exceptions the engine caught from messages, coroutines and callbacks.</summary>
		public static List<Exception> Errors { get { return Runtime.errors; } }

		public static string PlayerPrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs");

		/// <summary>Destroys every object and forgets scenes, prefabs, clips and input; time starts again at 0.</summary>
		public static void Reset() { Runtime.Reset(); }

		/// <summary>Awake and OnEnable run once build has made the whole scene.</summary>
		public static void RegisterScene(string name, Action build) { Runtime.scenes[name] = build; }

		public static void RegisterPrefab(string path, GameObject prefab) { Runtime.resources[path] = prefab; }

		/// <summary>A GameObject outside any scene; a child parented under it before it gets components joins it.</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, false) { prefab = true }; }

		public static AudioClip NewClip(string name, float length = 1f) { return new AudioClip(name, length); }

		public static void LoadScene(string name) { Runtime.Load(name); }

		public static void RunFrame(float seconds = FrameTime) { Runtime.Frame(seconds); }

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Runtime.Frame(FrameTime);
		}

		public static void Touch(TouchPhase phase, Vector2 screenPosition) { Input.Feed(new Touch(phase, screenPosition)); }

		public static void Key(KeyCode key) { Input.Feed(key); }

		public static void ApplicationPause(bool paused) { Runtime.ApplicationPause(paused); }
	}
}
