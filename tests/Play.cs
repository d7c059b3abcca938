// Drives the example's scenes through the host, as a player would.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
	static Play() => Scenes.Register();

	/// <summary>Loads the scene with the given prefs; setup runs on the built scene before its first frame.</summary>
	protected static void Start(string scene, string prefs = "", Action setup = null)
	{
		Host.Reset();
		foreach (string pair in prefs.Split(',', StringSplitOptions.RemoveEmptyEntries))
			PlayerPrefs.SetString(pair.Split('=')[0], pair.Split('=')[1]);
		Host.Start(scene);
		setup?.Invoke();
		Host.Frame();
	}

	protected static GameObject Find(string name) => GameObject.Find(name);

	protected static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();

	protected static Vector3 At(string name) => Find(name).transform.position;

	protected static void Place(string name, float x, float y, float z) => Find(name).transform.position = new Vector3(x, y, z);

	protected static bool Drew(string text) => Host.Gui.Any(d => d.Text == text);

	protected static bool Heard(string line) => Host.Reports.Contains(line);

	protected static void Drag(string name, float x1, float y1, float x2, float y2) => Program.Drag(name, x1, y1, x2, y2);

	protected static void Lever() => Program.Drag("lever", 0, 0, 0, 0);

	/// <summary>Pitches the catapult up by six degrees, winds the arm down and pulls the lever: a
	/// stone so aimed lands on the first TNT barrel, between the goblins.</summary>
	protected static void Shoot(float wind = 60)
	{
		Drag("catapult", 640, 400, 640, 340);
		Drag("wheel", 640, 300, 640, 300 + wind);
		Lever();
	}

	protected static void SetShots(string types) => Get<WheelControl>("wheel").projectileTypes = types;

	protected static LevelState State => LevelState.Instance;
}
