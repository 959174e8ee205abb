using MoivePlay;
using UnityEngine;

/// <summary>
/// The scenes' root objects, as the scene files would place them: one public static method a
/// scene, named after it. Program.RegisterScenes hands each to the engine stand-in.
/// </summary>
public static partial class Scenes
{
	/// <summary>The first scene: the logo movie, the logo animations and the game input.</summary>
	public static void Logo()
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
}
