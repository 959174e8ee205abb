using System;
using UnityEngine;
using Rewired;

/// <summary>
/// ItemPanelのWeapon変数
/// 1QestWeaponDataとセット
/// </summary>
public class ItemPanelWeapon
{
    /// <summary>
    /// WeaponのID
    /// </summary>
    public int Id;
    /// <summary>
    /// Weaponの状態
    /// </summary>
    public SaveData.WeaponStates State;
    /// <summary>
    /// Weaponの名前
    /// </summary>
    public string NameString;
    /// <summary>
    /// Weaponのレベル
    /// </summary>
    public string LevelString;
}

/// <summary>
/// WeaponのType情報（Wing　Armなど）
/// </summary>
public class WeaponType
{
    /// <summary>
    /// WingIDなどのID
    /// </summary>
    public int Id;
    /// <summary>
    /// Wingの名前
    /// </summary>
    public string NameString;
    /// <summary>
    /// Wingのレベル
    /// </summary>
    public string LevelString;
    /// <summary>
    /// Wingの使用数
    /// </summary>
    public int UseCount;
}

/// <summary>
/// 選択された装備の情報状態
/// </summary>
public class SelectedWeapon
{
    /// <summary>
    /// 装備のID
    /// </summary>
    public int Id;
    /// <summary>
    /// 装備の名前
    /// </summary>
    public string NameString;
    /// <summary>
    /// 装備のレベル
    /// </summary>
    public string LevelString;
    /// <summary>
    /// 装備の重量
    /// </summary>
    public string ScoreWeightString;
    /// <summary>
    /// 装備の説明文
    /// </summary>
    public string DescriptionString;
    /// <summary>
    /// 装備のパフォーマンス情報(左
    /// </summary>
    public string PerformanceLString;
    /// <summary>
    /// 装備のパフォーマンス情報(右
    /// </summary>
    public string PerformanceRString;
    /// <summary>
    /// 装備の画像リソースID
    /// </summary>
    public string ImageId;
}

/// <summary>
/// WeaponSelectViewModelで扱うハードウェアパラメータ
/// 
/// </summary>
public class QuestWeaponData
{
    /// <summary>
    /// 機能の種別
    /// </summary>
    public SourceType Type;
    /// <summary>
    /// レベル制限数
    /// </summary>
    public int LimitWeaponLevel;
    /// <summary>
    /// WeaponのID
    /// </summary>
    public int WeaponID;
    /// <summary>
    /// アイキューアイ使用可能か
    /// </summary>
    public bool UseIxion;
}
