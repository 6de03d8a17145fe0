using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part for the game's scripts. It loads scene 0 and then reads one
/// command a line until "quit" or the end of the input:
///   tap X Y                      touches the screen at that point for one frame
///   press NAME METHOD [NUMBER]   presses a button on the active object or component NAME
///   wait SECONDS                 runs frames for that long
///   show [NAME]                  prints the active texts, and where the tiles and the ball are
/// Saved progress goes to the folder given as the first argument, or in GAME_SAVES.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Application.persistentDataPath = args.Length > 0 ? args[0]
			: Environment.GetEnvironmentVariable("GAME_SAVES")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameSaves");
		Scenes.Start();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			Run(line);
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x, y, seconds;
		int number = 0;
		if (words.Length == 3 && words[0] == "tap" && TryFloat(words[1], out x) && TryFloat(words[2], out y))
		{
			Input.Touch(x, y);
			Engine.Frame();
		}
		else if ((words.Length == 3 || words.Length == 4 && int.TryParse(words[3], out number)) && words[0] == "press")
		{
			Press(words[1], words[2], words.Length == 4 ? new object[] { number } : new object[0]);
			Engine.Frame();
		}
		else if (words.Length == 2 && words[0] == "wait" && TryFloat(words[1], out seconds))
			Engine.Run(seconds);
		else if (words.Length <= 2 && words.Length > 0 && words[0] == "show")
			Show(words.Length == 2 ? words[1] : null);
		else if (words.Length > 0)
			Engine.Output("commands: tap X Y | press NAME METHOD [NUMBER] | wait SECONDS | show [NAME] | quit");
	}

	static bool TryFloat(string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>A hidden button can't be pressed: only active objects and enabled components are searched.</summary>
	static void Press(string name, string methodName, object[] args)
	{
		var targets = Object.FindObjectsOfType<Transform>().Where(t => t.name == name).SelectMany(t => t.gameObject.GetComponents<MonoBehaviour>())
			.Concat(Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name == name));
		foreach (var target in targets.Where(t => t.enabled))
		{
			var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a.GetType())));
			if (method == null)
				continue;
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Engine.Output("error: " + e.InnerException);
			}
			return;
		}
		Engine.Output("no active " + name + " to press " + methodName);
	}

	static void Show(string name)
	{
		foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => name == null ? t.parent == null : t.name == name))
			Show(t);
	}

	static void Show(Transform t)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		string text = t.GetComponent<TextMeshProUGUI>() != null ? t.GetComponent<TextMeshProUGUI>().text
			: t.GetComponent<Text>() != null ? t.GetComponent<Text>().text : null;
		if (!string.IsNullOrEmpty(text))
			Engine.Output(t.name + ": " + text.Replace("\n", " "));
		if (t.CompareTag(Constants.TAG_PLATFORM) || t.CompareTag(Constants.TAG_PLAYER))
			Engine.Output(t.name + " at " + t.position);
		for (int i = 0; i < t.childCount; i++)
			Show(t.GetChild(i));
	}
}
