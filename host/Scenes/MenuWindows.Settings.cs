/*
 * Builds the settings and equipment windows of the menu scene. Settings makes the yes/no dialog,
 * the game and system settings with their row prototypes, and the help window. It then links them,
 * adding the key settings links only when that window is found. Weapons makes the equipment panel,
 * slot picker, weapon grid and colour picker, and calls WingDiverPreview for the background
 * preview. It links these to the settings dialog and, when they are found by name, to the quest
 * and ranking windows, so those links depend on the windows having been made earlier.
 */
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
		scene.View<DefaultSettingWindowTitleTextView>("Title", defaults, redraw);
		// Entries makes two entries with their cursor on the dialog.
		scene.Entries<DefaultSettingWindowYesNoTextView, DefaultSettingWindowCursorView>(defaults, redraw, 2);

		// Game settings: the row prototype has the title text and a meter of ten segments.
		var game = scene.Window<GameSettingWindowViewModel>("GameSettingWindowViewModel");
		game.gameObject.AddComponent<Animator>();
		var row = MenuScene.Rect("ItemProtoType", game.transform);
		scene.View<GameSettingWindowMenuTextView>("Text", game, redraw, row);
		var meter = scene.View<MeterPanelView>("MeterPanel", game, redraw, row);
		meter.gameObject.AddComponent<Animator>();
		// The meter gets maxMeter 10 and a Meter image as its prototype. The row itself becomes
		// the game window's ItemProtoType.
		meter.Set("maxMeter", 10).Set("meterProtoType", MenuScene.Rect("Meter", meter.transform).gameObject.AddComponent<Image>().gameObject);
		game.Set("ItemProtoType", row.gameObject).Set("Model", scene.Manager);
		scene.Cursor<GameSettingWindowCursorView>("Cursor", game, redraw);

		// System settings: the row prototype has the title text and the option panel with its arrows.
		var system = scene.Window<SystemSettingWindowViewModel>("SystemSettingWindowViewModel");
		system.gameObject.AddComponent<Animator>();
		// row is reused for the system window's own prototype; the game window already holds the
		// earlier row object.
		row = MenuScene.Rect("ItemProtoType", system.transform);
		scene.View<SystemSettingWindowMenuTextView>("Text", system, redraw, row);
		var item = scene.View<SystemSettingItemView>("ItemPanel", system, redraw, row);
		// The option panel carries a Value text and the left and right arrow images.
		item.Set("itemText", MenuScene.Rect("Value", item.transform).gameObject.AddComponent<Text>());
		MenuScene.Rect("LeftArrow", item.transform).gameObject.AddComponent<Image>();
		MenuScene.Rect("RightArrow", item.transform).gameObject.AddComponent<Image>();
		// One sound table a voice language (Japanese, English).
		var voices = new List<SoundMaster> { MenuScene.SoundTable(), MenuScene.SoundTable() };
		system.Set("ItemProtoType", row.gameObject).Set("SoundMasterList", voices).Set("Model", scene.Manager);
		scene.Cursor<SystemSettingWindowCursorView>("Cursor", system, redraw);

		var help = scene.Window<HelpWindowViewModel>("HelpWindowViewModel");
		help.gameObject.AddComponent<Animator>();
		scene.View<HelpWindowHeaderTitleTextView>("Title", help, redraw);
		scene.View<HelpWindowHeaderPageTextView>("Page", help, redraw);
		scene.View<HelpWindowTitleImageView>("TitleImage", help, redraw);
		scene.View<HelpWindowDescriptionTextView>("Description", help, redraw);

		// The links are made after all three windows exist. The key settings window comes from Get
		// and may be absent, in which case its three links are skipped.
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
		const MenuEvent redraw = MenuEvent.OnPropertyViewModelReferenceData;
		// The equipment panel: a row a weapon slot (title, name, level-limit warning, the quest's unused mark) and its cursor.
		var window = scene.Window<EquipmentWindowViewModel>("EquipmentWindowViewModel");
		window.gameObject.AddComponent<Animator>();
		// quests comes from Get and can be null when the quest windows were not built. It is
		// passed to the equipment window either way, and the quest links at the end are made only
		// when it is found.
		var quests = scene.Get<QuestSelectMenuViewModel>("QuestSelectMenuViewModel");
		window.Set("Model", scene.Manager).Set("questSelectMenuViewModel", quests);
		var slots = new List<Transform>();
		// There are two slots, i = 1 and 2: Item01 and Item02 at y -80 and -160, with views
		// indexed 1 and 2. These views redraw on the selected-information event.
		for (int i = 1; i <= 2; i++)
		{
			var slot = MenuScene.Rect("Item0" + i, window.transform);
			slot.anchoredPosition = new Vector2(0f, -80f * i);
			MenuScene.Index(scene.View<EquipmentTitleTextView>("Title", window, MenuEvent.OnPropertySelectedInformation, slot), i);
			MenuScene.Index(scene.View<EquipmentNameTextView>("Name", window, MenuEvent.OnPropertySelectedInformation, slot), i);
			MenuScene.Index(scene.View<EquipmentLimitTextView>("Limit", window, MenuEvent.OnPropertySelectedInformation, slot), i);
			MenuScene.Index(scene.View<ConfirmQuestMenuNoUsedWeaponImageView>("NoUsed", window, MenuEvent.OnPropertySelectedInformation, slot), i);
			slots.Add(slot);
		}
		// The equipment cursor follows the weapon list's selected-item event. ItemProtoType and
		// Item01 are both the first slot.
		scene.Cursor<EquipmentCursorView>("Cursor", window, MenuEvent.OnPropertyEquipmentWeaponListSelectedItem)
			.Set("ItemProtoType", slots[0]).Set("Item01", slots[0]).Set("Item02", slots[1]);

		// The slot picker: a row a weapon (title, name, level), the colour row, and its cursor.
		var place = scene.Window<EquipmentPlaceWindowViewModel>("EquipmentPlaceWindowViewModel");
		place.gameObject.AddComponent<Animator>();
		place.Set("Model", scene.Manager);
		// Clearing the list for reuse leaves the cursor above unaffected, because it was handed
		// the slot transforms, not the list.
		slots.Clear();
		// There are three rows, i = 0 to 2: Item01 to Item03 at y 0, -80 and -160. Rows 0 and 1
		// get title, name and level views indexed 0 and 1. Row 2 gets only the colour-select title
		// and no index.
		for (int i = 0; i < 3; i++)
		{
			var slot = MenuScene.Rect("Item0" + (i + 1), place.transform);
			slot.anchoredPosition = new Vector2(0f, -80f * i);
			slots.Add(slot);
			if (i == 2) { scene.View<EquipmentPlaceColorSelectTitleView>("Title", place, redraw, slot); continue; }
			MenuScene.Index(scene.View<EquipmentPlaceTitleView>("Title", place, redraw, slot), i);
			MenuScene.Index(scene.View<EquipmentPlaceNameView>("Name", place, redraw, slot), i);
			MenuScene.Index(scene.View<EquipmentPlaceLevelView>("Level", place, redraw, slot), i);
		}
		scene.Cursor<EquipmentPlaceCursorViwe>("Cursor", place, redraw)
			.Set("ItemProtoType", slots[0]).Set("Item01", slots[0]).Set("Item02", slots[1]).Set("Item03", slots[2]);

		// The weapon list: a grid (in its viewport) with a header and a row prototype, cloned a genre a column,
		// its cursor, and the chosen weapon's details.
		var weapons = scene.Window<WeaponSelectViewModel>("WeaponSelectViewModel");
		weapons.gameObject.AddComponent<Animator>();
		var viewport = MenuScene.Rect("Viewport", weapons.transform);
		var grid = MenuScene.Rect("ItemPanel", viewport).gameObject.AddComponent<GridLayoutGroup>();
		// Cells are 300 by 60 inside the viewport. The header and item lines are prototypes, each
		// a WeaponItemManager with its texts, and they redraw on the list-initialise event.
		grid.cellSize = new Vector2(300f, 60f);
		var header = MenuScene.Rect("HeaderLine", grid.transform).gameObject.AddComponent<WeaponItemManager>();
		scene.View<WeaponHeaderNameTextView>("Name", weapons, MenuEvent.OnPropertyWeaponListInitialize, header.transform);
		scene.View<WeaponHeaderLevelTextView>("Level", weapons, MenuEvent.OnPropertyWeaponListInitialize, header.transform);
		var line = MenuScene.Rect("ItemLine", grid.transform).gameObject.AddComponent<WeaponItemManager>();
		scene.View<WeaponItemNameTextView>("Name", weapons, MenuEvent.OnPropertyWeaponListInitialize, line.transform);
		scene.View<WeaponItemPanelLvelTextView>("Level", weapons, MenuEvent.OnPropertyWeaponListInitialize, line.transform);
		scene.View<WeaponItemPanelNewTextView>("New", weapons, MenuEvent.OnPropertyWeaponListInitialize, line.transform);
		scene.View<WeapomItemNotUsePanelView>("NotUse", weapons, MenuEvent.OnPropertyWeaponListInitialize, line.transform);
		var vertical = MenuScene.Rect("Vertical", weapons.transform).gameObject.AddComponent<Scrollbar>();
		var horizontal = MenuScene.Rect("Horizontal", weapons.transform).gameObject.AddComponent<Scrollbar>();
		weapons.Set("ItemPanel", grid.gameObject).Set("Model", scene.Manager)
			.Set("HeaderLinePrototype", header.gameObject).Set("ItemLinePrototype", line.gameObject)
			.Set("ScrollbarVirtical", vertical).Set("ScrollbarHorizontal", horizontal);
		// The cell manager sits on the grid and gets the same two scrollbars as the view model,
		// CellViewRowMax 3 and CellViewColMax 8. It is observed with the weapon view model.
		scene.Observe(grid.gameObject.AddComponent<CellPanelManager>().Set("weaponSelectManager", weapons).Set("viewPort", viewport.gameObject)
			.Set("ScrollbarVertical", vertical).Set("ScrollbarHorizon", horizontal).Set("CellViewRowMax", 3).Set("CellViewColMax", 8), weapons);
		// The cursor sits in the viewport and gets the grid as its cells.
		scene.Cursor<WeaponItemCursorView>("Cursor", weapons, MenuEvent.OnPropertyWeaponListSelectedItem, viewport).Set("cells", grid);
		var detail = MenuScene.Rect("Detail", weapons.transform);
		scene.View<WeaponImageView>("Image", weapons, MenuEvent.OnPropertyWeaponListSelectedItem, detail);
		scene.View<DetailNameTextView>("Name", weapons, MenuEvent.OnPropertyWeaponListSelectedItem, detail);
		scene.View<DetailLevelTextView>("Level", weapons, MenuEvent.OnPropertyWeaponListSelectedItem, detail);
		scene.View<DetailScoreWeightTextView>("ScoreWeight", weapons, MenuEvent.OnPropertyWeaponListSelectedItem, detail);
		scene.View<DetailDescriptionTextView>("Description", weapons, MenuEvent.OnPropertyWeaponListSelectedItem, detail);
		// The two condition texts redraw on the general event, while the other detail views follow
		// the selected item. The two performance texts are indexed 0 and 1.
		scene.View<DetailConditionLevelTextView>("ConditionLevel", weapons, redraw, detail);
		scene.View<DetailConditionScoreWeightTextView>("ConditionScoreWeight", weapons, redraw, detail);
		scene.View<DetailStatusView>("Status", weapons, MenuEvent.OnPropertyWeaponListSelectedItem, detail);
		for (int i = 0; i < 2; i++) { MenuScene.Index(scene.View<DetailPerformanceTextView>("Performance" + i, weapons, MenuEvent.OnPropertyWeaponListSelectedItem, detail), i); }

		// Colours: two palettes, each with a swatch prototype at ColorPalettePanel/ColorPanelProtoType/ColorPanel,
		// their action texts, the default row and the two colours now chosen.
		var colors = scene.Window<ColorSelectWindowViewModel>("ColorSelectWindowViewModel");
		colors.gameObject.AddComponent<Animator>();
		var palettes = new List<GameObject>();
		// One cursor image is shared: both palettes' swatches and the default row all receive it
		// as colorCursorObject.
		var cursor = MenuScene.Rect("ColorCursor", colors.transform).gameObject;
		cursor.AddComponent<Image>();
		// There are two palettes, Pallet0 and Pallet1. Each gets a swatch at
		// ColorPalettePanel/ColorPanelProtoType/ColorPanel with a CoverPanel, and an Action text
		// indexed i. A NowColor view is also made on the window itself, indexed i under the key
		// Index.
		for (int i = 0; i < 2; i++)
		{
			var palette = MenuScene.Rect("Pallet" + i, colors.transform);
			var swatch = MenuScene.Rect("ColorPanel", MenuScene.Rect("ColorPanelProtoType", MenuScene.Rect("ColorPalettePanel", palette)));
			swatch.gameObject.AddComponent<ColorPanelView>().Set("ViewModelObject", colors).Set("colorCursorObject", cursor);
			MenuScene.Rect("CoverPanel", swatch);
			palettes.Add(palette.gameObject);
			MenuScene.Index(scene.View<ColorSelectWindowActionTextView>("Action", colors, redraw, palette), i);
			MenuScene.Index(scene.View<ColorSelectNowColorPanelView>("NowColor" + i, colors, redraw), i, "Index");
		}
		// The palette objects are handed over as one list in creation order, Pallet0 first.
		colors.Set("ColorPalletPanelPrototype", palettes);
		scene.View<ColorSelectWindowNowColorTextView>("NowColorText", colors, redraw);
		var defaultRow = scene.View<ColorSelectDefaultPanelView>("DefaultPanel", colors, redraw).Set("colorCursorObject", cursor);
		MenuScene.Rect("EffectPanel", MenuScene.Rect("CursorPanel", defaultRow.transform));
		scene.View<ColorSelectWindowDefaultTextView>("Text", colors, redraw, defaultRow.transform);
		WingDiverPreview(scene);

		// defaults is the dialog made by Settings. The quest links run only when quests was found,
		// and the board link runs only when the ranking board exists.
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

	/// <summary>
	/// The background with the wing diver preview: MenuRoot/BGLayer/BGRoot (its "ViewPanel" shown
	/// while open) holds the "RawImage" the preview is drawn into and the preview's view model, whose
	/// WingDiver has a point light and the model "NPC_WD" (a weapon model a weapon type, the colours).
	/// </summary>
	static void WingDiverPreview(MenuScene scene)
	{
		// BGRoot is a window under a BGLayer child of the scene root. The preview window sits
		// inside its ViewPanel, beside the RawImage.
		var background = scene.Window<BGViewModel>("BGRoot", MenuScene.Rect("BGLayer", scene.Root.transform));
		var panel = MenuScene.Rect("ViewPanel", background.transform);
		MenuScene.Rect("RawImage", panel).gameObject.AddComponent<RawImage>();
		var preview = scene.Window<WingDiverViewModel>("WingDiverViewModel", panel);
		var diver = MenuScene.Rect("WingDiver", preview.transform);
		MenuScene.Rect("Point light", diver).gameObject.AddComponent<Light>();
		var model = MenuScene.Rect("NPC_WD", diver).gameObject;
		// The model's SkinnedMeshRenderer gets three new materials.
		model.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material(), new Material(), new Material() };
		// Eight empty weapon objects, Weapon0 to Weapon7, go to WeaponChanger as one array.
		// ColorChange is set to use the common data colour.
		var weaponModels = new GameObject[8];
		for (int i = 0; i < weaponModels.Length; i++) { weaponModels[i] = MenuScene.Rect("Weapon" + i, model.transform).gameObject; }
		model.AddComponent<WeaponChanger>().Set("weapons", weaponModels);
		model.AddComponent<ColorChange>().useCommonDataColor = true;
		preview.Set("WingDiverObject", diver.gameObject);
		scene.View<WingDiverView>("View", preview, MenuEvent.OnPropertyViewModelReferenceData);
	}
}
