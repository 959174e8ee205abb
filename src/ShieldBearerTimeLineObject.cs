/*
 * Timeline entry that carries a serialized shield ID, exposed through ShieldID.
 */
using ShootingEngine;
using UnityEngine;

public class ShieldBearerTimeLineObject : TimeLineObject
{
    [SerializeField]
    private int shieldID;

    public int ShieldID { get { return shieldID; } set { shieldID = value; } }
}
