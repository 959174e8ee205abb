using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: puts the Logo scene's root objects in place, as the scene file would, and steps the
/// frames. Standard input gives one key name per line (e.g. Return, Escape, Z); an empty line or
/// the end of input lets frames run. Ends when the game asks for the next scene, or after a frame
/// limit.
/// </summary>
public static class Program
{
	const int FrameLimit = 60 * 60;
	const int IdleFrames = 60;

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
		while (!NextSceneAsked() && EngineLoop.FrameCount < FrameLimit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) { EngineLoop.Step(IdleFrames); continue; }
			Input.Press(line);
			EngineLoop.Step();
			Input.Release(line);
			EngineLoop.Step();
		}
		while (!NextSceneAsked() && EngineLoop.FrameCount < FrameLimit) { EngineLoop.Step(); }

		foreach (var scene in SceneManager.Requested) { Console.WriteLine("scene asked: " + scene); }
		return NextSceneAsked() ? 0 : 1;
	}

	static bool NextSceneAsked()
	{
		return SceneManager.Requested.Count > 1;
	}
}
