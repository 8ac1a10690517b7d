// The engine's part for the game's scripts: loads the menu, then reads what a player does from standard
// input, one command a line, and prints what the player would see.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Each non-blank input line runs one Command. An exception from a command is printed as "? " plus
/// its message, and the loop goes on to the next line.
/// </summary>
public static class Program
{
	/// <summary>Argument: the save folder (default the current folder). RIVERRUSH_API: the web service's address.</summary>
	public static void Main(string[] args)
	{
		Application.persistentDataPath = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
		Scenes.Register(Environment.GetEnvironmentVariable("RIVERRUSH_API"));
		Host.LoadLevel(0);
		// One frame right after loading lets every behaviour's Start run before the first command
		// is read.
		Host.Frame();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			// The line splits into at most three parts, and the last keeps the rest of the line
			// whole, so "set emailTextField a b" gives "set", "emailTextField" and "a b".
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				Command(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
	}

	static void Command(string[] words)
	{
		switch (words[0])
		{
			// wait runs Math.Round(seconds / 0.02) frames and no extra one, so "wait 1" runs 50.
			case "wait":
				Host.Run(Number(words[1]));
				return;
			case "show":
				Console.WriteLine("[" + Application.loadedLevelName + "]");
				Show(GameObject.Find("UIRoot").transform, "");
				return;
			// show and set return before the closing Frame, so no behaviour sees a value typed by
			// set until a later command runs frames.
			case "set":
				Set(Named(words[1]), words.Length > 2 ? words[2] : "");
				return;
			case "tilt":
				Input.acceleration = new Vector3(Number(words[1]), 0, 0);
				break;
			case "key":
				Input.PressKey(Enum.Parse<KeyCode>(words[1]));
				break;
			case "*":
				Host.SendToAll(words[1], words.Length > 2 ? words[2] : null);
				break;
			// Any other first word names an active object, the second word names its method, and
			// the optional rest is the one argument, passed as a string for Host.Call to convert.
			default:
				Named(words[0]).SendMessage(words[1], words.Length > 2 ? words[2] : null);
				break;
		}
		// Frame clears pressed keys at its end, so a key counts as down for this one frame only.
		Host.Frame();
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static GameObject Named(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			throw new ArgumentException("no active object named " + name);
		return go;
	}

	/// <summary>Types into an input, moves a slider or picks a popup entry.</summary>
	static void Set(GameObject go, string value)
	{
		// An object with neither an input nor a slider is taken to hold a popup list.
		if (go.GetComponent<UIInput>() != null)
			go.GetComponent<UIInput>().text = value;
		else if (go.GetComponent<UISlider>() != null)
			go.GetComponent<UISlider>().sliderValue = Number(value);
		else
			go.GetComponent<UIPopupList>().selection = value;
	}

	static void Show(Transform parent, string indent)
	{
		// Inactive children are not printed, and neither is anything under them; each level
		// indents two more spaces.
		foreach (Transform child in parent)
			if (child.gameObject.activeSelf)
			{
				Console.WriteLine(indent + child.name + Value(child.gameObject));
				Show(child, indent + "  ");
			}
	}

	static string Value(GameObject go)
	{
		if (go.GetComponent<UILabel>() != null)
			return ": " + go.GetComponent<UILabel>().text;
		if (go.GetComponent<UIInput>() != null)
			return ": " + go.GetComponent<UIInput>().text + (go.GetComponent<UIInput>().selected ? " (marked)" : "");
		if (go.GetComponent<UISlider>() != null)
			return ": " + go.GetComponent<UISlider>().sliderValue.ToString("0.##", CultureInfo.InvariantCulture);
		// Scenes sets the popups' selections with leading spaces, so trimming prints them bare,
		// for example "Accelerometer".
		if (go.GetComponent<UIPopupList>() != null)
			return ": " + go.GetComponent<UIPopupList>().selection.Trim();
		return "";
	}
}
