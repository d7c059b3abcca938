// Starts the scene named by the first argument (default "menu") and plays it from typed commands,
// one a line, printing what the host reports: click X Y, drag NAME X1 Y1 X2 Y2, key Escape,
// wait SECONDS, screen. Screen points have their origin at the top left of a 1280 x 720 screen.
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Host.Reported += Console.WriteLine;
		Host.Reset(Path.Combine(Environment.CurrentDirectory, "prefs.txt"));
		Host.Start(args.Length > 0 ? args[0] : "menu");
		Host.Frame();
		string line;
		while (!Host.HasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				Run(words);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("can't read: " + line);
			}
		}
	}

	static void Run(string[] w)
	{
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		int at = w.Length - 4;
		if (w[0] == "click" && w.Length == 3)
			Host.Click(F(1), F(2));
		else if (w[0] == "wait" && w.Length == 2)
			Host.Wait(F(1));
		else if (w[0] == "key" && w.Length == 2)
			Host.Key(Enum.Parse<KeyCode>(w[1], true));
		else if (w[0] == "screen" && w.Length == 1)
			foreach (Drawn d in Host.Gui)
				Console.WriteLine("  " + d);
		else if (w[0] == "drag" && w.Length >= 6)
			Drag(string.Join(" ", w[1..at]), F(at), F(at + 1), F(at + 2), F(at + 3));
		else
			throw new FormatException();
	}

	/// <summary>Presses on the named object at x1 y1, moves to x2 y2 over ten frames and releases;
	/// the same point twice clicks it.</summary>
	public static void Drag(string name, float x1, float y1, float x2, float y2)
	{
		Host.Press(name, x1, y1);
		for (int i = 1; i <= 10 && (x1 != x2 || y1 != y2); i++)
			Host.Move(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
		Host.Release();
	}
}
