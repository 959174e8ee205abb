using System;
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, with save data and preferences under a fresh folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
	/// <summary>
	/// One folder for the run: SaveDataUtility reads the path once, in a static initializer.
	/// </summary>
	protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		EngineLoop.Reset();
		// a loading left halfway (Startup) leaves the Inactivator armed
		Inactivator.SetActiveAll();
		Pauser.Init();
		SteamAPI.ResetForTest();
		QuestMenuViewModel.selectIndex = QuestMenuViewModel.oldSelectIndex = QuestSelectMenuViewModel.selectIndex = -1;
		QuestSelectMenuViewModel.questData = new QuestData();
		QuestSelectMenuViewModel.questFlag = false;
		if (Directory.Exists(DataPath)) { Directory.Delete(DataPath, true); }
		Directory.CreateDirectory(DataPath);
		Application.SetPersistentDataPath(DataPath);
		Singleton<SaveData>.Instance.InitAll();
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}

	/// <summary>Holds a key (an engine key name) for one frame, then lets it go.</summary>
	protected static void Tap(string key)
	{
		Input.Press(key);
		EngineLoop.Step();
		Input.Release(key);
		EngineLoop.Step();
	}

	/// <summary>What the Text of the view T shows (the first such view, or the one under window).</summary>
	protected static string TextOf<T>(Component window = null) where T : Component
	{
		var view = window != null ? window.GetComponentInChildren<T>(true) : UnityEngine.Object.FindObjectOfType<T>();
		return view.GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static void StepUntil(Func<bool> done, int maxFrames = 60 * 60)
	{
		for (int i = 0; i < maxFrames && !done(); i++) { EngineLoop.Step(); }
		Assert.True(done(), "condition not reached in " + maxFrames + " frames");
	}
}
