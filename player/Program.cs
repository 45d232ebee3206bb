// The start: plays the Unity engine's part for the game's scripts. It seeds Random with its one argument if given,
// builds the scenes and prefabs (Scenes.cs), loads "Gameplay", runs frames at 60 per second and reads typed commands
// from standard input, one a line, until `quit` or the end of input, printing a short line of what each did. Commands
// runs the same commands for the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] _args)
	{
		if (_args.Length > 0)
		{
			UnityEngine.Random.InitState(int.Parse(_args[0], CultureInfo.InvariantCulture));
		}
		Console.WriteLine(Commands.Start());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Commands.Run(line);
			if (output.Length > 0)
			{
				Console.WriteLine(output);
			}
			if (line.Trim() == "quit")
			{
				break;
			}
		}
	}
}

/// <summary>
/// The typed commands: click NAME, tap TARGET, drag TARGET TARGET, hold TARGET SECONDS, wait SECONDS, key escape,
/// background, foreground, look, quit. A TARGET is an object's NAME, PARENT/NAME (PARENT any ancestor) or X,Y in
/// world units; a name stands for the first active object of that name, at its collider's centre if it has one.
/// </summary>
public static class Commands
{
	/// <summary>The frames of Moved touches a drag takes from its first target to its second.</summary>
	public const int DragFrames = 40;

	private const string usage = "commands: click NAME, tap TARGET, drag TARGET TARGET, hold TARGET SECONDS, wait SECONDS, key escape, background, foreground, look, quit";

	private static readonly List<string> lines = new List<string>();
	private static int errorsShown;

	/// <summary>
	/// Registers the scenes and loads "Gameplay", as the program does first (in a test, after Host.Reset).
	/// </summary>
	public static string Start()
	{
		lines.Clear();
		errorsShown = Host.Errors.Count;
		Scenes.Register();
		Host.LoadScene("Gameplay");
		showErrors();
		lines.Add(stamp("loaded Gameplay"));
		return string.Join("\n", lines);
	}

