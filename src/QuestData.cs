/*
 * Defines serializable value types for quests. MedalsProgress stores the progress of the normal,
 * weapon and armor medals, with one animation flag for each medal. QuestData holds one quest's
 * settings: medal values, time limits, behavior tree paths for bosses, enemies and the NPC, quest
 * types, text, achievement conditions, difficulty and period values. Both types are structs, so
 * every assignment or collection read produces an independent copy. Changing such a copy does not
 * change the stored value.
 */
using System;


// クエストメダルの進行状況
[Serializable]
public struct MedalsProgress
{
	public QuestProgress NormalMedal;
	public QuestProgress WeaponMedal;
	public QuestProgress ArmorMedal;

	/// <summary>
	/// These are three independent flags, one per medal. The constructor sets each from its own
	/// argument and does not relate it to the progress values.
	/// </summary>
	public bool IsNormalMedalAnimation;
	public bool IsWeaponMedalAnimation;
	public bool IsArmorMedalAnimation;

	/// <summary>
	/// Arguments follow field order: the three progress values, then the three animation flags in
	/// the same normal, weapon, armor order.
	/// </summary>
	public MedalsProgress(QuestProgress normalMedal, QuestProgress weaponMedal, QuestProgress armorMedal, bool isNormalMedalAnimation, bool isWeaponMedalAnimation, bool isArmorMedalAnimation)
	{
		this.NormalMedal = normalMedal;
		this.WeaponMedal = weaponMedal;
		this.ArmorMedal = armorMedal;
		this.IsNormalMedalAnimation = isNormalMedalAnimation;
		this.IsWeaponMedalAnimation = isWeaponMedalAnimation;
		this.IsArmorMedalAnimation = isArmorMedalAnimation;
	}
};

// クエスト情報
[Serializable]
public struct QuestData
{
	// ID
	public int Id;
	// ランク
	public int Rank;
	// 武器メダル1
	public int WeaponMedal1;
	// 武器メダル2
	public int WeaponMedal2;
	// アーマーメダル
	public int ArmorMedal;
	// 時間メダル
	public float TimeMedal;
	// カウントメダル
	public int CountMedal;
	// 不等号の数◆
	public float InverseMin;
	// 不等号の数▽
	public float InverseMax;
	// 制限タイム
	public float LimitTime;
    // 敵のビヘイビアツリーのパス
    public string BossBinaryTreePath;
	// 敵のビヘイビアツリーのパス
	public string BossBinaryTreePath2;
	// 敵のビヘイビアツリーのパス
	public string EnemyBinaryTreePath;
	// 敵のビヘイビアツリーのパス
	public string Another1_EnemyBinaryTreePath;
	// 敵のビヘイビアツリーのパス
	public string Another2_EnemyBinaryTreePath;
	// NPCのビヘイビアツリーのパス
	public string NPCBinaryTreePath;
	// クエストのメインタイプ
	public QuestStates MainType;
	// クエストのサブタイプ
	public QuestType SubType;
	// クエストの第３タイプ
	public QuestType ThirdType;
	// タイトル
	public string Title;
	// 説明
	public string Description;
	// アーマー番号
	public int Armor;
	// クエストスタートボーナスの総量
	public int Count;
	// 総撃破許可数 ★
	public int AchievementConditionCount;
	// 制限タイム ★
	public float AchievementConditionTime;
	// 敵の指定無し/1敵タイプIndex/2敵タイプIndex ★
	public string EnemyDesignation;
	// ★
	public bool UseIxion;
	// 武器（リスト内index）の指定無し/0/1/2 ★
	public int Weapon1Designation;
	// 武器指定無し/0/1/2 ★
	public int Weapon2Designation;
	// エネルギー制限なし/（プレイヤー攻撃不可）/（プレイヤー攻撃不可＋被弾即終了） ★
	public int EnergyRestriction;
	// 難易度 Easy やさしい Normal ふつう Hard むずかしい Hardest 新手 Inferno 大魔王 ☆
	public Difficulties Difficulty;
	// 季節
	public int MissionNo;
	// 開始季節(錬金術要素)
	public int StartPeriod;
	// 終了季節（錬金術要素）
	public int EndPeriod;
	// カテゴリー可変
	public string Category;
	// 季節可変
	public Periods Period;
	// ラベル可変
	public string Label;
	// 任意パラメータ
	public int Param;
	// 可変アドバイス文
	public string Advice;

	/// <summary>
	/// The parameter order differs from the field layout. Advice comes second here, although its
	/// field is declared last. Callers passing values by position must follow this parameter list,
	/// not the field declarations.
	/// </summary>
	public QuestData(int id, string advice, int rank, int weaponMedal1, int weaponMedal2, int armorMedal, 
					 float timeMedal, int countMedal, float inverseMin, float inverseMax, float limitTime, 
					 string bossBinaryTreePath, string bossBinaryTreePath2, string enemyBinaryTreePath, string another1_EnemyBinaryTreePath, 
					 string another2_EnemyBinaryTreePath, string npcBinaryTreePath, QuestStates mainType, QuestType subType, QuestType thirdType, 
					 string title, string description, int armor, int count, int achievementConditionCount, 
					 float achievementConditionTime, string enemyDesignation, bool useIxion, int weapon1Designation, int weapon2Designation, 
					 int energyRestriction, Difficulties difficulty, int missionNo, int startPeriod, int endPeriod, 
					 string category, Periods period, string label, int param)
	{
		this.Id = id; 
		this.Advice = advice;
		this.Rank = rank;
		this.WeaponMedal1 = weaponMedal1;
		this.WeaponMedal2 = weaponMedal2;
		this.ArmorMedal = armorMedal; 
		this.TimeMedal = timeMedal;
		this.CountMedal = countMedal;
		// InverseMin and InverseMax are copied as given; nothing here checks how the two relate.
		this.InverseMin = inverseMin;
		this.InverseMax = inverseMax;
		this.LimitTime = limitTime; 
		this.BossBinaryTreePath = bossBinaryTreePath;
		this.BossBinaryTreePath2 = bossBinaryTreePath2;
		this.EnemyBinaryTreePath = enemyBinaryTreePath;
		this.Another1_EnemyBinaryTreePath = another1_EnemyBinaryTreePath; 
		this.Another2_EnemyBinaryTreePath = another2_EnemyBinaryTreePath;
		this.NPCBinaryTreePath = npcBinaryTreePath;
		this.MainType = mainType;
		this.SubType = subType;
		// SubType and ThirdType share the QuestType enum, so swapping their arguments still
		// compiles.
		this.ThirdType= thirdType; 
		this.Title = title; 
		this.Description = description; 
		this.Armor = armor;
		this.Count = count;
		this.AchievementConditionCount = achievementConditionCount; 
		this.AchievementConditionTime = achievementConditionTime;  
		this.EnemyDesignation = enemyDesignation; 
		this.UseIxion = useIxion;
		this.Weapon1Designation = weapon1Designation;
		this.Weapon2Designation = weapon2Designation;
		this.EnergyRestriction = energyRestriction;
		this.Difficulty = difficulty;
		this.MissionNo = missionNo;
		// StartPeriod and EndPeriod are stored as plain ints while Period uses the Periods enum.
		// All three are copied without range checks.
		this.StartPeriod = startPeriod;
		this.EndPeriod = endPeriod;
		this.Category = category;
		this.Period = period;
		this.Label = label;
		this.Param = param;
	}
};
