/*
 * These tests drive debug and menu components: the GUI overlay, read through GUI.Shown and clicked
 * by label; the frame counter; the beehive breaker; TestMain's ranking buttons; ResultController's
 * title menus; and the in-mission WeaponSelector. StartMission loads MissionCommon with extra
 * components added by MissionScene.Script, which is static and is therefore cleared again in
 * Dispose. Menus are built inactive from code, have their fields set by name through Set, and are
 * then switched on. Input arrives through Tap, which holds a key for one frame and lets it go on
 * the next.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DebugToolTests : EngineTest
{
	/// <summary>MissionCommon (mission 1, hard) with the debug overlay and the difficulty box on it.</summary>
	static GameStatus StartMission(System.Action<MissionScene> more = null)
	{
		Program.RegisterScenes();
		Singleton<SaveData>.Instance.Armor = 300;
		var common = new GameObject("CommonData").AddComponent<CommonData>();
		common.MissionNo = 1;
		common.Difficulty = Difficulties.Hard;
		common.Weapon1ID = 1001;
		common.Weapon2ID = 2001;
		// The script runs for each scene loaded. Only MissionCommon gets the overlay and the
		// difficulty box, both pointed at that scene's GameStatus, and the caller's extra step
		// runs there as well.
		MissionScene.Script = s =>
		{
			if (s.Name != "MissionCommon") { return; }
			s.Object("DebugMain").AddComponent<DebugMain>().status = s.GameStatus;
			s.Object("ShowDifficulty").AddComponent<ShowDifficulty>().Set("status", s.GameStatus);
			if (more != null) { more(s); }
		};
		SceneManager.LoadScene("MissionCommon");
		// Two frames let the load finish, so that Common and its GameStatus exist to be returned.
		EngineLoop.Step(2);
		return MissionScene.Common.GameStatus;
	}

	public override void Dispose()
	{
		// The script and the pause state outlive a test, so both are reset before the base clears
		// the engine and the data folder.
		MissionScene.Script = null;
		Pauser.Init();
		base.Dispose();
	}

	[Fact]
	public void DebugButtonsDamageKillAndFail()
	{
		var status = StartMission();
		StepUntil(() => status.State == GameStates.Normal, 60 * 10);
		// The overlay's line joins the clock's time with the period, and the difficulty box shows
		// Hard, taken from CommonData.
		Assert.Contains("Time " + MissionScene.Common.TimeManager.Time + " " + status.GetPeriod(), GUI.Shown);
		Assert.Contains("Hard", GUI.Shown);

		float armor = status.Armor;
		// Damage takes exactly 50 armor within one frame. Kill Enemy needs up to 30 frames before
		// its 100 points reach TotalScore.
		GUI.Click("Damage");
		EngineLoop.Step();
		Assert.Equal(armor - 50f, status.Armor);
		GUI.Click("Kill Enemy");
		EngineLoop.Step(30);
		Assert.Equal(100, CommonData.Instance.TotalScore);
		GUI.Click("Fail Mission");
		EngineLoop.Step();
		Assert.Equal(GameStates.MissonFailed, status.State);
	}

	[Fact]
	public void DebugClearEndsTheMission()
	{
		var status = StartMission();
		EngineLoop.Step(10);
		GUI.Click("Mission Clear");
		EngineLoop.Step();
		Assert.Equal(GameStates.MissonClear, status.State);
		// Submit ends the clear only once the end message, sent 3 s later, has come.
		EngineLoop.RunSeconds(1f);
		// This Return comes 1 s after the clear, and 2.5 s later, at 3.5 s, no MenuManager load
		// has been asked for. The early tap is therefore not kept for later, and only the second
		// tap leads to the request.
		Tap("Return");
		EngineLoop.RunSeconds(2.5f);
		Assert.DoesNotContain("MenuManager", SceneManager.Requested);
		Tap("Return");
		StepUntil(() => SceneManager.Requested.Contains("MenuManager"), 90);
	}

	[Fact]
	public void FpsCountsFramesEveryHalfSecond()
	{
		new GameObject("Fps").AddComponent<Fps>();
		EngineLoop.RunSeconds(2f);
		// 30 frames of 1/60 s make the half second; float sums may need a 31st. Nothing renders.
		Assert.Matches("^FPS:6[02] RenderFPS:0$", Assert.Single(GUI.Shown));
	}

	static Transform Child(string name, Transform parent)
	{
		var t = new GameObject(name).transform;
		t.SetParent(parent, false);
		return t;
	}

	[Fact]
	public void BeehiveBreaksOneFloorAFire1Press()
	{
		var hive = new GameObject("beehive_detail").transform;
		// The plates sit two levels down, at plate1f/beehive_plate1 and plate2f/beehive_plate8,
		// and the pole under pole1f carries a model child and a fracture child.
		var plates = new[] { Child("beehive_plate1", Child("plate1f", hive)), Child("beehive_plate8", Child("plate2f", hive)) };
		foreach (var p in plates)
		{
			p.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			p.gameObject.AddComponent<MeshCollider>();
			p.gameObject.AddComponent<BoxCollider>().enabled = false;
		}
		var pole = Child("beehive_pole_small_low (23)", Child("pole1f", hive));
		var model = Child("model", pole).gameObject;
		Child("fracture", pole);
		// BeehiveTest is added once the whole hierarchy is in place, and one frame lets it start
		// before the first press.
		hive.gameObject.AddComponent<BeehiveTest>();

		EngineLoop.Step();
		Tap("LeftControl");
		// One press frees the first floor: its body stops being kinematic, the mesh collider gives
		// way to the box collider, and the pole's model is hidden. The second floor stays fixed
		// until the next press.
		Assert.False(plates[0].GetComponent<Rigidbody>().isKinematic);
		Assert.False(plates[0].GetComponent<MeshCollider>().enabled);
		Assert.True(plates[0].GetComponent<BoxCollider>().enabled);
		Assert.False(model.activeSelf);
		Assert.True(plates[1].GetComponent<Rigidbody>().isKinematic);
		Tap("LeftControl");
		Assert.False(plates[1].GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void TestMainButtonsAskTheRankings()
	{
		var texts = new[] { new GameObject("Text").AddComponent<Text>(), new GameObject("Text2").AddComponent<Text>() };
		new GameObject("TestMain").AddComponent<TestMain>().Set("txtt", texts[0]).Set("txtt2", texts[1]);
		EngineLoop.Step();
		// Buttons 3 and 2 each write their own label into the second text.
		Tap("JoystickButton3");
		Assert.Equal("Click", texts[1].text);
		Tap("JoystickButton2");
		Assert.Equal("Click2", texts[1].text);
	}

	/// <summary>A vertical menu of rows (an Animation and a Text each); one select event a row, or one for all.</summary>
	static Menu Menu(string name, int rows, bool closeAtSubmit, params UnityAction[] onSelect)
	{
		// The root starts inactive so that items, direction, events and closeAtSubmit are all set
		// before the menu is switched on.
		var go = GameData.Inactive(name);
		var items = new RectTransform[rows];
		for (int i = 0; i < rows; i++)
		{
			items[i] = Child("Item" + i, go.transform).gameObject.AddComponent<RectTransform>();
			items[i].gameObject.AddComponent<Animation>();
			Child("Text", items[i]).gameObject.AddComponent<Text>();
		}
		// Each action gets its own UnityEvent with a single listener, so the menu gets one event
		// per action passed.
		var events = System.Array.ConvertAll(onSelect, a => { var e = new UnityEvent(); e.AddListener(a); return e; });
		return go.AddComponent<Menu>().Set("items", items).Set("direction", global::Menu.MenuDirections.Vertical)
			.Set("OnSelect", events).Set("OnCancel", new UnityEvent()).Set("closeAtSubmit", closeAtSubmit);
	}

	/// <summary>The debug title menu: main (mission, weapon 1, weapon 2), weapon, mission and difficulty menus.</summary>
	static ResultController Result(int missionNo = 0)
	{
		new GameObject("GameInput").AddComponent<GameInputStgInput>();
		// MissionNo sets the row the mission menu opens on: 0 gives row 0, and 5 gives row 4.
		new GameObject("CommonData").AddComponent<CommonData>().MissionNo = missionNo;
		var go = GameData.Inactive("ResultController");
		var rc = go.AddComponent<ResultController>();
		// The main rows are mission, weapon 1 and weapon 2. The weapon and difficulty menus close
		// on submit, while the main and mission menus stay open.
		rc.mainMenu = Menu("MainMenu", 3, false, rc.OnSelectMission, rc.OnSelectWeapon1, rc.OnSelectWeapon2);
		rc.weaponMenu = Menu("WeaponMenu", 4, true, rc.OnSelectWeapon);
		rc.missionMenu = Menu("MissionMenu", 6, false, rc.OnStart);
		rc.difficultyMenu = Menu("DifficultyMenu", 5, true, rc.OnEasy, rc.OnNormal, rc.OnHard, rc.OnHardest, rc.OnInferno);
		rc.weapon1Name = new GameObject("Weapon1").AddComponent<Text>();
		rc.weapon2Name = new GameObject("Weapon2").AddComponent<Text>();
		// Row n of the weapon menu picks weaponIds[n], so in the weapon-one test row 1 gives 1003,
		// shown as WideLaser.
		rc.weaponIds = new[] { 1001, 1003, 2001, 2002 };
		rc.weaponMaster = GameData.Table<WeaponMaster>("WeaponMaster");
		// The main menu is switched on before the controller, and two frames let both start.
		rc.mainMenu.gameObject.SetActive(true);
		go.SetActive(true);
		EngineLoop.Step(2);
		return rc;
	}

	[Fact]
	public void ResultMenuStartsTheChosenMissionAndDifficulty()
	{
		var rc = Result();
		Assert.Equal(new[] { "Laser", "Missile" }, new[] { rc.weapon1Name.text, rc.weapon2Name.text });
		Tap("Return");
		Assert.True(rc.missionMenu.gameObject.activeSelf);
		// Only the first four missions can be chosen.
		for (int i = 0; i < 5; i++) { Tap("S"); }
		// Five downs stop on row 3, which becomes MissionNo 4 (row + 1).
		Assert.Equal(3, rc.missionMenu.Value);
		Tap("Return");
		// No difficulty chosen yet (None) puts the cursor on the last row.
		Assert.Equal(4, rc.difficultyMenu.Value);
		// From row 4, three ups reach row 1, which is Normal in the order Easy, Normal, Hard,
		// Hardest, Inferno.
		for (int i = 0; i < 3; i++) { Tap("W"); }
		Tap("Return");
		StepUntil(() => SceneManager.Requested.Contains("Startup"), 5);
		Assert.Equal(4, CommonData.Instance.MissionNo);
		Assert.Equal(Difficulties.Normal, CommonData.Instance.Difficulty);
	}

	[Fact]
	public void ResultMenuAfterMissionFiveLetsTheStickGoOnARowThatCannotBeChosen()
	{
		var rc = Result(5);
		Tap("Return");
		Assert.Equal(4, rc.missionMenu.Value);
		// down finds no row to choose and stays; letting the stick go must not loop forever
		var tap = new System.Threading.Thread(() => Tap("S")) { IsBackground = true };
		tap.Start();
		Assert.True(tap.Join(5000), "the menu hangs when the stick is let go");
		// Up still works afterwards and moves from row 4 to row 3.
		Tap("W");
		Assert.Equal(3, rc.missionMenu.Value);
	}

	[Fact]
	public void ResultMenuChangesWeaponOne()
	{
		var rc = Result();
		// Down to weapon 1, Return opens the weapon menu, down to row 1 (1003), and Return picks
		// it. The weapon menu closes on submit and hands control back to the main menu.
		Tap("S");
		Tap("Return");
		Tap("S");
		Tap("Return");
		EngineLoop.Step();
		Assert.Equal(1003, CommonData.Instance.Weapon1ID);
		Assert.Equal("WideLaser", rc.weapon1Name.text);
		Assert.False(rc.weaponMenu.gameObject.activeSelf);
		Assert.True(rc.mainMenu.Interactable);
	}

	[Fact]
	public void WeaponSelectorPicksAWeaponAndShowsItAgain()
	{
		WeaponSelector selector = null;
		var menus = new Menu[7];
		var status = StartMission(s =>
		{
			var go = s.Object("WeaponSelector", s.FullHD);
			go.SetActive(false);
			selector = go.AddComponent<WeaponSelector>();
			// Seven menus of eleven rows each, all calling OnSelect, become the selector's pages.
			// The selector stays inactive until the mission reaches Normal.
			for (int i = 0; i < menus.Length; i++)
			{
				menus[i] = Menu("Menu" + i, 11, false, selector.OnSelect);
				menus[i].transform.SetParent(go.transform, false);
				menus[i].gameObject.SetActive(true);
			}
			selector.Set("menus", menus);
		});
		StepUntil(() => status.State == GameStates.Normal, 60 * 10);

		selector.gameObject.SetActive(true);
		EngineLoop.Step();
		// Opening the selector fills the rows with weapon names, and page 1's last row shows
		// PrototypeB.
		Assert.Equal("PrototypeB", menus[1].GetComponentsInChildren<Text>()[10].text);
		Assert.True(menus[0].Interactable && menus[0].Value == 0);
		// D moves to page 1, ten downs reach row 10, and Return sets 8004 as the current weapon
		// and closes the selector.
		Tap("D");
		for (int i = 0; i < 10; i++) { Tap("S"); }
		Tap("Return");
		Assert.Equal(8004, status.CurrWeaponID);
		Assert.False(selector.gameObject.activeSelf);

		// Opened again, the cursor is on the weapon carried, and moves on from there.
		selector.gameObject.SetActive(true);
		EngineLoop.Step();
		Assert.True(menus[1].Interactable && menus[1].Value == 10);
		// A moves back to page 0 and keeps the cursor on row 10.
		Tap("A");
		Assert.True(menus[0].Interactable && menus[0].Value == 10);
	}
}
