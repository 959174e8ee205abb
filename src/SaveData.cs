using System.IO;
using System.Linq;
using UnityEngine;
using GameUtilities;

/// <summary>
/// The game's saved data: settings (language, volumes, screen, key assignment) and the player's
/// progress (periods reached and high scores per difficulty and mission, weapons, quests, equipment).
/// Kept in two files through SaveDataUtility: "WDTMCommon" for the settings and "WDTMUser" for the
/// player. A new instance holds the first-run defaults; LoadAll writes them on the first run.
/// </summary>
public partial class SaveData : Singleton<SaveData>
{
	public enum WeaponStates
	{
		notOwn = 0,
		/// <summary>Owned but not selectable in the current context (set by the menus).</summary>
		notUse,
		used,
		brandNew,
		/// <summary>A reward weapon not given yet.</summary>
		Unusable,
		/// <summary>The same state: the quest menu names it so.</summary>
		Locked = Unusable,
	}

	public enum QuestLevelStates
	{
		locked = 0,
		brandNew,
		notOwn,
		selected,
	}

	private const string CommonId = "WDTMCommon";
	private const string UserId = "WDTMUser";
	private const int CommonVersion = 1;
	private const int UserVersion = 1;
	// No AES key or IV: SaveDataUtility writes and reads plain JSON.
	private const string AesIV = null;
	private const string AesKey = null;

	/// <summary>Easy..Hell.</summary>
	private const int DifficultyCount = 6;
	/// <summary>Mission 0 (the total) to 10.</summary>
	private const int MissionSlots = 11;
	private const int QuestLevelCount = 6;
	private static readonly int[] startWeapons = { 1001, 2001 };
	/// <summary>The armour a new player starts with; armour items add to it (the same base as the energy of 100).</summary>
	private const int StartArmor = 100;
	/// <summary>Weapons given as quest rewards: per quest level, and 7002 for every medal.</summary>
	private static readonly int[] rewardWeapons = { 1002, 8004, 8006, 8007, 8008, 8009, 7002 };

	private CommonFile common;
	private UserFile user;
	private string[][] keyAssigns;

	public SaveData()
	{
		common = NewCommon();
		user = NewUser();
		keyAssigns = KeyAssignRow.ToTable(common.keyAssigns);
	}

	#region Settings

	/// <summary>Row (int)InputGroup, column (int)InputKeys; the live table (cells may be written).</summary>
	public string[][] KeyAssigns { get { return keyAssigns; } set { keyAssigns = value; } }

	public Languages TextLanguage { get { return common.textLanguage; } set { common.textLanguage = value; } }
	public Languages VoiceLanguage { get { return common.voiceLanguage; } set { common.voiceLanguage = value; } }

	/// <summary>0..1; a change is heard at once.</summary>
	public float BgmVolume { get { return common.bgmVolume; } set { common.bgmVolume = Mathf.Clamp01(value); ApplySoundVolumes(); } }
	public float SeVolume { get { return common.seVolume; } set { common.seVolume = Mathf.Clamp01(value); ApplySoundVolumes(); } }
	public float VoiceVolume { get { return common.voiceVolume; } set { common.voiceVolume = Mathf.Clamp01(value); ApplySoundVolumes(); } }

	public int ScreenWidth { get { return common.screenWidth; } set { common.screenWidth = value; } }
	public int ScreenHeight { get { return common.screenHeight; } set { common.screenHeight = value; } }
	public bool Fullscreen { get { return common.fullscreen; } set { common.fullscreen = value; } }

	#endregion

	#region Player

	public Color Color1 { get { return user.color1; } set { user.color1 = value; } }
	public Color Color2 { get { return user.color2; } set { user.color2 = value; } }
	public int Weapon1ID { get { return user.weapon1ID; } set { user.weapon1ID = value; } }
	public int Weapon2ID { get { return user.weapon2ID; } set { user.weapon2ID = value; } }
	public int Armor { get { return user.armor; } set { user.armor = value; } }
	/// <summary>The last quest level whose opening was announced.</summary>
	public int OpenLevel { get { return user.openLevel; } set { user.openLevel = value; } }
	public bool OpeningHasPlayed { get { return user.openingHasPlayed; } set { user.openingHasPlayed = value; } }

