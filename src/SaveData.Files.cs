using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SaveData
{
	/// <summary>
	/// Settings shared by every player of the machine (CommonData.json, saved under the id
	/// "WDTMCommon").
	/// </summary>
	[Serializable]
	private class CommonFile
	{
		public Languages textLanguage;
		public Languages voiceLanguage;
		public float bgmVolume;
		public float seVolume;
		public float voiceVolume;
		public int screenWidth;
		public int screenHeight;
		public bool fullscreen;
		/// <summary>Row (int)InputGroup, one name per (int)InputKeys.</summary>
		public KeyAssignRow[] keyAssigns;
	}

	/// <summary>
	/// The player's progress and equipment (UserData.json, saved under the id "WDTMUser").
	/// </summary>
	[Serializable]
	private class UserFile
	{
		public Color color1;
		public Color color2;
		public int weapon1ID;
		public int weapon2ID;
		public int armor;
		public int openLevel;
		public bool openingHasPlayed;
		/// <summary>Period reached, slot difficulty * MissionSlots + mission.</summary>
		public Periods[] progress;
		/// <summary>Best score, same slots; mission 0 is the total.</summary>
		public long[] highScores;
		public List<WeaponRecord> weapons = new List<WeaponRecord>();
		public QuestLevelStates[] questLevels;
		public List<QuestRecord> quests = new List<QuestRecord>();
	}

	[Serializable]
	private class WeaponRecord
	{
		public int id;
		public WeaponStates state;
	}

	/// <summary>
	/// A quest's results. QuestProgress 0 means cleared, so a new record starts at none.
	/// </summary>
	[Serializable]
	private class QuestRecord
	{
		public int id;
		public QuestProgress progress = QuestProgress.none;
		public QuestProgress weaponMedal = QuestProgress.none;
		public QuestProgress armorMedal = QuestProgress.none;
		/// <summary>Whether the medal's award animation has been shown.</summary>
		public bool normalMedalAnimation;
		public bool weaponMedalAnimation;
		public bool armorMedalAnimation;
	}
}
