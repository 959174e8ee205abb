using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: puts the Logo scene's root objects in place, as the scene file would, and steps the
/// frames. Standard input gives one key name per line (e.g. Return, Escape, Z); an empty line or
/// the end of input lets frames run. Scenes that a builder in host/Scenes places are loaded as the
/// game asks for them; the run ends when it asks for one that none places, when it quits, or after
/// a frame limit.
/// </summary>
public static class Program
{
	const int FrameLimit = 60 * 60;
	const int IdleFrames = 60;
	static readonly System.Collections.Generic.HashSet<string> placed = new System.Collections.Generic.HashSet<string>();

	/// <summary>
	/// Every public static method of Scenes (host/Scenes) builds the scene of its name.
	/// </summary>
	public static void RegisterScenes()
	{
		foreach (var method in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
		{
			if (method.GetParameters().Length == 0)
			{
				var build = (Action)Delegate.CreateDelegate(typeof(Action), method);
				SceneManager.SetSceneBuilder(method.Name, build);
				placed.Add(method.Name);
			}
		}
	}

	public static int Main(string[] args)
	{
		Application.logMessageReceived += (message, trace, type) => Console.WriteLine("[" + type + "] " + message);
		RegisterScenes();
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "Logo");
		EngineLoop.Step();

		string line;
		while (!Ended() && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) { EngineLoop.Step(IdleFrames); continue; }
			Input.Press(line);
			EngineLoop.Step();
			Input.Release(line);
			EngineLoop.Step();
		}
		while (!Ended()) { EngineLoop.Step(); }

		foreach (var scene in SceneManager.Requested) { Console.WriteLine("scene asked: " + scene); }
		return 0;
	}

	static bool Ended()
	{
		return SceneManager.Requested.Exists(name => !placed.Contains(name)) || Application.QuitRequested || EngineLoop.FrameCount >= FrameLimit;
	}
}