	/// <summary>The furthest period reached; none when the mission was never played.</summary>
	public Periods GetProgress(Difficulties difficulty, int missionNo)
	{
		int slot = Slot(difficulty, missionNo);
		return slot < 0 ? Periods.none : user.progress[slot];
	}

	/// <summary>Records a period reached; progress never goes back (a retreat keeps a clear).</summary>
	public void SetProgress(Difficulties difficulty, int missionNo, Periods period)
	{
		int slot = Slot(difficulty, missionNo);
		if (slot >= 0 && Order(period) > Order(user.progress[slot]))
		{
			user.progress[slot] = period;
		}
	}

	/// <summary>False for any difficulty or mission outside the saved range (such as None).</summary>
	public bool IsMissionCleared(Difficulties difficulty, int stage)
	{
		return GetProgress(difficulty, stage) == Periods.missionClear;
	}

	/// <summary>Mission 0 is the total score of the difficulty.</summary>
	public long GetHighScore(Difficulties difficulty, int missionNo)
	{
		int slot = Slot(difficulty, missionNo);
		return slot < 0 ? 0L : user.highScores[slot];
	}

	/// <summary>Keeps the score only when it beats the saved one.</summary>
	public void SetHighScore(Difficulties difficulty, int missionNo, long score)
	{
		int slot = Slot(difficulty, missionNo);
		if (slot >= 0 && score > user.highScores[slot])
		{
			user.highScores[slot] = score;
		}
	}

	public WeaponStates GetWeaponState(int id)
	{
		var record = user.weapons.FirstOrDefault(w => w.id == id);
		return record == null ? WeaponStates.notOwn : record.state;
	}

	public void SetWeaponState(int id, WeaponStates state)
	{
		var record = user.weapons.FirstOrDefault(w => w.id == id);
		if (record == null)
		{
			user.weapons.Add(new WeaponRecord { id = id, state = state });
		}
		else
		{
			record.state = state;
		}
	}

	/// <summary>A weapon not owned yet (or an Unusable reward) becomes owned and brand new.</summary>
	public void GiveWeapon(int id)
	{
		var state = GetWeaponState(id);
		if (state == WeaponStates.notOwn || state == WeaponStates.Unusable)
		{
			SetWeaponState(id, WeaponStates.brandNew);
		}
	}

	public int GetOwnWeaponCount()
	{
		return user.weapons.Count(w => IsOwned(w.state));
	}

	public QuestLevelStates GetQuestLevelState(int level)
	{
		return (level < 0 || level >= user.questLevels.Length) ? QuestLevelStates.locked : user.questLevels[level];
	}

	public void SetQuestLevelState(int level, QuestLevelStates state)
	{
		if (level >= 0 && level < user.questLevels.Length)
		{
			user.questLevels[level] = state;
		}
	}

	public void SetQuestProgress(int questId, QuestProgress progress) { Quest(questId).progress = progress; }
	public void SetQuestWeaponMedalProgress(int questId, QuestProgress progress) { Quest(questId).weaponMedal = progress; }
	public void SetQuestAromrMedalProgress(int questId, QuestProgress progress) { Quest(questId).armorMedal = progress; }

	public bool IsQuestCleared(int questId)
	{
		var quest = FindQuest(questId);
		return quest != null && quest.progress == QuestProgress.QuestClear;
	}

	public bool IsWeaponMedalCleared(int questId)
	{
		var quest = FindQuest(questId);
		return quest != null && quest.weaponMedal == QuestProgress.QuestClear;
	}

	public bool IsAromrMedalCleared(int questId)
	{
		var quest = FindQuest(questId);
		return quest != null && quest.armorMedal == QuestProgress.QuestClear;
	}

	/// <summary>Whether the medal's award animation has already been shown.</summary>
	public bool IsNormalMedalAnimation(int questId) { var q = FindQuest(questId); return q != null && q.normalMedalAnimation; }
	public bool IsWeaponMedalAnimation(int questId) { var q = FindQuest(questId); return q != null && q.weaponMedalAnimation; }
	public bool IsArmorMedalAnimation(int questId) { var q = FindQuest(questId); return q != null && q.armorMedalAnimation; }
	public void SetNormalMedalAnimation(int questId, bool shown) { Quest(questId).normalMedalAnimation = shown; }
	public void SetWeaponMedalAnimation(int questId, bool shown) { Quest(questId).weaponMedalAnimation = shown; }
	public void SetArmorMedalAnimation(int questId, bool shown) { Quest(questId).armorMedalAnimation = shown; }

