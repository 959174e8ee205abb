/*
 * Drives the mission HUD from a stage with three stationary targets and checks what it shows.
 * LoadTargets loads stage 1 with the Targets script and waits until play is Normal and the HUD is
 * visible, so each test starts from there. Tests then act through Status or shots and read HUD
 * objects under Scene.FullHD by path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Mission HUD: ShootingUI, ShootingUICombo and ItemInfoManager following the game's events.</summary>
public class HudTests : StageTest
{
	/// <summary>
	/// Adds only to the MissionCommon scene: a Normal state at frame 1 and three targets along z =
	/// 8 at x = -3, 0 and 3 (i * 3 - 3 for i = 0, 1, 2).
	/// </summary>
	static void Targets(MissionScene s)
	{
		if (s.Name != "MissionCommon") { return; }
		Actors.Commands(s, 0, Mission.State(1, GameStates.Normal));
		for (int i = 0; i < 3; i++) { Actors.Target(s, "Target" + i, 0, new Vector3(i * 3 - 3, 0, 8), 60 * 60); }
	}

	T Get<T>(string path) where T : Component { return Scene.FullHD.Find(path).GetComponent<T>(); }

	void LoadTargets()
	{
		Load(1, Targets);
		// Fails after 120 frames if the stage never reaches Normal with the HUD shown.
		StepUntil(() => Status.State == GameStates.Normal && Hud.IsUIVisible, 60 * 2);
	}

	[Fact]
	public void TheHudFollowsScoreComboAndDamage()
	{
		LoadTargets();
		Assert.Equal("100", Get<Text>("Status/MaxArmor").text);
		Assert.Equal("100 %", Get<Text>("Status/Energy").text);

		foreach (var target in Object.FindObjectsOfType<TargetObject>()) { Shoot(target); }
		EngineLoop.Step();
		Assert.Equal(150, Get<ImageNum>("Status/Score").Value);
		Assert.Equal(2, Get<ImageNum>("Status/Combo/Combo0").Value);
		Assert.True(Get<ImageNum>("Status/Combo/Multiply").gameObject.activeSelf);
		var comboTimer = Get<RectTransform>("Status/Combo/ComboTimer/Mask");
		Assert.InRange(comboTimer.anchoredPosition.x, 0f, 10f);

		Status.Damage(30);
		var flash = Get<Image>("DamageFlash");
		Assert.True(flash.gameObject.activeSelf);
		EngineLoop.RunSeconds(0.3f);
		Assert.Equal(70f, Get<Slider>("Status/ArmorGauge").value);
		Assert.Equal("70", Get<Text>("Status/Armor").text);
		Assert.False(Get<ImageNum>("Status/Combo/Multiply").gameObject.activeSelf);
		// Once the damage has ended the combo, the timer mask sits at 200, not in the 0 to 10
		// range seen while the combo ran.
		Assert.Equal(200f, comboTimer.anchoredPosition.x);
		EngineLoop.RunSeconds(0.3f);
		Assert.False(flash.gameObject.activeSelf);
	}

	[Fact]
	public void ASecondHitFlashesForItsWholeFade()
	{
		LoadTargets();
		var flash = Get<Image>("DamageFlash");
		Status.Damage(10);
		EngineLoop.RunSeconds(0.3f);
		// This hit lands while the first flash still fades, and the flash stays on 0.6 s after the
		// first hit, when a lone hit's flash is already off in the test above.
		Status.Damage(10);
		EngineLoop.RunSeconds(0.3f);
		Assert.True(flash.gameObject.activeSelf);
		Assert.True(flash.color.a > 0f);
		EngineLoop.RunSeconds(0.3f);
		Assert.False(flash.gameObject.activeSelf);
	}

	[Fact]
	public void AnItemTakenPopsUpWhatItGave()
	{
		LoadTargets();
		Status.Damage(50);
		Status.GetItem(ItemTypes.Recovery, Scene.Player.transform.position);
		var popup = Scene.FullHD.Find("ItemInfo").Cast<Transform>().Single(p => p.gameObject.activeSelf);
		Assert.True(popup.GetChild(0).gameObject.activeSelf);
		Assert.False(popup.GetChild(1).gameObject.activeSelf);
		Assert.Equal(20, popup.GetComponentInChildren<ImageNum>().Value);
		// 50 damage leaves 50 armour, and the recovery of 20 brings it to 70.
		Assert.Equal(70f, Status.Armor);
		EngineLoop.RunSeconds(1.6f);
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void APopupThatShowedArmourShowsARecoveryWhenItComesBack()
	{
		LoadTargets();
		Status.Damage(80);
		Status.GetItem(ItemTypes.Armor, Scene.Player.transform.position);
		EngineLoop.RunSeconds(1.6f);
		// the pool of four hands the armour pop-up out again on the fourth recovery
		for (int i = 0; i < 4; i++) { Status.GetItem(ItemTypes.Recovery, Scene.Player.transform.position); }
		var popups = Scene.FullHD.Find("ItemInfo").Cast<Transform>().Where(p => p.gameObject.activeSelf).ToList();
		Assert.Equal(4, popups.Count);
		Assert.All(popups, p => Assert.Equal(20, p.GetComponentInChildren<ImageNum>().Value));
	}
}
