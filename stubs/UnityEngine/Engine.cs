// Stand-in for Unity's engine services (UnityEngine): Time, Screen, Application, Input, Resources, PlayerPrefs,
// the coroutine yield instructions and the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		private static float scale = 1;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		internal static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = value; } }

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			deltaTime = seconds * scale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			scale = 1;
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
			frameCount = 0;
		}
	}

	public sealed class Screen
	{
		/// <summary>
		/// Always 2048 by 1052 in this stub, unlike Unity, which reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 2048; } }
		public static int height { get { return 1052; } }
	}

	public class Application
	{
		public static int targetFrameRate { get; set; } = -1;
	}

	/// <summary>
	/// Only two of Unity's key codes exist here, and Escape keeps Unity's value of 27.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		internal Touch(TouchPhase phase, Vector2 position) { this.phase = phase; this.position = position; }

		public TouchPhase phase { get; }
		public Vector2 position { get; }
	}

	public class Input
	{
		private static readonly List<Touch> nextTouches = new List<Touch>();
		private static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		private static Touch[] frameTouches = new Touch[0];
		private static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }

		internal static void Feed(Touch touch) { nextTouches.Add(touch); }
		internal static void Feed(KeyCode key) { nextKeys.Add(key); }

		internal static void NextFrame()
		{
			frameTouches = nextTouches.ToArray();
			frameKeys = new HashSet<KeyCode>(nextKeys);
			nextTouches.Clear();
			nextKeys.Clear();
		}

		internal static void Clear()
		{
			frameTouches = new Touch[0];
			frameKeys = new HashSet<KeyCode>();
		}
	}

	public sealed class Resources
	{
		/// <summary>A registered prefab, or else a blank AudioClip named by its path.</summary>
		public static Object Load(string path)
		{
			// A path with nothing registered makes and stores a one-second AudioClip here, unlike
			// Unity, which returns null for a missing asset.
			if (!Runtime.resources.TryGetValue(path, out Object found))
				Runtime.resources[path] = found = new AudioClip(path, 1f);
			return found;
		}

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(AudioClip)) return (T)Load(path);
			return Runtime.resources.TryGetValue(path, out Object found) ? found as T : null;
		}

		/// <summary>
		/// Does nothing here, while Unity's version frees unreferenced assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Kept in the file Host.PlayerPrefsPath, written by Save.</summary>
	public class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(Host.PlayerPrefsPath))
						foreach (string line in File.ReadAllLines(Host.PlayerPrefsPath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		/// <summary>
		/// Only this call writes the file here, while Unity also saves PlayerPrefs when the
		/// application quits normally.
		/// </summary>
		public static void Save()
		{
			var lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(Host.PlayerPrefsPath, lines);
		}

		internal static void Forget() { values = null; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame() { }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>Waits in unscaled time, counted from the first check (the yield).</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float seconds;
		private float until = -1;

		public WaitForSecondsRealtime(float time) { seconds = time; }

		public override bool keepWaiting
		{
			get
			{
				if (until < 0) until = Time.unscaledTime + seconds;
				return Time.unscaledTime < until;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type requiredComponent;

		public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
	}
}
