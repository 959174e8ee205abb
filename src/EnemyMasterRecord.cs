/*
 * Holds one serialized row of small-enemy data: difficulty, name, HP, score, sound group, walk
 * speed, mission, scale, body and shot materials, and a counter-shot ID. Unity serialization fills
 * the fields, and each public property only returns its field. GetKey returns ID, which
 * EnemyMaster uses as the row key. The Material fields are Unity asset references that the
 * serializer assigns, not values built in code.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

//雑魚敵の情報
[Serializable]
public class EnemyMasterRecord : ISpreadSheetRecord<int>
{
    [SerializeField]
    private int                                 ID_;
    [SerializeField]
    private Difficulties                        Difficulty_;
    [SerializeField]
    private string                              Name_;
    /// <summary>
    /// Stored as an int, while bosses keep Life as a float.
    /// </summary>
    [SerializeField]
    private int                                 HP_;
    [SerializeField]
    private int                                 Score_;
    /// <summary>
    /// A bool that only mirrors the serialized value; the property of the same name does not
    /// destroy anything.
    /// </summary>
    [SerializeField]
    private bool                                Destroy_;
    [SerializeField]
    private int                                 SoundGroup_;
    /// <summary>
    /// Unity asset reference; it is null when the serialized row leaves it unset.
    /// </summary>
    [SerializeField]
    private Material                            Material_;
    [SerializeField]
    private float                               WalkMotionSpeed_;
    [SerializeField]
    private int                                 Mission_;
    /// <summary>
    /// Float loaded as it is; nothing in this class applies it to a transform.
    /// </summary>
    [SerializeField]
    private float                               Scale_;
    [SerializeField]
    private Material                            ShotMaterial_;
    //防衛弾の種類
    [SerializeField]
    private int                                 CounterShotID_;

    public int ID
    {
        get { return ID_; }
    }

    public Difficulties Difficulty
    {
        get { return Difficulty_; }
    }

    public string Name
    {
        get { return Name_; }
    }

    public int HP
    {
        get { return HP_; }
    }

    public int Score
    {
        get { return Score_; }
    }

    public bool Destroy
    {
        get { return Destroy_; }
    }

    public int SoundGroup
    {
        get { return SoundGroup_; }
    }

    public Material Material
    {
        get { return Material_; }
    }

    public float WalkMotionSpeed
    {
        get { return WalkMotionSpeed_; }
    }

    public int Mission
    {
        get { return Mission_; }
    }

    public float Scale
    {
        get { return Scale_; }
    }

    public Material ShotMaterial
    {
        get { return ShotMaterial_; }
    }

    public int CounterShotID
    {
        get { return CounterShotID_; }
    }

    /// <summary>
    /// Key for EnemyMaster lookups; returns ID.
    /// </summary>
    public int GetKey()
    {
        return ID;
    }
}
