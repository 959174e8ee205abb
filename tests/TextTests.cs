/*
 * Checks that menu texts and TextData labels show the language chosen in the save data or set on
 * the text manager, and that they follow a change. The first test goes through the key settings
 * view model. The second builds a TextManager with its table and makes labels with Label.
 */
using Gartefen.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Entry = KeySettingWindowViewModel.ViewReferenceData.KeySettingMenu;

public class TextTests : EngineTest
{
	[Fact]
	public void MenuTextsFollowTheSavedLanguage()
	{
		Singleton<SaveData>.Instance.TextLanguage = Languages.Japanese;
		KeySettingPlace.Build();
		KeySettingPlace.Manager.Notify(MenuEvent.OnEventKeySettingMenuOpen, 0);
		Assert.Equal("攻撃", KeySettingPlace.RowText<KeySettingWindowActionTextView>(Entry.Attack));
		Assert.Equal("割り当てるボタンを押してください", KeySettingPlace.KeyInput.ViewReference.DescriptionText);
		Assert.Equal("初期設定に戻す", KeySettingPlace.RowText<KeySettingWindowActionTextView>(Entry.DEFAULT));

		// Setting the view model's language and reopening re-reads the texts and also writes the
		// language to the save data.
		KeySettingPlace.Manager.ViewModelReference.Language = Languages.Chinese;
		KeySettingPlace.Manager.Notify(MenuEvent.OnEventKeySettingMenuOpen, 0);
		Assert.Equal("攻击", KeySettingPlace.RowText<KeySettingWindowActionTextView>(Entry.Attack));
		Assert.Equal(Languages.Chinese, Singleton<SaveData>.Instance.TextLanguage);
	}

	[Fact]
	public void TextDataShowsTheManagersLanguageAndRefreshesOnUpdateAllText()
	{
		// Kept inactive until its table is set, so the manager starts with the table in place.
		var managerObject = GameData.Inactive("TextManager");
		var manager = managerObject.AddComponent<TextManager>();
		manager.TextMaster = GameData.Table<TextMaster>("TextMaster");
		managerObject.SetActive(true);
		var shown = Label("KeySettingMenu/Boost", true);
		var hidden = Label("KeySettingMenu/Pause", false);
		var missing = Label("No/Such", true);
		Assert.Equal("ブースト", shown.text);
		// An unknown ID yields a not-found message instead of an empty text.
		Assert.Equal("Id No/Such Not Found", missing.text);

		TextManager.Instance.Language = Languages.English;
		Assert.Equal("Boost", shown.text);
		// An inactive label is not refreshed on a language change; it reads the English text only
		// once activated.
		Assert.Equal("", hidden.text);
		hidden.gameObject.SetActive(true);
		Assert.Equal("Pause", hidden.text);
		// An explicit language argument overrides the manager's current language.
		Assert.Equal("加速", manager.GetText("KeySettingMenu/Boost", Languages.Chinese));

		// A text manager without its table removes itself.
		var bare = new GameObject("Bare");
		bare.AddComponent<TextManager>();
		EngineLoop.Step();
		Assert.True(bare == null);
		Assert.Same(manager, TextManager.Instance);
	}

	/// <summary>
	/// The id is set while the object is inactive, so an active label reads its text only once its
	/// id is known.
	/// </summary>
	static Text Label(string id, bool active)
	{
		var go = GameData.Inactive(id);
		go.AddComponent<TextData>().Set("id", id);
		if (active) { go.SetActive(true); }
		return go.GetComponent<Text>();
	}
}
