/*
 * Drives the headquarters game settings, system settings, licence and help windows with simulated
 * key presses, then checks what they change. It reads the results from the save data, the audio
 * mixer, the screen and the window view models. Each test opens one menu through the base class
 * and sends a key sequence. Some results sit in private fields, which the tests read by
 * reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class SettingsTests : MenuWindowTest
{
	/// <summary>
	/// A window counts as open by its Animator's "IsOpen" flag, not by whether its object is
	/// active.
	/// </summary>
	static bool IsOpen(Component window) { return window.GetComponent<Animator>().GetBool("IsOpen"); }

	static float MixerDb(string parameter)
	{
		// Reads the private mixer of the scene's SoundManager by reflection, so the test sees the
		// decibel value that was actually applied.
		var mixer = (AudioMixer)typeof(SoundManager).GetField("mixer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<SoundManager>());
		float db;
		// GetFloat returns false for a parameter the mixer does not expose; the assert fails there
		// instead of returning 0.
		Assert.True(mixer.GetFloat(parameter, out db));
		return db;
	}

	[Fact]
	public void VolumesStepAndAreAppliedDefaultRestoresThemAndKeySettingsFollow()
	{
		Open(OperationsHeadquartersMenu.GameSetting);
		var game = Find<GameSettingWindowViewModel>();
		// Three presses of A on the BGM row step the volume down by 0.1 each, to 0.7.
		Keys("A", "A", "A");
		Assert.Equal(0.7f, Save.BgmVolume, 3);
		// Volume maps to decibels as (1 - (1 - v)^4) * 80 - 80, so 0.7 gives (1 - 0.0081) * 80 -
		// 80 = -0.648 dB.
		Assert.Equal((1f - Mathf.Pow(0.3f, 4f)) * 80f - 80f, MixerDb("BGMVolume"), 3);
		var meter = Object.FindObjectsOfType<MeterPanelView>().First(m => m.Type == GameSettingWindowViewModel.ViewReferenceData.Meter.BGM);
		// The BGM meter lights one image per tenth, so 0.7 shows 7 enabled images.
		Assert.Equal(7, meter.MeterList.Count(m => m.GetComponent<UnityEngine.UI.Image>().enabled));

		// Three S presses reach the Default row (index 3); Return, A and Return confirm it, and
		// the asserts show BGM back at 1, which is 0 dB.
		Keys("S", "S", "S", "Return", "A", "Return");
		Assert.Equal(1f, Save.BgmVolume);
		Assert.Equal(0f, MixerDb("BGMVolume"), 3);

		// Back up to BGM, lower it to 0.9, then four S presses reach the key settings row; Return
		// swaps this window for the key settings window.
		Keys("W", "W", "W", "A", "S", "S", "S", "S", "Return");
		Assert.False(IsOpen(game));
		Assert.True(IsOpen(Find<KeySettingWindowViewModel>()));

		// After leaving the menu, reloading from storage still gives 0.9, so the lowered volume
		// was written out.
		Manager.SetMenuMode(OperationsHeadquartersMenu.TitleBack);
		Save.LoadAll();
		Assert.Equal(0.9f, Save.BgmVolume, 3);
	}

	[Fact]
	public void VolumesStopAtTheEndsTheCursorWrapsAndNoKeepsThem()
	{
		Open(OperationsHeadquartersMenu.GameSetting);
		var game = Find<GameSettingWindowViewModel>();
		// D on the BGM row at its maximum leaves the meter at 10.
		Keys("D");
		Assert.Equal(10, game.ViewReference.MeterValue[0]);
		// W from the first row wraps to the last, index 4.
		Keys("W");
		Assert.Equal(4, game.ViewReference.SelectedMenuIndex);
		// Lowers SE to 0.9, goes to Default and presses Return twice; without A the prompt keeps
		// the volumes, so SE stays 0.9.
		Keys("W", "W", "W", "A", "S", "S", "Return", "Return");
		Assert.Equal(0.9f, Save.SeVolume, 3);
		Keys("Escape");
		Assert.False(IsOpen(game));
		Assert.Equal(OperationsHeadquartersMenu.TopMenu, Manager.ViewModelReference.MenuMode);
	}

	[Fact]
	public void SystemSettingsApplyResolutionScreenModeAndLanguages()
	{
		// Both languages start as English, so the key sequence below lands on known languages.
		Save.TextLanguage = Languages.English;
		Save.VoiceLanguage = Languages.English;
		Open(OperationsHeadquartersMenu.SystemSetting);
		var system = Find<SystemSettingWindowViewModel>();
		// Resolution one smaller, window mode, Chinese text, Japanese voice, then down to Apply.
		Keys("A", "S", "D", "S", "D", "S", "A", "S", "S", "S", "S");
		// Nothing changes before Apply is pressed: the screen is still 1920 wide.
		Assert.Equal(1920, Screen.width);
		Keys("Return");

		// One resolution step down from 1920 × 1080 is 1600 × 900 here.
		Assert.Equal(1600, Screen.width);
		Assert.Equal(900, Screen.height);
		Assert.False(Screen.fullScreen);
		Assert.Equal(Languages.Chinese, Save.TextLanguage);
		Assert.Equal(Languages.Japanese, Save.VoiceLanguage);
		// Menu titles are re-read in the new text language as soon as it is applied.
		Assert.Equal("应用", system.ViewReference.MenuTitle[7]);
		// The private per-language sound tables are indexed by language, and the sound manager now
		// holds the Japanese voice table.
		var voices = (List<SoundMaster>)typeof(SystemSettingWindowViewModel).GetField("SoundMasterList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
		Assert.Same(voices[(int)Languages.Japanese], Find<SoundManager>().soundMaster);

		// Reloading shows that resolution and window mode were saved as well as applied.
		Save.LoadAll();
		Assert.Equal(1600, Save.ScreenWidth);
		Assert.False(Save.Fullscreen);
	}

	[Fact]
	public void LicenceWindowOpensAndReturns()
	{
		Open(OperationsHeadquartersMenu.SystemSetting);
		var system = Find<SystemSettingWindowViewModel>();
		var general = Find<GeneralWindowViewModel>();
		// Four W presses from row 0 wrap through 7, 6 and 5 to row 4, the licence entry.
		Keys("W", "W", "W", "W", "Return");
		// The title is checked on the view model and on the rendered title text view.
		Assert.Equal("Licences of the software used", general.ViewReference.TitleText);
		Assert.Equal("Licences of the software used", TextOf<GeneralWindowTitleTextView>(general));
		// While the licence window is open, S does not move the system menu cursor.
		Keys("S");
		Assert.Equal(4, system.ViewReference.SelectedMenuIndex);
		// Return closes the licence window, after which S moves the cursor again.
		Keys("Return", "S");
		Assert.Equal(5, system.ViewReference.SelectedMenuIndex);
	}

	[Fact]
	public void DefaultTakesTheLanguagesOfSteamAndSaveDefaultErasesTheSaveData()
	{
		// Steam reports Japanese as the game language for this test.
		SteamApps.SetCurrentGameLanguageForTest("japanese");
		Save.TextLanguage = Languages.English;
		Save.SetHighScore(Difficulties.Normal, 1, 1000);
		Open(OperationsHeadquartersMenu.SystemSetting);
		// Row 6 is Default; confirming it takes both languages from Steam and leaves the high
		// score alone.
		Keys("W", "W", "Return", "A", "Return");
		Assert.Equal(Languages.Japanese, Save.TextLanguage);
		Assert.Equal(Languages.Japanese, Save.VoiceLanguage);
		Assert.Equal(1000, Save.GetHighScore(Difficulties.Normal, 1));

		// Row 5 is the save data reset; Return twice without A declines it, so the score survives.
		Keys("W", "Return", "Return");
		Assert.Equal(1000, Save.GetHighScore(Difficulties.Normal, 1));
		// Choosing A in the prompt confirms the reset, and reloading shows the erasure reached
		// storage.
		Keys("Return", "A", "Return");
		Assert.Equal(0, Save.GetHighScore(Difficulties.Normal, 1));
		Save.LoadAll();
		Assert.Equal(0, Save.GetHighScore(Difficulties.Normal, 1));
	}

	[Theory]
	[InlineData(false, Languages.English, "1/2", "2/2", "Help/Rules/Weapons_en")]
	[InlineData(true, Languages.Japanese, "1/4", "4/4", "Help/Training/Medals_ja")]
	public void HelpPagesFollowTheLanguageAndTheContent(bool installed, Languages language, string first, string last, string lastImage)
	{
		// Installed content adds pages, turning 2 help pages into 4.
		if (installed) { InstallContent(); }
		Save.TextLanguage = language;
		Open(OperationsHeadquartersMenu.Help);
		var help = Find<HelpWindowViewModel>();
		Assert.Equal(first, help.ViewReference.PageText);
		Assert.Equal(first, TextOf<HelpWindowHeaderPageTextView>());
		Assert.EndsWith("Steam", help.ViewReference.ImageId);
		// A on the first page wraps to the last page, and D from there wraps back to the first.
		Keys("A");
		Assert.Equal(last, help.ViewReference.PageText);
		Assert.Equal(lastImage, help.ViewReference.ImageId);
		Keys("D");
		Assert.Equal(first, help.ViewReference.PageText);
		Keys("Escape");
		Assert.False(IsOpen(help));
		Assert.Equal(OperationsHeadquartersMenu.TopMenu, Manager.ViewModelReference.MenuMode);
	}
}

