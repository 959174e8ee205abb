/// <summary>
/// Holds the data for one quest: its ids, titles and texts, behavior tree paths, medal conditions,
/// restrictions and clear or medal flags. The quest select views read it by the selected index.
/// Several int fields use -1 to mean "not set": the views test LimitWeaponLevel, EnergyRestriction
/// and WeaponMedal1/2 against -1, and Rank starts at -1. MedalDescriptionText gets one slot per
/// MedalType name, so views can index it by medal position.
/// </summary>
public class QuestInfo {

    public int Id;

    public bool IsView;

    public int WeaponMedal1;

    public int WeaponMedal2;

    public int ArmorMedal;

    public float TimeMedal;

    public int CountMedal;

    public float InverseMin;

    public float InverseMax;

    public float LimitTime;

    public string BossBinaryTreePath;

    public string BossBinaryTreePath2;

    public string EnemyBinaryTreePath;

    public string Another1_EnemyBinaryTreePath;

    public string Another2_EnemyBinaryTreePath;

    public string NPCBinaryTreePath;

    public QuestStates MainType;

    public QuestType SubType;

    public QuestType ThirdType;

    public string Title;

    public string Description;

    public string LimitArmorText;

    public string LimitWeaponLevelText;

    public int LimitArmor;

    public int LimitWeaponLevel;

    public int Rank = -1;

    public int Count;

    public int AchievementConditionCount;

    public float AchievementConditionTime;

    public string EnemyDesignation;

    public string EnemyDesignationText;

    public string[] MedalDescriptionText = new string[System.Enum.GetNames(typeof(MedalType)).Length];

    public bool UseWeapon;

    public bool UseIxion;

    public int Weapon1Designation;

    public int Weapon2Designation;

    public int EnergyRestriction;

    public Difficulties Difficulty;

    public int MissionNo;

    public int StartPeriod;

    public int EndPeriod;

    public string Category;

    public Periods Period;

    public string Label;

    public int Param;

    public bool IsClear;

    public bool IsWeaponMedal;

    public bool IsArmorMedal;

    public string ImagePath;

    public string conditionText;

    public string Advice;
}
