/*
 * Adds a recovery master lookup that returns the first row matching a difficulty, or row zero when
 * no row matches.
 */
using UnityEngine;

// 回復マスタ拡張
public static class RecoveryMasterEx
{
    public static RecoveryMasterRecord FindEx (this RecoveryMaster self, Difficulties diff)
    {
        for ( int i = 0; i < self.Rows; i++ )
        {
            if ( self[i].Difficulty == diff )
            {
                return self[i];
            }
        }

        // 一応一行目返しとくか...
        return self[0];
    }
}