	/// <summary>
	/// Runs one command line and returns what the program prints for it: the errors the engine caught while its
	/// frames ran, then a line of what it did. A blank line or one starting with # does nothing.
	/// </summary>
	public static string Run(string line)
	{
		lines.Clear();
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return "";
		}
		string said;
		try
		{
			said = run(words);
		}
		catch (FormatException e)
		{
			said = e.Message;
		}
		showErrors();
		lines.Add(said);
		return string.Join("\n", lines);
	}

	/// <summary>
	/// The active scene's name, then a line for every active object that shows something: its name (PARENT/NAME
	/// where names repeat), world position and its text, sprite, animation or fill.
	/// </summary>
	public static string Look()
	{
		StringBuilder text = new StringBuilder(stamp("scene " + SceneManager.GetActiveScene().name));
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			string shows = shown(t.gameObject);
			if (shows != null)
			{
				text.Append("\n  " + targetName(t) + " " + format(t.position) + " " + shows);
			}
		}
		return text.ToString();
	}

	/// <summary>
	/// The first active object a NAME or PARENT/NAME stands for, or null.
	/// </summary>
	public static GameObject Find(string name)
	{
		List<GameObject> found = findAll(name);
		return found.Count > 0 ? found[0] : null;
	}

	private static string run(string[] words)
	{
		switch (words[0])
		{
			case "click":
				need(words, 2, "click NAME");
				return click(words[1]);
			case "tap":
				need(words, 2, "tap TARGET");
				return tap(words[1]);
			case "drag":
				need(words, 3, "drag TARGET TARGET");
				return drag(words[1], words[2]);
			case "hold":
				need(words, 3, "hold TARGET SECONDS");
				return hold(words[1], seconds(words[2]));
			case "wait":
				need(words, 2, "wait SECONDS");
				float wait = seconds(words[1]);
				frames(wait);
				return stamp("waited " + number(wait) + "s");
			case "key":
				need(words, 2, "key escape");
				if (words[1] != "escape")
				{
					return "unknown key " + words[1] + " (only escape)";
				}
				Host.Key(KeyCode.Escape);
				frame();
				return stamp("pressed escape");
			case "background":
			case "foreground":
				need(words, 1, words[0]);
				Host.ApplicationPause(words[0] == "background");
				frame();
				return stamp("sent to the " + words[0]);
			case "look":
				need(words, 1, "look");
				return Look();
			case "quit":
				return stamp("quit");
			default:
				return "unknown command " + words[0] + "; " + usage;
		}
	}

	private static string click(string name)
	{
		foreach (GameObject go in findAll(name))
		{
			Button button = go.GetComponent<Button>();
			if (button != null && button.enabled)
			{
				try
				{
					button.onClick.Invoke();
				}
				catch (Exception e)
				{
					Host.Errors.Add(e);
				}
				frame();
				return stamp("clicked " + name);
			}
		}
		return stamp("no enabled button on an active object named " + name);
	}

	private static string tap(string target)
	{
		if (!resolve(target, out Vector2 world))
		{
			return stamp("no active object named " + target);
		}
		Vector2 screen = toScreen(world);
		touch(TouchPhase.Began, screen);
		touch(TouchPhase.Ended, screen);
		return stamp("tapped " + target + " at " + format(world));
	}

	private static string drag(string from, string to)
	{
		if (!resolve(from, out Vector2 a))
		{
			return stamp("no active object named " + from);
		}
		if (!resolve(to, out Vector2 b))
		{
			return stamp("no active object named " + to);
		}
		Vector2 start = toScreen(a);
		Vector2 end = toScreen(b);
		touch(TouchPhase.Began, start);
		for (int i = 1; i <= DragFrames; ++i)
		{
			touch(TouchPhase.Moved, start + (end - start) * ((float)i / DragFrames));
		}
		touch(TouchPhase.Ended, end);
		return stamp("dragged " + from + " " + format(a) + " to " + to + " " + format(b));
	}

	private static string hold(string target, float time)
	{
		if (!resolve(target, out Vector2 world))
		{
			return stamp("no active object named " + target);
		}
		Vector2 screen = toScreen(world);
		touch(TouchPhase.Began, screen);
		for (int i = frameCount(time); i > 0; --i)
		{
			touch(TouchPhase.Stationary, screen);
		}
		touch(TouchPhase.Ended, screen);
		return stamp("held " + target + " at " + format(world) + " for " + number(time) + "s");
	}

	/// <summary>
	/// X,Y in world units, or the centre of the named object's collider, or else its position.
	/// </summary>
	private static bool resolve(string target, out Vector2 world)
	{
		string[] xy = target.Split(',');
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
			&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
		{
			world = new Vector2(x, y);
			return true;
		}

		GameObject go = Find(target);
		if (go == null)
		{
			world = Vector2.zero;
			return false;
		}
		Vector3 position = go.transform.position;
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (box != null)
		{
			position += Vector3.Scale(box.offset, go.transform.lossyScale);
		}
		world = position;
		return true;
	}

	/// <summary>
	/// World to screen through the camera the TouchInputManager uses: screen = world - camera + screen centre.
	/// </summary>
	private static Vector2 toScreen(Vector2 world)
	{
		Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>();
		Vector3 camera = cameras.Length > 0 ? cameras[0].transform.position : Vector3.zero;
		return new Vector2(world.x - camera.x + Screen.width / 2f, world.y - camera.y + Screen.height / 2f);
	}

	/// <summary>
	/// Active objects named by the last part of the path, under ancestors named by the parts before it.
	/// </summary>
	private static List<GameObject> findAll(string path)
	{
		string[] names = path.Split('/');
		List<GameObject> found = new List<GameObject>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.name != names[names.Length - 1])
			{
				continue;
			}
			Transform ancestor = t.parent;
			int i = names.Length - 2;
			for (; i >= 0 && ancestor != null; ancestor = ancestor.parent)
			{
				if (ancestor.name == names[i])
				{
					--i;
				}
			}
			if (i < 0)
			{
				found.Add(t.gameObject);
			}
		}
		return found;
	}

	/// <summary>
	/// The name, or where the name repeats ANCESTOR/NAME with the nearest ancestor that makes it the only one.
	/// </summary>
	private static string targetName(Transform t)
	{
		if (findAll(t.name).Count < 2)
		{
			return t.name;
		}
		for (Transform ancestor = t.parent; ancestor != null; ancestor = ancestor.parent)
		{
			List<GameObject> found = findAll(ancestor.name + "/" + t.name);
			if (found.Count == 1 && found[0] == t.gameObject)
			{
				return ancestor.name + "/" + t.name;
			}
		}
		return t.parent != null ? t.parent.name + "/" + t.name : t.name;
	}

	/// <summary>
	/// What an object shows, or null: text, Image fill, tk2d sprite or Spine animation (a disabled MeshRenderer
	/// hides the last two), with the alpha when it is below 1.
	/// </summary>
	private static string shown(GameObject go)
	{
		List<string> parts = new List<string>();
		MeshRenderer renderer = go.GetComponent<MeshRenderer>();
		bool rendered = renderer == null || renderer.enabled;

		Graphic graphic = go.GetComponent<Graphic>();
		if (graphic != null && graphic.enabled)
		{
			string value = null;
			if (graphic is TMP_Text || graphic is Text)
			{
				string words = graphic is TMP_Text tmp ? tmp.text : ((Text)graphic).text;
				if (!string.IsNullOrEmpty(words))
				{
					value = "text \"" + words.Replace("\n", "\\n") + "\"";
				}
			}
			else if (graphic is Image image)
			{
				value = "fill " + number(image.fillAmount);
			}
			else
			{
				value = "graphic";
			}
			if (value != null)
			{
				parts.Add(value + alpha(graphic.color));
			}
		}

		tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
		if (sprite != null && sprite.enabled && rendered)
		{
			parts.Add("sprite " + (sprite.spriteName ?? sprite.spriteId.ToString()) + alpha(sprite.color));
		}

		SkeletonAnimation skeleton = go.GetComponent<SkeletonAnimation>();
		if (skeleton != null && skeleton.enabled && rendered && !string.IsNullOrEmpty(skeleton.AnimationName))
		{
			parts.Add("animation " + skeleton.AnimationName);
		}

		return parts.Count > 0 ? string.Join(", ", parts) : null;
	}

	private static void touch(TouchPhase phase, Vector2 screen)
	{
		Host.Touch(phase, screen);
		frame();
	}

	private static void frames(float time)
	{
		for (int i = frameCount(time); i > 0; --i)
		{
			frame();
		}
	}

	private static void frame()
	{
		Host.RunFrame();
		showErrors();
	}

	/// <summary>
	/// Adds a line for each error the engine caught since the last one shown.
	/// </summary>
	private static void showErrors()
	{
		List<Exception> errors = Host.Errors;
		if (errorsShown > errors.Count)
		{
			errorsShown = 0;
		}
		for (; errorsShown < errors.Count; ++errorsShown)
		{
			Exception e = errors[errorsShown];
			string where = e.TargetSite != null && e.TargetSite.DeclaringType != null ? " (in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + ")" : "";
			lines.Add(stamp("error: " + e.GetType().Name + ": " + e.Message + where));
		}
	}

	private static int frameCount(float time)
	{
		return Mathf.RoundToInt(time / Host.FrameTime);
	}

	private static float seconds(string word)
	{
		if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) || value < 0)
		{
			throw new FormatException("not a number of seconds: " + word);
		}
		return value;
	}

	private static void need(string[] words, int count, string form)
	{
		if (words.Length != count)
		{
			throw new FormatException("usage: " + form);
		}
	}

	private static string alpha(Color color)
	{
		return color.a < 1 ? " alpha " + number(color.a) : "";
	}

	private static string format(Vector3 position)
	{
		return "(" + Mathf.RoundToInt(position.x) + ", " + Mathf.RoundToInt(position.y) + ")";
	}

	private static string number(float value)
	{
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	private static string stamp(string said)
	{
		return said + " [t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "]";
	}
}
