using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and plays typed commands through it.</summary>
static class Game
{
	/// <summary>Waits out the splash and closes the menu: the player stands at hex (0,0) of test2.</summary>
	public const string Begin = "wait 260\nclick continue();\nwait 1\n";

	static readonly Dictionary<FieldInfo, object> initial = typeof(Player).Assembly.GetTypes()
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => Copy(f.GetValue(null)));

	public static string dataPath;

	static object Copy(object value) { return value is Array ? ((Array)value).Clone() : value; }

	/// <summary>Writes an autosave of a fresh game in the given level, at the given player level,
	/// then starts the game from it.</summary>
	public static void StartIn(int level, int rank = 1)
	{
		Start();
		int[] v = { level, rank, 0, 10, 3, 0, 3, 0, 3, 0, 0, 0, 0 };
		File.WriteAllLines(Path.Combine(dataPath, "savegame0.txt"), v.Append(SaveLoad.parity(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12])).Select(n => SaveLoad.encrypt(n).ToString()));
		PlayerPrefs.SetString("Slot0", "test" + level);
		PlayerPrefs.Save();
		Start(dataPath);
	}

	/// <summary>Puts the game's statics back as they were at the start, then starts the game in a
	/// new data folder, or in the given one.</summary>
	public static void Start(string folder = null)
	{
		foreach (KeyValuePair<FieldInfo, object> f in initial)
			f.Key.SetValue(null, Copy(f.Value));
		dataPath = folder ?? Directory.CreateTempSubdirectory("hexgame").FullName;
		Program.Start(dataPath);
	}

	/// <summary>Runs commands as the example does and returns what it printed.</summary>
	public static string Play(string commands)
	{
		StringWriter output = new StringWriter();
		Program.Play(new StringReader(commands), output);
		return output.ToString();
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	public static Vector3 Hex(float q, float r) { return Levels.Hex(q, r); }

	/// <summary>Horizontal distance of the object from hex (q, r).</summary>
	public static float Off(string name, float q, float r)
	{
		Vector3 d = At(name) - Hex(q, r);
		return (float)Math.Sqrt(d.x * d.x + d.z * d.z);
	}

	/// <summary>Clones a level object onto hex (q, r), as the game's spawners do.</summary>
	public static GameObject Put(string name, float q, float r)
	{
		return ((GameObject)UnityEngine.Object.Instantiate(Find(name), Hex(q, r), Quaternion.identity));
	}

	/// <summary>Fires a shot prefab from hex (q, r) towards hex (toQ, toR) for owner, as the game's shooters do.</summary>
	public static Projectile Fire(Transform prefab, float q, float r, float toQ, float toR, string owner)
	{
		return Shoot(prefab, Hex(q, r), Hex(toQ, toR) - Hex(q, r), owner);
	}

	public static Projectile Shoot(Transform prefab, Vector3 at, Vector3 direction, string owner)
	{
		Transform shot = (Transform)UnityEngine.Object.Instantiate(prefab, at + new Vector3(0, 5, 0), Quaternion.LookRotation(direction));
		shot.GetComponent<Projectile>().owner = owner;
		return shot.GetComponent<Projectile>();
	}

	/// <summary>Player shots of the given count right on the named object: two damage each.</summary>
	public static void Hit(string name, int shots)
	{
		for (int i = 0; i < shots; i++)
			Shoot(Find("Player").GetComponent<PlayerStatus>().weapons[0], At(name), new Vector3(1, 0, 0), "player");
		Play("wait 1");
	}

	/// <summary>The shot a ranged enemy of test2 fires (damage 2, one unit a step).</summary>
	public static Transform EnemyShot { get { return Find("Enemy_Stationary").GetComponent<Enemy>().projectile; } }

	/// <summary>Destroys the named objects, for a test that wants no enemy nearby.</summary>
	public static void Remove(params string[] names)
	{
		foreach (string name in names)
			UnityEngine.Object.Destroy(Find(name));
		Play("wait 1");
	}

	public static int Count(string name) { return Engine.Roots().Count(g => g.name == name); }

	/// <summary>The text of the labels and buttons of the last frame.</summary>
	public static List<string> Texts() { return Engine.gui.Where(c => c.kind != "texture").Select(c => c.text).ToList(); }

	public static List<string> Textures() { return Engine.gui.Where(c => c.kind == "texture").Select(c => c.text).ToList(); }

	public static string Save(int slot) { return File.ReadAllText(Path.Combine(dataPath, "savegame" + slot + ".txt")); }
}
