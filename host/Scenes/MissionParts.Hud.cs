using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission HUD on MissionCommon:Canvas, as the scene holds it: ShootingUI and ShootingUICombo on
/// the canvas (with the combo timer, ComboController), the call window (FullHD/Call), the item and
/// rescue pop-ups and the quest panels.
/// </summary>
public static partial class MissionParts
{
	static void Hud(MissionScene s)
	{
		if (s.Name != "MissionCommon") { return; }
		var canvas = s.Canvas.gameObject;
		var hud = s.FullHD;
		// the mission number the HUD reads (the stage scenes hold one too)
		canvas.AddComponent<SceneSet>().MissionNo = s.MissionNo;

		// status panel: armour, energy, charge, weapons, scores, boost
		var panel = HudParts.Rect("Status", hud).gameObject;
		var weapon = HudParts.Rect("Weapon", panel.transform);
		var comboObject = HudParts.Rect("Combo", panel.transform).gameObject;
		var fadePanel = HudParts.Add<Image>("FadePanel", hud);
		fadePanel.color = Color.clear;
		var ui = canvas.AddComponent<ShootingUI>();
		ui.Set("status", s.GameStatus).Set("questGameStatus", s.QuestGameStatus)
			.Set("armor", HudParts.Add<Text>("Armor", panel.transform)).Set("maxArmor", HudParts.Add<Text>("MaxArmor", panel.transform))
			.Set("energy", HudParts.Add<Text>("Energy", panel.transform))
			.Set("armorGauge", HudParts.Add<Slider>("ArmorGauge", panel.transform)).Set("armorGaugeBar", HudParts.Add<Image>("ArmorBar", panel.transform))
			.Set("energyGauge", HudParts.Add<Slider>("EnergyGauge", panel.transform)).Set("energyGaugeBar", HudParts.Add<Image>("EnergyBar", panel.transform))
			.Set("chargeGauge", HudParts.Add<Slider>("ChargeGauge", panel.transform))
			.Set("armorAlert", HudParts.Add<Blink>("ArmorAlert", panel.transform)).Set("energyAlert", HudParts.Add<Blink>("EnergyAlert", panel.transform))
			.Set("weapon", HudParts.Add<Text>("WeaponName", weapon)).Set("weaponImage", HudParts.Add<Image>("WeaponImage", weapon))
			.Set("weapon2", HudParts.Add<Text>("WeaponName2", weapon)).Set("weaponImage2", HudParts.Add<Image>("WeaponImage2", weapon))
			.Set("weaponImages", HudParts.Sprites("Weapon", 8))
			.Set("lowArmorColor", new Gradient()).Set("lowEnergyColor", new Gradient()).Set("emargencyColor", new Gradient()).Set("gaugeColor", Color.white)
			.Set("score", HudParts.Number("Score", panel.transform, 10)).Set("highScore", HudParts.Number("HighScore", panel.transform, 10))
			.Set("boost", HudParts.Clips("Boost", panel.transform, "BoostON", "BoostOFF"))
			.Set("ComboObject", comboObject).Set("ButtonUsages", new GameObject[0])
			.Set("hideEventObject", new[] { panel }).Set("deactiveEventObject", new GameObject[0])
			.Set("callController", HudParts.Call(canvas.transform.Find("FullHD/Call").gameObject))
			.Set("fadePanel", fadePanel).Set("damageFlash", HudParts.Add<Image>("DamageFlash", hud, false))
			.Set("boostFlash", HudParts.Add<Image>("BoostFlash", hud, false))
			.Set("skip", HudParts.Rect("Skip", hud).gameObject).Set("next", HudParts.Rect("Next", hud).gameObject)
			.Set("missionClear", HudParts.Rect("MissionClear", hud, false).gameObject).Set("missionFailed", HudParts.Rect("MissionFailed", hud, false).gameObject);

		// boss life gauge: bar colours by phase
		var boss = HudParts.Add<Slider>("BossLifeGauge", hud, false);
		HudParts.Clips(boss.gameObject, "BossGaugeAppear");
		ui.Set("bossLifeGauge", boss).Set("bossLifeGaugeBar", HudParts.Add<Image>("Bar", boss.transform))
			.Set("bossNextLifeGagueBar", HudParts.Add<Image>("NextBar", boss.transform))
			.Set("bossGougeColors", new[] { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta });

		// shoot-up time: timer, bonus, kills and the reward slots (a child per item kind)
		var shootUp = HudParts.Clips("ShootUpTime", hud, "ShootUpTimeSuccess", "ShootUpTimeSuccessEnd");
		var rewards = new Transform[3];
		for (int i = 0; i < rewards.Length; i++)
		{
			rewards[i] = HudParts.Clips("Reward" + i, shootUp.transform, "SUTReward").transform;
			for (int k = 0; k < 5; k++) { HudParts.Rect(((ItemTypes)k).ToString(), rewards[i], false); }
			HudParts.Add<Text>("Label", rewards[i]);
		}
		ui.Set("shootUpTime", shootUp.gameObject).Set("shootUpTimeTime", HudParts.Add<Text>("Time", shootUp.transform))
			.Set("shootUpTimeBonus", HudParts.Outlined("Bonus", shootUp.transform)).Set("shootUpKillCount", HudParts.Outlined("Kill", shootUp.transform))
			.Set("shootUpReward", rewards);

		// combo: the count displays (the last one shows from level 1) and the multipliers
		var combos = new ImageNum[3];
		for (int i = 0; i < combos.Length; i++) { combos[i] = HudParts.Number("Combo" + i, comboObject.transform, 4); }
		HudParts.Clips(combos[2].gameObject, "ComboLevel");
		var multiply = new[] { HudParts.Number("Multiply", comboObject.transform, 1), HudParts.Number("MultiplyLevel", comboObject.transform, 1) };
		HudParts.Clips(multiply[1].gameObject, "ComboMultiply");
		canvas.AddComponent<ShootingUICombo>().Set("status", s.GameStatus).Set("combo", combos).Set("comboMultiply", multiply)
			.Set("multiplyColors", new[] { Color.white, Color.yellow, Color.green, Color.cyan, Color.red }).Set("multiplyMark", HudParts.Add<Image>("Mark", comboObject.transform));
		// the combo timer: its mask slides off the bar as the combo's time runs out
		var timer = HudParts.Rect("ComboTimer", comboObject.transform);
		timer.sizeDelta = new Vector2(200f, 10f);
		var mask = HudParts.Rect("Mask", timer);
		timer.gameObject.AddComponent<ComboController>().Set("mask", mask).Set("image", HudParts.Rect("Image", mask)).Set("status", s.GameStatus).Set("ui", ui);

		// quest panels: progress, time, the start screen, clear and failed, the fade
		var questUI = HudParts.Add<CanvasGroup>("QuestUI", hud);
		var bar = HudParts.Add<Slider>("ProgressBar", questUI.transform);
		HudParts.Clips("Gage", bar.transform, "Training_ProgressBar_Gage2");
		var time = HudParts.Rect("Time", questUI.transform, false);
		HudParts.Add<Text>("Text", time);
		var start = HudParts.Rect("QuestStart", hud, false);
		var startUI = start.gameObject.AddComponent<QuestStartUI>();
		var tween = HudParts.Rect("Log", start);
		tween.localPosition = new Vector3(-1920f, 0f, 0f);
		startUI.Set("trainingLog", HudParts.Add<CanvasGroup>("TrainingLog", tween)).Set("startButton", HudParts.Rect("StartButton", tween, false).gameObject)
			.Set("anim", new[] { HudParts.Clips(start.gameObject, "MenuAppear", "MenuDisappear"), HudParts.Clips("Line", tween, "MenuItemNormal") })
			.Set("tweenObj", tween.gameObject).Set("DescriptionTextObj", HudParts.Rect("Description", tween, false).gameObject);
		var fade = HudParts.Add<Fade>("QuestStartFade", hud);
		fade.gameObject.AddComponent<FadeImage>();
		ui.Set("questUI", questUI.gameObject).Set("questProgressBar_Gauge", bar).Set("questProgressBar_Gauge_EffectImage", HudParts.Add<Image>("Effect", bar.transform))
			.Set("questUIImageObj_Progerss", HudParts.Add<Text>("Progress", questUI.transform).gameObject).Set("QuestUIImageObj_Time", time.gameObject)
			.Set("questStartUI", start.gameObject).Set("questStartTitleText", HudParts.Add<Text>("Title", tween)).Set("questDescriptionText", HudParts.Add<Text>("DescriptionText", tween))
			.Set("hideUI", new GameObject[0]).Set("noWeaponObj", new[] { weapon.gameObject }).Set("fade", fade)
			.Set("questClear", HudParts.Rect("QuestClear", hud, false).gameObject).Set("questFailed", HudParts.Rect("QuestFailed", hud, false).gameObject);

		// pop-ups of items taken (a receiver of the game's events) and of rescues
		var items = HudParts.Rect("ItemInfo", hud);
		HudParts.Popups(items, 3);
		items.gameObject.AddComponent<ItemInfoManager>();
		s.GameStatus.EventReciever.Add(items.gameObject);
		var rescues = HudParts.Rect("QuestInfo", hud);
		HudParts.Popups(rescues, 1);
		s.QuestGameStatus.Set("infoManager", rescues.gameObject.AddComponent<QuestInfoManager>());
	}
}

