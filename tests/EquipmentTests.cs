using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The MenuManager scene with one of its windows opened as the top menu opens it.</summary>
public abstract class MenuWindowTest : EngineTest
{
	protected MenuManager Manager;

	protected static SaveData Save { get { return Singleton<SaveData>.Instance; } }

	/// <summary>Loads the scene and chooses `mode` on the top menu.</summary>
	protected void Open(OperationsHeadquartersMenu mode)
	{
		Program.RegisterScenes();
		SceneManager.LoadScene("MenuManager");
		EngineLoop.Step(10);
		Manager = Find<MenuManager>();
		var entries = Find<OperationsHeadquartersMenuViewModel>().ViewReference.MenuType;
		for (int i = entries.IndexOf(mode); i > 0; i--) { Keys("S"); }
		Keys("Return");
		StepUntil(() => Manager.ViewModelReference.MenuMode == mode, 120);
		EngineLoop.Step(6);
	}

	protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	/// <summary>Taps each key, each followed by the frames a window waits before it takes input.</summary>
	protected static void Keys(params string[] keys)
	{
		foreach (var key in keys)
		{
			Tap(key);
			EngineLoop.Step(6);
		}
	}

	protected static void InstallContent()
	{
		AppId_t dlc; bool available; string name;
		SteamApps.BGetDLCDataByIndex(0, out dlc, out available, out name, 128);
		SteamApps.SetDlcInstalledForTest(dlc, true);
	}
}

public class EquipmentTests : MenuWindowTest
{
	[Fact]
	public void WeaponAndColourChosenAreSaved()
	{
		Save.GiveWeapon(1003);
		Open(OperationsHeadquartersMenu.WeponSelect);
		var list = Find<WeaponSelectViewModel>();
		Keys("Return");
		Assert.Equal(1001, list.ViewReference.SelectedItemProperty.Id);
		Keys("S", "Return");
		Assert.Equal(1003, Save.Weapon1ID);

		Keys("S", "S", "Return", "D", "Return");
		Assert.Equal(new Color(0.62352943f, 0.20392157f, 0.05490196f, 1), Save.Color1);
		Keys("Escape", "Escape");
		Assert.Equal(OperationsHeadquartersMenu.TopMenu, Manager.ViewModelReference.MenuMode);
		Assert.Equal("Wide laser", Find<EquipmentWindowViewModel>().ViewReference[0].NameString);
		Assert.Equal("Wide laser", TextOf<EquipmentNameTextView>());

		Manager.SetMenuMode(OperationsHeadquartersMenu.TitleBack);
		Save.LoadAll();
		Assert.Equal(1003, Save.Weapon1ID);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void UnownedAndContentWeaponsAreSkippedUnlessTheContentIsInstalled(bool installed)
	{
		Save.GiveWeapon(8001);
		if (installed) { InstallContent(); }
		Open(OperationsHeadquartersMenu.WeponSelect);
		var list = Find<WeaponSelectViewModel>();
		Keys("S", "Return");
		Assert.Equal(2001, list.ViewReference.SelectedItemProperty.Id);
		// 2002 is not owned: down wraps round to 2001.
		Keys("S");
		Assert.Equal(2001, list.ViewReference.SelectedItemProperty.Id);
		// Right goes to the content genre of 8001 only when installed (7002, a reward not given yet,
		// is passed), else round to the first.
		Keys("D");
		Assert.Equal(installed ? 8001 : 1001, list.ViewReference.SelectedItemProperty.Id);
		Keys("Escape");
		Assert.Equal(2001, Save.Weapon2ID);
		Keys("Return", "D", "Return");
		Assert.Equal(installed ? 8001 : 1001, Save.Weapon2ID);
	}

	[Fact]
	public void DefaultColoursComeBackOnlyWhenTheDialogSaysYes()
	{
		Open(OperationsHeadquartersMenu.WeponSelect);
		Keys("S", "S", "Return", "S", "D", "D", "Return");
		var chosen = Save.Color2;
		Assert.NotEqual(new Color(0.6745098f, 0.6745098f, 0.7294118f), chosen);

		var dialog = Find<DefaultSettingWindowViewModel>();
		Keys("S", "Return");
		Assert.True(dialog.GetComponent<Animator>().GetBool("IsOpen"));
		Assert.Equal("Restore the defaults?", dialog.ViewReference.TitleText);
		Assert.Equal("Restore the defaults?", TextOf<DefaultSettingWindowTitleTextView>());
		Keys("Return");
		Assert.False(dialog.GetComponent<Animator>().GetBool("IsOpen"));
		Assert.Equal(chosen, Save.Color2);

		Keys("Return", "A", "Return");
		Assert.Equal(new Color(0.6745098f, 0.6745098f, 0.7294118f), Save.Color2);
		Assert.Equal(new Color(0.03529412f, 0.31764707f, 0.5058824f), Save.Color1);
	}

	[Fact]
	public void FromAQuestWeaponsOverItsLevelLimitCannotBeChosenAndCancelGoesBackToTheQuest()
	{
		Save.GiveWeapon(1003);
		InstallContent();
		Open(OperationsHeadquartersMenu.QuestMenu);
		// Level 1, its second quest (weapon level limit 1), "change weapons", slot 2.
		Keys("Return", "S", "Return", "Return", "S", "Return");
		Assert.Equal(SourceType.Quest, Find<EquipmentPlaceWindowViewModel>().ViewReference.MenuMode);
		var list = Find<WeaponSelectViewModel>();
		Assert.Equal(SaveData.WeaponStates.notUse, list.GenreWeapons[0].First(w => w.Id == 1003).State);
		// Right passes the genre whose weapons are all over the limit, on to 1001; down cannot reach 1003.
		Keys("D", "S", "Return");
		Assert.Equal(1001, Save.Weapon2ID);

		Keys("Escape");
		var quests = Find<QuestSelectMenuViewModel>();
		Assert.Equal(QuestSelectMenuMode.QuestConfirm, quests.ViewReference.MenuMode);
		Assert.True(quests.ViewReference.IsOpen);
	}
}
