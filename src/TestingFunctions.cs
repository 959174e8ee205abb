/*
 * Holds debug switches as read-write properties, next to inspector-set difficulty, period and
 * language values and a GameStatus reference; DefaultExecutionOrder(-500) orders it ahead of
 * scripts at the default order.
 */
using UnityEngine;
using System;
using ShootingEngine;
using rnd = UnityEngine.Random;

[DefaultExecutionOrder(-500)]
public class TestingFunctions : MonoBehaviour
{
    [SerializeField]
    private GameStatus status;

    /// <summary>
    /// 無敵状態
    /// 
    /// </summary>
    private bool muteki = false;
    public bool Muteki
    {
        get { return muteki; }
        set { muteki = value; }
    }

    /// <summary>
    /// 射撃時にエネルギーを消費しない状態
    /// </summary>
    private bool unlimitedEnergy = false;
    public bool UnlimitedEnergy
    {
        get { return unlimitedEnergy; }
        set { unlimitedEnergy = value; }
    }

    [SerializeField]
    private Difficulties difficulty = Difficulties.None;
    [SerializeField]
    private Periods period = Periods.none;
    [SerializeField]
    private Languages language = Languages.OtherLanguage2;   
}
