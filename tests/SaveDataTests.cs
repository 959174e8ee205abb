/*
 * Tests for SaveData and SaveDataUtility that write data out, read it back and compare. The
 * SaveData tests set values on the shared singleton, call SaveAll, then load into a new instance,
 * so each value must survive the files under SaveDir and not just memory. Other tests cover
 * ordering and range rules, first-run defaults, the backup copy and refused loads. The
 * SaveDataUtility tests convert older versions through field attributes, and use PlayerPrefs and
 * encryption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameUtilities;
using UnityEngine;
using Xunit;

public class SaveDataTests : EngineTest
{
	/// <summary>
	/// Built from DataPath in EngineTest, so every file checked here sits under the engine's data
	/// folder.
	/// </summary>
	string SaveDir { get { return Path.Combine(DataPath, "SaveData"); } }

	[Fact]
	public void SaveAllThenLoadAllInAFreshInstanceGivesEverythingBack()
	{
		var sd = Singleton<SaveData>.Instance;
		sd.SetProgress(Difficulties.Hard, 3, Periods.boss);
		sd.SetHighScore(Difficulties.Hard, 3, 12345);
		sd.SetHighScore(Difficulties.Hard, 0, 99999);
		sd.GiveWeapon(3001);
		sd.SetWeaponState(1001, SaveData.WeaponStates.notUse);
		sd.Weapon1ID = 3001;
		sd.Armor = 180;
		sd.SetQuestLevelState(2, SaveData.QuestLevelStates.selected);
		sd.SetQuestProgress(5, QuestProgress.QuestClear);
		sd.SetQuestWeaponMedalProgress(5, QuestProgress.QuestClear);
		sd.SetWeaponMedalAnimation(5, true);
		sd.Color1 = new Color(1f, 0f, 0.5f);
		sd.BgmVolume = 0.3f;
		sd.VoiceVolume = 0.7f;
		sd.TextLanguage = Languages.Chinese;
		sd.VoiceLanguage = Languages.Japanese;
		sd.KeyAssigns[(int)InputGroup.Keyboard][(int)InputKeys.Fire1] = "J";
		sd.SaveAll();

		// A new instance rather than the singleton, so LoadAll has to rebuild everything from the
		// files that SaveAll just wrote.
		var loaded = new SaveData();
		loaded.LoadAll();
		Assert.Equal(Periods.boss, loaded.GetProgress(Difficulties.Hard, 3));
		// Stage 4 was never set, so it reads back as Periods.none.
		Assert.Equal(Periods.none, loaded.GetProgress(Difficulties.Hard, 4));
		Assert.Equal(12345, loaded.GetHighScore(Difficulties.Hard, 3));
		Assert.Equal(99999, loaded.GetHighScore(Difficulties.Hard, 0));
		Assert.Equal(SaveData.WeaponStates.brandNew, loaded.GetWeaponState(3001));
		Assert.Equal(SaveData.WeaponStates.notUse, loaded.GetWeaponState(1001));
		Assert.Equal(SaveData.WeaponStates.Unusable, loaded.GetWeaponState(8004));
		// The expected three counts 3001 together with weapons already owned before this test gave
		// it.
		Assert.Equal(3, loaded.GetOwnWeaponCount());
		Assert.Equal(3001, loaded.Weapon1ID);
		Assert.Equal(180, loaded.Armor);
		Assert.Equal(SaveData.QuestLevelStates.selected, loaded.GetQuestLevelState(2));
		Assert.True(loaded.IsQuestCleared(5));
		Assert.True(loaded.IsWeaponMedalCleared(5));
		// Only the weapon medal was set for quest 5, so the armor medal stays uncleared.
		Assert.False(loaded.IsAromrMedalCleared(5));
		Assert.True(loaded.IsWeaponMedalAnimation(5));
		Assert.Equal(new Color(1f, 0f, 0.5f), loaded.Color1);
		Assert.Equal(0.3f, loaded.BgmVolume);
		Assert.Equal(0.7f, loaded.VoiceVolume);
		Assert.Equal(Languages.Chinese, loaded.TextLanguage);
		Assert.Equal(Languages.Japanese, loaded.VoiceLanguage);
		Assert.Equal("J", loaded.KeyAssigns[(int)InputGroup.Keyboard][(int)InputKeys.Fire1]);
		// Only the keyboard binding changed; the gamepad entry keeps its default "RB2".
		Assert.Equal("RB2", loaded.KeyAssigns[(int)InputGroup.GamePad1][(int)InputKeys.Fire1]);
	}

	[Fact]
	public void ProgressAndScoresOnlyGoUpAndOutOfRangeSlotsAreEmpty()
	{
		var sd = Singleton<SaveData>.Instance;
		sd.SetProgress(Difficulties.Easy, 1, Periods.missionClear);
		// Setting middle after missionClear must not lower the stage, and 400 after 500 must not
		// lower the score.
		sd.SetProgress(Difficulties.Easy, 1, Periods.middle);
		sd.SetHighScore(Difficulties.Easy, 1, 500);
		sd.SetHighScore(Difficulties.Easy, 1, 400);
		Assert.True(sd.IsMissionCleared(Difficulties.Easy, 1));
		Assert.Equal(500, sd.GetHighScore(Difficulties.Easy, 1));

		// Difficulties.None has no stored slot, so the set is dropped and reads give false or 0,
		// like stage 11 on Easy.
		sd.SetProgress(Difficulties.None, 1, Periods.missionClear);
		Assert.False(sd.IsMissionCleared(Difficulties.None, 1));
		Assert.False(sd.IsMissionCleared(Difficulties.Easy, 11));
		Assert.Equal(0, sd.GetHighScore(Difficulties.None, 0));

		// An Unusable reward becomes brand new when given; an owned weapon keeps its state.
		sd.GiveWeapon(8004);
		// 1001 is already owned, so giving it again leaves its used state unchanged.
		sd.GiveWeapon(1001);
		Assert.Equal(SaveData.WeaponStates.brandNew, sd.GetWeaponState(8004));
		Assert.Equal(SaveData.WeaponStates.used, sd.GetWeaponState(1001));
		// Quest slots never set read as locked and not cleared.
		Assert.Equal(SaveData.QuestLevelStates.locked, sd.GetQuestLevelState(9));
		Assert.False(sd.IsQuestCleared(77));
	}

	[Fact]
	public void FirstRunWritesDefaultsAndTheBackupIsMadeOnce()
	{
		// Removing the whole folder makes the next LoadAll behave as a first run.
		Directory.Delete(SaveDir, true);
		var sd = new SaveData();
		// With no files, LoadAll writes both default files but makes no Backup folder.
		sd.LoadAll();
		Assert.True(File.Exists(Path.Combine(SaveDir, "CommonData.json")));
		Assert.True(File.Exists(Path.Combine(SaveDir, "UserData.json")));
		Assert.False(Directory.Exists(Path.Combine(SaveDir, "Backup")));
		Assert.Equal(1f, sd.SeVolume);
		Assert.Equal(1001, sd.Weapon1ID);
		Assert.Equal(SaveData.QuestLevelStates.brandNew, sd.GetQuestLevelState(0));

		// Armor 10 is saved first, then 20. Copying Backup/UserData.json over the live file and
		// loading gives 10, so the backup holds the earlier save.
		sd.Armor = 10;
		sd.SaveAll();
		sd.LoadAll();
		sd.Armor = 20;
		sd.SaveAll();
		sd.LoadAll();
		var backup = new SaveData();
		File.Copy(Path.Combine(SaveDir, "Backup", "UserData.json"), Path.Combine(SaveDir, "UserData.json"), true);
		backup.LoadAll();
		Assert.Equal(10, backup.Armor);

		// A file that cannot be read leaves the defaults.
		File.WriteAllText(Path.Combine(SaveDir, "UserData.json"), "{\"id\":\"Other\",\"version\":1,\"data\":{\"armor\":5}}");
		// The id "Other" does not match, so the load is refused and armor stays at its default of
		// 100.
		backup.LoadAll();
		Assert.Equal(100, backup.Armor);
	}

	/// <summary>
	/// Names match across versions but values move: B is 1 here and 2 in RankV2, so converting by
	/// name turns B into B.
	/// </summary>
	enum RankV1 { C, B, A }
	enum RankV2 { S, A, B, C }

	[Serializable]
	class RecordV1
	{
		public int score;
		public RankV1 rank;
		public string name;
	}

	[Serializable]
	class RecordV2 : ISaveDataVersionConverter
	{
		/// <summary>
		/// Reads the version-1 field "score" into points when the data becomes version 2.
		/// </summary>
		[SaveDataFieldNameChanged(2, "score")]
		public int points;
		[SaveDataEnumChanged(2, typeof(RankV2))]
		public RankV2 rank;
		[SaveDataFieldConvert(2, "Upper")]
		public string name;
		public int convertedFrom;

		/// <summary>
		/// Found by the name given in SaveDataFieldConvert; "ranger" becomes "RANGER".
		/// </summary>
		object Upper(object value, int oldVersion, int newVersion) { return ((string)value).ToUpperInvariant(); }

		/// <summary>
		/// Called once the fields are converted; it records 1, the version read from the file.
		/// </summary>
		public void ConvertVersion(object oldData, int oldVersion, int newVersion) { convertedFrom = oldVersion; }
	}

	[Fact]
	public void AnOlderSaveIsConvertedThroughTheFieldAttributes()
	{
		// Written as version 1 with null iv and key, so unencrypted.
		SaveDataUtility.SteamSave(new RecordV1 { score = 77, rank = RankV1.B, name = "ranger" }, 1, "WDTMUser", null, null);

		var v2 = new RecordV2();
		// Maps each version number to an object of that version's type, so the loader can read
		// version 1 and carry it up to version 2.
		var versions = new Dictionary<int, object> { { 1, new RecordV1() }, { 2, v2 } };
		Assert.True(SaveDataUtility.SteamUserLoad(versions, "WDTMUser", 2, "WDTMUser", null, null));
		Assert.Equal(77, v2.points);
		Assert.Equal(RankV2.B, v2.rank);
		Assert.Equal("RANGER", v2.name);
		Assert.Equal(1, v2.convertedFrom);

		// A save from a newer version, or with another id, is refused.
		var newer = SaveDataUtility.ObjectToString(new RecordV2(), 3, "WDTMUser", null, null);
		// Version 3 is newer than the target 2, so it is refused, though GetVersion still reads 3.
		Assert.False(SaveDataUtility.OverrideObject(newer, versions, 2, "WDTMUser", null, null));
		Assert.Equal(3, SaveDataUtility.GetVersion(newer, "WDTMUser", null, null));
		// Same version but another id, so it is refused too.
		Assert.False(SaveDataUtility.OverrideObject(newer, new RecordV2(), 3, "WDTMCommon", null, null));
	}

	[Fact]
	public void ASaveToPlayerPrefsLoadsBackUnderItsKey()
	{
		SaveDataUtility.SaveToPlayerPrefs(new RecordV1 { score = 9 }, "Record", 1, "WDTMCommon", null, null);
		var back = new RecordV1();
		Assert.True(SaveDataUtility.LoadFromPlayerPrefs(back, "Record", 1, "WDTMCommon", null, null));
		Assert.Equal(9, back.score);
	}

	[Fact]
	public void AnEncryptedSaveRoundTripsOnlyWithItsKey()
	{
		// Both strings are 16 characters long.
		const string iv = "0123456789abcdef", key = "fedcba9876543210";
		// A 5000-character name makes the payload much larger than a single block.
		var data = new RecordV1 { score = 42, rank = RankV1.A, name = new string('x', 5000) };
		var text = SaveDataUtility.ObjectToString(data, 1, "WDTMCommon", iv, key);
		// Field names must not show in the output, and the Base64 decode throws if the text is not
		// Base64.
		Assert.DoesNotContain("score", text);
		Convert.FromBase64String(text);

		var back = new RecordV1();
		Assert.True(SaveDataUtility.OverrideObject(text, back, 1, "WDTMCommon", iv, key));
		Assert.Equal(42, back.score);
		Assert.Equal(RankV1.A, back.rank);
		Assert.Equal(data.name, back.name);
		// Swapping key and iv must make the load fail.
		Assert.False(SaveDataUtility.OverrideObject(text, new RecordV1(), 1, "WDTMCommon", key, iv));
	}
}
