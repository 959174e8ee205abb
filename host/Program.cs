using System;
using MoivePlay;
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

	public static void BuildLogo()
	{
		var camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		new GameObject("GameInput").AddComponent<GameInputStgInput>();

		var root = GameData.Inactive("LogoController");
		var movie = GameData.Inactive("MoviePlayer", root.transform);
		var manager = movie.AddComponent<MoviePlayerManager>();
		manager.Set("TargetCamera", camera).Set("renderTextuer", new RenderTexture(1920, 1080, 0)).Set("eventReciever", root);
		movie.SetActive(true);
		root.AddComponent<LogoController>()
			.Set("moviePlayer", manager)
			.Set("cloudsLogo", GameData.Animation("cloudsLogo", "cloudsLogo", 3f, root.transform))
			.Set("unityLogo", GameData.Animation("unityLogo", "unityLogo", 3f, root.transform));
		root.SetActive(true);
	}

	public static int Main()
	{
		Application.logMessageReceived += (message, trace, type) => Console.WriteLine("[" + type + "] " + message);
		SceneManager.SetSceneBuilder("Logo", BuildLogo);
		SceneManager.LoadScene("Logo");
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