	#endregion

	#region Life cycle

	/// <summary>
	/// Loads both files (the first run writes the defaults), backing up the existing files once,
	/// and applies the loaded volumes. A file that cannot be read leaves the defaults in place.
	/// </summary>
	public void LoadAll()
	{
		UseDataPath();
		if (Directory.Exists(SaveDataUtility.saveDataPath))
		{
			SaveDataUtility.BackupSaveData();
		}

		var loadedCommon = NewCommon();
		common = SaveDataUtility.SteamCommonLoad(loadedCommon, CommonId, CommonVersion, CommonId, AesIV, AesKey) ? loadedCommon : NewCommon();
		var loadedUser = NewUser();
		user = SaveDataUtility.SteamUserLoad(loadedUser, UserId, UserVersion, UserId, AesIV, AesKey) ? loadedUser : NewUser();
		Complete();
		ApplySoundVolumes();
	}

	public void SaveAll()
	{
		UseDataPath();
		common.keyAssigns = KeyAssignRow.FromTable(keyAssigns);
		SaveDataUtility.SteamSave(common, CommonVersion, CommonId, AesIV, AesKey);
		SaveUser();
	}

	public void SaveUser()
	{
		UseDataPath();
		SaveDataUtility.SteamSave(user, UserVersion, UserId, AesIV, AesKey);
	}

	/// <summary>Back to the first-run state (settings and progress), applied and saved.</summary>
	public void InitAll()
	{
		common = NewCommon();
		user = NewUser();
		keyAssigns = KeyAssignRow.ToTable(common.keyAssigns);
		ApplySoundVolumes();
		SaveAll();
	}

	public void InitSoundVolumes()
	{
		var defaults = NewCommon();
		common.bgmVolume = defaults.bgmVolume;
		common.seVolume = defaults.seVolume;
		common.voiceVolume = defaults.voiceVolume;
		ApplySoundVolumes();
	}

	/// <summary>Sets the volumes on the SoundManager's mixer, when there is a SoundManager.</summary>
	public void ApplySoundVolumes()
	{
		var sound = SingletonMonoBehaviour<SoundManager>.Instance;
		if (sound == null)
		{
			return;
		}
		sound.BGMVolume = BgmVolume;
		sound.SEVolume = SeVolume;
		sound.VoiceVolume = VoiceVolume;
	}

	public void ApplyScreenSetting()
	{
		Screen.SetResolution(ScreenWidth, ScreenHeight, Fullscreen);
	}

	/// <summary>Gives the saved key assignment to the game's input.</summary>
	public void ApplyKeySettings()
	{
		var pad = SystemManager.Instance.GamePad;
		if (pad == null || (pad is Object && (Object)pad == null))
		{
			return;
		}
		pad.Assign = KeyAssigns;
	}

	#endregion

	#region Defaults and helpers

	/// <summary>
	/// Points SaveDataUtility's folders at the current persistentDataPath before each load and
	/// save: SaveData and SaveData/Backup below it.
	/// </summary>
	private static void UseDataPath()
	{
		SaveDataUtility.saveDataPath = Application.persistentDataPath + "/SaveData";
		SaveDataUtility.backupPath = SaveDataUtility.saveDataPath + "/Backup";
	}