/// <summary>The HUD's building blocks (UI objects under a parent, numbers, legacy clips).</summary>
public static class HudParts
{
	public static RectTransform Rect(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return (RectTransform)go.transform;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Rect(name, parent, active).gameObject.AddComponent<T>();
	}

	/// <summary>An EDFText: its outline Text and the shown Text (child "Text"), then a child Text "Value" (index 1).</summary>
	public static EDFText Outlined(string name, Transform parent)
	{
		var rect = Rect(name, parent);
		rect.gameObject.AddComponent<Text>();
		Add<Text>("Text", rect);
		Add<Text>("Value", rect);
		return rect.gameObject.AddComponent<EDFText>();
	}

	/// <summary>An ImageNum with its digit images (sprites named 0..9 and -).</summary>
	public static ImageNum Number(string name, Transform parent, int digits)
	{
		var rect = Rect(name, parent);
		for (int i = 0; i < digits; i++) { Add<Image>("Digit" + i, rect); }
		var number = rect.gameObject.AddComponent<ImageNum>();
		for (int d = 0; d <= 9; d++) { number.Set("_" + d, new Sprite { name = d.ToString() }); }
		number.Set("_Minus", new Sprite { name = "-" });
		return number;
	}

	public static Sprite[] Sprites(string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) { sprites[i] = new Sprite { name = name + i }; }
		return sprites;
	}

	/// <summary>A legacy Animation holding the clips (0.5 s each).</summary>
	public static Animation Clips(GameObject go, params string[] clips)
	{
		var anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		foreach (var name in clips) { anim.AddClip(new AnimationClip(name, 0.5f), name); }
		anim.clip = anim.GetClip(clips[0]);
		return anim;
	}

	public static Animation Clips(string name, Transform parent, params string[] clips)
	{
		return Clips(Rect(name, parent).gameObject, clips);
	}

	/// <summary>The call window: message, caller, face and its open/change/close clips.</summary>
	public static CallController Call(GameObject go)
	{
		if (go.GetComponent<RectTransform>() == null) { go.AddComponent<RectTransform>(); }
		Clips(go, "OpenCall", "ChangeCall", "CloseCall");
		return go.AddComponent<CallController>().Set("message", Add<Text>("Message", go.transform)).Set("callerName", Add<Text>("Name", go.transform))
			.Set("face", Add<Image>("Face", go.transform)).Set("faceImages", Sprites("Face", 8));
	}

	/// <summary>A pool of pop-ups; each holds one child a kind (the first with a number).</summary>
	public static void Popups(Transform parent, int kinds)
	{
		for (int i = 0; i < 4; i++)
		{
			var popup = Rect("Popup", parent);
			for (int k = 0; k < kinds; k++)
			{
				var kind = Rect("Kind" + k, popup);
				kind.gameObject.AddComponent<Image>();
				if (k == 0) { Number("Value", kind, 3); }
			}
		}
	}
}
