/*
 * Defines a weapon type row of ID, type number and name. WeaponTypeMaster stores these rows keyed
 * by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponTypeMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		[SerializeField] private int TypeID_;
		[SerializeField] private string Name_;

    public int ID
    {
        get { return ID_; }
    }
    public int TypeID
    {
        get { return TypeID_; }
    }
    public string Name
    {
        get { return Name_; }
    }
    
    /// <summary>
    /// The key is ID, not TypeID, so a lookup by type number requires enumerating the table.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class WeaponTypeMaster : SpreadSheet<WeaponTypeMasterRecord, int>
{
}
