/*
 * Defines a reward row linking a mission number, an item type and a kill count.
 * ShootUpTimeRewardMaster stores these rows keyed by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class ShootUpTimeRewardMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		[SerializeField] private int MissionNo_;
		[SerializeField] private ItemTypes ItemType_;
		[SerializeField] private int KillCount_;
    
    public int ID
    {
        get { return ID_; }
    }
    public int MissionNo
    {
        get { return MissionNo_; }
    }
    public ItemTypes ItemType
    {
        get { return ItemType_; }
    }
    public int KillCount
    {
        get { return KillCount_; }
    }
    
    /// <summary>
    /// The key is ID, not MissionNo, so gathering rewards for a mission requires enumerating the
    /// table.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class ShootUpTimeRewardMaster : SpreadSheet<ShootUpTimeRewardMasterRecord, int>
{
}
