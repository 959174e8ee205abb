using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings windows (game settings with their volume meters, system settings, help, the yes/no
/// dialog) and the equipment windows (equipment panel, slot picker, weapon list, colours) of the
/// MenuManager scene.
/// </summary>
public static partial class MenuWindows
{
	static void Settings(MenuScene scene)
	{
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		var defaults = scene.Window<DefaultSettingWindowViewModel>("DefaultSettingWindowViewModel");
		defaults.gameObject.AddComponent<Animator>();

		// Game settings: the row prototype has the title text and a meter of ten segments.
		var game = scene.Window<GameSettingWindowViewModel>("GameSettingWindowViewModel");
		game.gameObject.AddComponent<Animator>();
		var row = MenuScene.Rect("ItemProtoType", game.transform);
		scene.View<GameSettingWindowMenuTextView>("Text", game, redraw, row);
		var meter = scene.View<MeterPanelView>("MeterPanel", game, redraw, row);
		meter.gameObject.AddComponent<Animator>();
		meter.Set("maxMeter", 10).Set("meterProtoType", MenuScene.Rect("Meter", meter.transform).gameObject.AddComponent<Image>().gameObject);
		game.Set("ItemProtoType", row.gameObject).Set("Model", scene.Manager);

		// System settings: the row prototype has the title text and the option panel with its arrows.
		var system = scene.Window<SystemSettingWindowViewModel>("SystemSettingWindowViewModel");
		system.gameObject.AddComponent<Animator>();
		row = MenuScene.Rect("ItemProtoType", system.transform);
		scene.View<SystemSettingWindowMenuTextView>("Text", system, redraw, row);
		var item = scene.View<SystemSettingItemView>("ItemPanel", system, redraw, row);
		item.Set("itemText", MenuScene.Rect("Value", item.transform).gameObject.AddComponent<Text>());
		MenuScene.Rect("LeftArrow", item.transform).gameObject.AddComponent<Image>();
		MenuScene.Rect("RightArrow", item.transform).gameObject.AddComponent<Image>();
		// One sound table a voice language (Japanese, English).
		var voices = new List<SoundMaster> { MenuScene.SoundTable(), MenuScene.SoundTable() };
		system.Set("ItemProtoType", row.gameObject).Set("SoundMasterList", voices).Set("Model", scene.Manager);

		scene.Window<HelpWindowViewModel>("HelpWindowViewModel").gameObject.AddComponent<Animator>();

		scene.Observe(defaults, game, system);
		scene.Observe(game, defaults);
		scene.Observe(system, defaults, scene.GeneralWindow);
		scene.Observe(scene.GeneralWindow, system);
		var keys = scene.Get<KeySettingWindowViewModel>("KeySettingWindowViewModel");
		if (keys != null)
		{
			scene.Observe(keys, game, defaults);
			scene.Observe(game, keys);
			scene.Observe(defaults, keys);
		}
	}

	static void Weapons(MenuScene scene)
	{
		var window = scene.Window<EquipmentWindowViewModel>("EquipmentWindowViewModel");
		window.gameObject.AddComponent<Animator>();
		var quests = scene.Get<QuestSelectMenuViewModel>("QuestSelectMenuViewModel");
		window.Set("Model", scene.Manager).Set("questSelectMenuViewModel", quests);

		var place = scene.Window<EquipmentPlaceWindowViewModel>("EquipmentPlaceWindowViewModel");
		place.gameObject.AddComponent<Animator>();
		place.Set("Model", scene.Manager);

		// The weapon list: a grid with a header and a row prototype, cloned a genre a column.
		var weapons = scene.Window<WeaponSelectViewModel>("WeaponSelectViewModel");
		weapons.gameObject.AddComponent<Animator>();
		var grid = MenuScene.Rect("ItemPanel", weapons.transform).gameObject.AddComponent<GridLayoutGroup>();
		weapons.Set("ItemPanel", grid.gameObject).Set("Model", scene.Manager)
			.Set("HeaderLinePrototype", MenuScene.Rect("HeaderLine", grid.transform).gameObject.AddComponent<WeaponItemManager>().gameObject)
			.Set("ItemLinePrototype", MenuScene.Rect("ItemLine", grid.transform).gameObject.AddComponent<WeaponItemManager>().gameObject)
			.Set("ScrollbarVirtical", MenuScene.Rect("Vertical", weapons.transform).gameObject.AddComponent<Scrollbar>())
			.Set("ScrollbarHorizontal", MenuScene.Rect("Horizontal", weapons.transform).gameObject.AddComponent<Scrollbar>());

		// Colours: two palettes, each with a swatch prototype at ColorPalettePanel/ColorPanelProtoType/ColorPanel.
		var colors = scene.Window<ColorSelectWindowViewModel>("ColorSelectWindowViewModel");
		colors.gameObject.AddComponent<Animator>();
		var palettes = new List<GameObject>();
		var cursor = MenuScene.Rect("ColorCursor", colors.transform).gameObject;
		for (int i = 0; i < 2; i++)
		{
			var palette = MenuScene.Rect("Pallet" + i, colors.transform);
			var swatch = MenuScene.Rect("ColorPanel", MenuScene.Rect("ColorPanelProtoType", MenuScene.Rect("ColorPalettePanel", palette)));
			swatch.gameObject.AddComponent<ColorPanelView>().Set("ViewModelObject", colors).Set("colorCursorObject", cursor);
			MenuScene.Rect("CoverPanel", swatch);
			palettes.Add(palette.gameObject);
		}
		colors.Set("ColorPalletPanelPrototype", palettes);

		var defaults = scene.Get<DefaultSettingWindowViewModel>("DefaultSettingWindowViewModel");
		scene.Observe(place, weapons, colors);
		scene.Observe(weapons, place, window);
		scene.Observe(colors, place, defaults);
		scene.Observe(defaults, colors);
		scene.Observe(scene.Footer, colors);
		if (quests != null)
		{
			scene.Observe(place, quests);
			scene.Observe(window, quests, place);
			scene.Observe(quests, place);
			scene.Observe(scene.Get<ConfirmQuestMenuViewRootManager>("ConfirmQuestMenuViewRootManager"), place);
		}
		var board = scene.Get<RankingWindowViewModel>("RankingWindowViewModel");
		if (board != null) { scene.Observe(window, board); }
	}
}
