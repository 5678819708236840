/*
 * Runs the game from a text script. Start resets the engine, registers the levels and loads level
 * 0. Play then reads one command per line: stepping frames, holding keys, setting a world mouse
 * point, clicking a GUI button by its text, or printing state. mouseWorld is kept between
 * commands, and Run turns it into a screen position before every frame, so the screen point
 * follows the camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Starts the game at level 0 and runs frames as the typed commands say (see README).</summary>
public static class Program
{
	/// <summary>
	/// Null leaves Engine.mouse wherever it was last set; "mouse" sets this value and a click
	/// clears it.
	/// </summary>
	static Vector3? mouseWorld;

	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "save");
		Play(Console.In, Console.Out);
		return 0;
	}

	/// <summary>Resets the engine, sets persistentDataPath, registers the levels and loads level 0.</summary>
	public static void Start(string dataPath)
	{
		Engine.Reset();
		Engine.dataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		mouseWorld = null;
		Levels.Register();
		Engine.LoadLevel(0);
	}

	/// <summary>Runs the commands until the input ends or the game quits, then saves PlayerPrefs.</summary>
	public static void Play(TextReader input, TextWriter output)
	{
		string line;
		// The quit check comes first, so no further line is read once the game has quit.
		while (!Engine.quit && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (word[0])
			{
				case "wait":
					Run(int.Parse(word[1]));
					break;
				case "press":
					Hold(1, word.Skip(1));
					break;
				case "hold":
					Hold(int.Parse(word[1]), word.Skip(2));
					break;
				case "mouse":
					mouseWorld = new Vector3(float.Parse(word[1], CultureInfo.InvariantCulture), 0, float.Parse(word[2], CultureInfo.InvariantCulture));
					break;
				case "click":
				case "rclick":
					// The button text is the rest of the line after the command and one space, so
					// text may contain spaces. "click" presses Mouse0 and "rclick" presses Mouse1.
					Click(line.Substring(word[0].Length + 1), word[0] == "click" ? "Mouse0" : "Mouse1", output);
					break;
				case "show":
					Show(output);
					break;
				default:
					Console.Error.WriteLine("unknown command: " + line);
					break;
			}
		}
		if (Engine.quit)
			output.WriteLine("quit");
		PlayerPrefs.Save();
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames && !Engine.quit; i++)
		{
			Camera camera = Camera.main;
			if (mouseWorld.HasValue && camera)
			{
				Vector3 c = camera.transform.position;
				// Screen point = world offset from the camera plus half the screen. For example,
				// "mouse 15 0" with the camera at x 8, z 0 gives (7 + width/2, height/2).
				Engine.mouse = new Vector3(mouseWorld.Value.x - c.x + Screen.width / 2f, mouseWorld.Value.z - c.z + Screen.height / 2f, 0);
			}
			Engine.Step();
		}
	}

	static void Hold(int frames, IEnumerable<string> keys)
	{
		// Key names must match KeyCode members exactly; otherwise Enum.Parse throws.
		Engine.Hold(keys.Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)));
		Run(frames);
		// Keys are released and one more frame runs, so scripts can see the release. A "hold 2"
		// therefore takes three frames.
		Engine.Hold(new KeyCode[0]);
		Run(1);
	}

	static void Click(string text, string button, TextWriter output)
	{
		// Looks only in the GUI calls recorded by the last frame, and uses the first matching
		// button.
		List<GuiCall> found = Engine.gui.Where(c => c.kind == "button" && c.text == text).ToList();
		if (found.Count == 0)
		{
			output.WriteLine("no button: " + text);
			return;
		}
		Rect r = found[0].rect;
		mouseWorld = null;
		// Clicks the centre of the button. GUI rects measure y from the top and the mouse measures
		// it from the bottom, hence the flip with Screen.height.
		Engine.mouse = new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0);
		Hold(1, new[] { button });
	}

	static string Number(float v)
	{
		double rounded = Math.Round(v, 1);
		// -0.0 equals 0, so it is replaced with 0 and small negatives never print as "-0.0".
		return (rounded == 0 ? 0 : rounded).ToString("0.0", CultureInfo.InvariantCulture);
	}

	static void Show(TextWriter output)
	{
		output.WriteLine("frame " + Engine.frame + " level " + Application.loadedLevelName);
		foreach (GuiCall c in Engine.gui)
			output.WriteLine(c.kind + " " + c.text);
		foreach (GameObject go in Engine.Roots())
		{
			Vector3 p = go.transform.position;
			Animation a = go.GetComponent<Animation>();
			output.WriteLine("object " + go.name + " " + Number(p.x) + " " + Number(p.y) + " " + Number(p.z) + (a && a.playing != null ? " anim " + a.playing : ""));
		}
	}
}