	private static CommonFile NewCommon()
	{
		var file = new CommonFile
		{
			bgmVolume = 1f,
			seVolume = 1f,
			voiceVolume = 1f,
			screenWidth = 1920,
			screenHeight = 1080,
			fullscreen = true,
			keyAssigns = KeyAssignRow.FromTable(DefaultKeyAssigns()),
		};
		// As the settings menu's default: Japanese, or Chinese text with English voice, else English.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese:
				file.textLanguage = Languages.Japanese;
				file.voiceLanguage = Languages.Japanese;
				break;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				file.textLanguage = Languages.Chinese;
				file.voiceLanguage = Languages.English;
				break;
			default:
				file.textLanguage = Languages.English;
				file.voiceLanguage = Languages.English;
				break;
		}
		return file;
	}

	/// <summary>
	/// The defaults of GameInputStgInput.SetDefaultKeyAssign: rows keyboard, mouse, pad; "" is unassigned.
	/// </summary>
	private static string[][] DefaultKeyAssigns()
	{
		// Fire1, ChangeWeapon, Boost, Pause, Submit, Cancel, Up, Down, Left, Right, None
		return new[]
		{
			new[] { "Z", "X", "Space", "Escape", "Return", "Escape", "W", "S", "A", "D", "" },
			new[] { "Mouse0", "Mouse1", "Mouse2", "", "Mouse0", "Mouse1", "", "", "", "", "" },
			new[] { "RB2", "RB", "LB2", "Pause", "A", "B", "Up", "Down", "Left", "Right", "" },
		};
	}

	private static UserFile NewUser()
	{
		var file = new UserFile
		{
			color1 = new Color(0.03529412f, 0.31764707f, 0.5058824f),
			color2 = new Color(0.6745098f, 0.6745098f, 0.7294118f),
			weapon1ID = startWeapons[0],
			weapon2ID = startWeapons[1],
			armor = StartArmor,
			progress = Enumerable.Repeat(Periods.none, DifficultyCount * MissionSlots).ToArray(),
			highScores = new long[DifficultyCount * MissionSlots],
			questLevels = new QuestLevelStates[QuestLevelCount],
		};
		// The first quest level is open from the start; the others unlock through the quest menu.
		file.questLevels[0] = QuestLevelStates.brandNew;
		foreach (var id in startWeapons)
		{
			file.weapons.Add(new WeaponRecord { id = id, state = WeaponStates.used });
		}
		foreach (var id in rewardWeapons)
		{
			file.weapons.Add(new WeaponRecord { id = id, state = WeaponStates.Unusable });
		}
		return file;
	}

	/// <summary>
	/// Fills what a loaded file lacks (shorter tables, missing lists, reward weapons) from the
	/// defaults, and rebuilds the key table.
	/// </summary>
	private void Complete()
	{
		var defaults = NewUser();
		user.progress = Extend(user.progress, defaults.progress);
		user.highScores = Extend(user.highScores, defaults.highScores);
		user.questLevels = Extend(user.questLevels, defaults.questLevels);
		if (user.weapons == null) { user.weapons = defaults.weapons; }
		if (user.quests == null) { user.quests = defaults.quests; }
		user.weapons.RemoveAll(w => w == null);
		user.quests.RemoveAll(q => q == null);
		foreach (var id in rewardWeapons)
		{
			if (!user.weapons.Any(w => w.id == id))
			{
				user.weapons.Add(new WeaponRecord { id = id, state = WeaponStates.Unusable });
			}
		}

		var table = DefaultKeyAssigns();
		var loaded = KeyAssignRow.ToTable(common.keyAssigns);
		for (int g = 0; loaded != null && g < table.Length && g < loaded.Length; g++)
		{
			for (int k = 0; k < table[g].Length && k < loaded[g].Length; k++)
			{
				table[g][k] = loaded[g][k] ?? string.Empty;
			}
		}
		keyAssigns = table;
	}

	private static T[] Extend<T>(T[] values, T[] defaults)
	{
		if (values == null)
		{
			return defaults;
		}
		if (values.Length >= defaults.Length)
		{
			return values;
		}
		var result = (T[])defaults.Clone();
		System.Array.Copy(values, result, values.Length);
		return result;
	}

	private static int Slot(Difficulties difficulty, int missionNo)
	{
		int d = (int)difficulty;
		if (d < 0 || d >= DifficultyCount || missionNo < 0 || missionNo >= MissionSlots)
		{
			return -1;
		}
		return d * MissionSlots + missionNo;
	}

	/// <summary>Order of the periods reached; none (never played) is lowest.</summary>
	private static int Order(Periods period)
	{
		return period == Periods.none ? -1 : (int)period;
	}

	private static bool IsOwned(WeaponStates state)
	{
		return state == WeaponStates.used || state == WeaponStates.brandNew || state == WeaponStates.notUse;
	}

	private QuestRecord FindQuest(int questId)
	{
		return user.quests.FirstOrDefault(q => q.id == questId);
	}

	private QuestRecord Quest(int questId)
	{
		var quest = FindQuest(questId);
		if (quest == null)
		{
			quest = new QuestRecord { id = questId };
			user.quests.Add(quest);
		}
		return quest;
	}

	#endregion
}
