/*
 * Plays Normal mission 1 up to its first playable moment, then drives the pause menu and the
 * game-over window with key taps. It checks the pause flags, the mission clock, the offered
 * periods and the saved progress. StartMission sets up CommonData, loads MissionCommon and keeps
 * its GameStatus in a field for the tests. Choose waits six frames before each tap so the open
 * window accepts the key.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Pause and game over in a mission: return, re-sortie from a period, retreat.</summary>
public class PauseTests : EngineTest
{
	/// <summary>
	/// Set by StartMission from the loaded scene, so every test calls StartMission before reading
	/// it.
	/// </summary>
	GameStatus status;

	void StartMission()
	{
		Program.RegisterScenes();
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		common.Difficulty = Difficulties.Normal;
		common.StartMissionNo = common.MissionNo = 1;
		common.StartPeriod = common.Period = Periods.begining;
		common.StartMission();
		SceneManager.LoadScene("MissionCommon");
		EngineLoop.Step();
		status = MissionScene.Common.GameStatus;
		StepUntil(() => MissionScene.Common.TimeManager.Time > Mission.EventLength, 60 * 3);   // past the opening event
	}

	static T Window<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	/// <summary>Waits out the window's input delay, then taps the key.</summary>
	static void Choose(string key)
	{
		EngineLoop.Step(6);
		Tap(key);
	}

	[Fact]
	public void PauseThenReSortieFromTheMiddlePeriod()
	{
		Singleton<SaveData>.Instance.SetProgress(Difficulties.Normal, 1, Periods.middle);   // an earlier run got there
		StartMission();
		Tap("Escape");
		// Escape pauses both the mission's own status and the global Pauser.
		Assert.True(status.IsPausing);
		Assert.True(Pauser.IsPausing);
		Choose("DownArrow");
		Choose("Return");                    // ReSortie
		var periods = Window<PauseMenuPeriodSelectMenuViewModel>();
		// Only periods up to the saved progress are offered. With progress at middle, the list
		// holds begining and middle, and middle sits on Item1.
		Assert.Equal(new[] { Periods.begining, Periods.middle }, periods.ViewReference.PeriodText.Keys);
		Assert.Equal("Middle", TextOf<PauseMenuPeriodSelectMenuTextView>(periods.transform.Find("Item1")));
		Choose("DownArrow");
		Choose("Return");                    // middle
		StepUntil(() => SceneManager.Requested.Contains("NowLoadingManager"), 60 * 4);
		// Once the loading scene has been requested, CommonData carries the chosen period into the
		// next load.
		Assert.Equal(Periods.middle, CommonData.Instance.Period);
	}

	[Fact]
	public void CancelInThePeriodListReopensThePauseAndReturnResumes()
	{
		StartMission();
		var time = MissionScene.Common.TimeManager;
		Tap("Escape");
		// The clock value at the pause. It must be unchanged 60 frames later and must have grown
		// after resuming.
		int paused = time.Time;
		EngineLoop.Step(60);
		Assert.Equal(paused, time.Time);     // the mission stands still
		Choose("DownArrow");
		Choose("Return");
		var pause = Window<PauseWindowViewModel>().GetComponent<Animator>();
		var periods = Window<PauseMenuPeriodSelectMenuViewModel>().GetComponent<Animator>();
		Assert.True(periods.GetBool("IsOpen"));
		Choose("Escape");                    // cancel: back to the pause window, still paused
		Assert.False(periods.GetBool("IsOpen"));
		Assert.True(pause.GetBool("IsOpen"));
		Assert.True(status.IsPausing);
		Choose("UpArrow");
		Choose("Return");                    // return to the game
		// Resuming does not happen on the tap itself. The test waits up to 60 steps for the status
		// to clear before it checks Pauser and the clock.
		StepUntil(() => !status.IsPausing, 60);
		Assert.False(Pauser.IsPausing);
		EngineLoop.Step(10);
		Assert.True(time.Time > paused);
	}

	[Fact]
	public void RetreatSavesTheProgressAndGoesBackToHeadquarters()
	{
		StartMission();
		Tap("Escape");
		Choose("DownArrow");
		// Two presses down from the first entry reach Retreat, one entry past ReSortie.
		Choose("DownArrow");
		Choose("Return");                    // Retreat
		StepUntil(() => SceneManager.Requested.Contains("MenuManager"), 60 * 4);
		Assert.Equal(MissionResuts.Failed, CommonData.Instance.MissionResult);
		Assert.Equal(TransitionTo.MenuHeadquarter, CommonData.Instance.TransitionTo);
		// Retreating leaves the saved progress at begining, the period the mission started in.
		Assert.Equal(Periods.begining, Singleton<SaveData>.Instance.GetProgress(Difficulties.Normal, 1));
	}

	[Fact]
	public void GameOverKeepsAThirdOfTheArmourAndReSorties()
	{
		StartMission();
		// Seven armour pickups come before the death. The game over keeps a third, rounded down (7
		// / 3 → 2), so armour goes from 100 to 102 in both the save and the window text.
		for (int i = 0; i < 7; i++) { CommonData.Instance.IncrementBootyItem(ItemTypes.Armor); }
		status.Damage(1e6f);
		Assert.True(status.IsDead);
		var gameOver = Window<GameOverMenuViewModel>().GetComponent<Animator>();
		StepUntil(() => gameOver.GetBool("IsOpen"), 60 * 4);
		Assert.Equal(102, Singleton<SaveData>.Instance.Armor);
		Assert.Equal("100→102", Window<AromorWindowViewModel>().ViewReference.ArmorValueText);
		Assert.Equal("100→102", TextOf<ArmorWindowArmorValueTextView>());
		Choose("Return");                    // ReSortie
		// Progress here is only begining, so the period list's first entry is begining and Return
		// takes it.
		Choose("Return");                    // from the beginning
		StepUntil(() => SceneManager.Requested.Contains("NowLoadingManager"), 60 * 4);
		Assert.Equal(Periods.begining, CommonData.Instance.Period);
		Assert.Equal(Periods.begining, Singleton<SaveData>.Instance.GetProgress(Difficulties.Normal, 1));
	}
}
