/*
 * Runs the scene flow from logo to title to headquarters, and a new save's opening into mission 1.
 * Each test registers the scenes, loads the first one and steps the engine loop, with StepUntil
 * bounding each wait by a step count. SceneManager.Requested records every scene asked for, in
 * order, and the tests compare it whole.
 */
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
		// The first logo step writes CommonData.json under DataPath/SaveData.
		Assert.True(File.Exists(Path.Combine(DataPath, "SaveData", "CommonData.json")));

		// The unskipped logo must ask for the title within 600 steps.
		StepUntil(() => SceneManager.Requested.Contains("Title"), 60 * 10);
		Assert.Equal(new[] { "Logo", "Title" }, SceneManager.Requested);
	}

	[Fact]
	public void ReturnSkipsTheLogoHoldAndTheTitleStartsTheHeadquarters()
	{
		Program.RegisterScenes();
		SceneManager.LoadScene("Logo");
		EngineLoop.Step(5);
		Tap("Return");
		// The hold is 3 s and the fade 0.5 s: a skipped hold asks for the title within the fade.
		StepUntil(() => SceneManager.Requested.Contains("Title"), 60);
		// Two steps let the title become active before Return is pressed.
		EngineLoop.Step(2);
		Tap("Return");
		StepUntil(() => SceneManager.GetActiveScene().name == "MenuManager", 60);
		Assert.Equal(new[] { "Logo", "Title", "MenuManager" }, SceneManager.Requested);
	}

	/// <summary>
	/// A new save's first sortie plays the opening (slides, text, one event without combat), then
	/// loads mission 1 as the mission select does; Submit skips to that load.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheOpeningGoesOnToMissionOnePlayedOutOrSkipped(bool skip)
	{
		Program.RegisterScenes();
		// Fills CommonData the way the mission select would: mission 1, Normal difficulty,
		// beginning period.
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		common.MissionNo = common.StartMissionNo = 1;
		common.Difficulty = Difficulties.Normal;
		common.Period = common.StartPeriod = Periods.begining;
		SceneManager.LoadScene("NowLoadingManager");
		StepUntil(() => GameObject.Find("GameStatus") != null, 60 * 5);
		var status = GameObject.Find("GameStatus").GetComponent<GameStatus>();
		StepUntil(() => status.State == GameStates.Event, 60 * 5);
		// The expected opening line is fetched through the text manager so it matches the current
		// language.
		var line = TextManager.Instance.GetText("Voice/E00_002");
		var slides = new System.Collections.Generic.HashSet<string>();
		var texts = new System.Collections.Generic.HashSet<string>();
		// When skipping, Return is tapped once, as soon as the event state starts.
		if (skip) { Tap("Return"); }
		StepUntil(() =>
		{
			var image = Object.FindObjectOfType<SlideshowImage>();
			// Each step records the slide sprite and message text on screen, so the played-out run
			// can check them afterwards.
			if (image != null && image.GetComponent<UnityEngine.UI.Image>().sprite != null) { slides.Add(image.GetComponent<UnityEngine.UI.Image>().sprite.name); }
			var text = UiUtil.Find("Opening:Canvas/OpeningText/Message");
			if (text != null) { texts.Add(text.GetComponent<UnityEngine.UI.Text>().text); }
			// Status becomes null once its scene unloads; until then the state must stay Event,
			// meaning no combat starts.
			Assert.True(status == null || status.State == GameStates.Event);
			return SceneManager.Requested.Contains("Mission1");
		}, skip ? 60 : 60 * 15);
		Assert.Equal(1, common.MissionNo);
		if (!skip)
		{
			Assert.Equal(new[] { "Opening0", "Opening1", "Opening2" }, slides);
			Assert.Contains(line, texts);
		}
	}
}
