using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests : EngineTest
{
	[Fact]
	public void LogoPlaysThenAsksForTitle()
	{
		Program.RegisterScenes();
		SceneManager.LoadScene("Logo");
		EngineLoop.Step();
		Assert.True(File.Exists(Path.Combine(DataPath, "SaveData", "CommonData.json")));

		StepUntil(() => SceneManager.Requested.Contains("Title"), 60 * 10);
		Assert.Equal(new[] { "Logo", "Title" }, SceneManager.Requested);
	}

	[Fact]
	public void SubmitSkipsTheLogoHold()
	{
		Program.RegisterScenes();
		SceneManager.LoadScene("Logo");
		EngineLoop.Step(5);
		Tap("Return");
		// The hold is 3 s and the fade 0.5 s: a skipped hold asks for the title within the fade.
		StepUntil(() => SceneManager.Requested.Contains("Title"), 60);
	}
}
