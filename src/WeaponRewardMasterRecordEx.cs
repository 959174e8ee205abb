/*
 * Helpers that present the five numbered weapon and rate columns of a reward record as slots 0 to
 * 4, so reward code can loop over them.
 */
using UnityEngine;

internal static class WeaponRewardMasterRecordEx {
    public static int GetWeaponId(this WeaponRewardMasterRecord self, int index) {
        switch (index) {
            case 0: return self.WeaponID1;
            case 1: return self.WeaponID2;
            case 2: return self.WeaponID3;
            case 3: return self.WeaponID4;
            case 4: return self.WeaponID5;
            // Indices outside 0 to 4 return weapon id 0.
            default: return 0;
        }
    }

    public static float GetRate(this WeaponRewardMasterRecord self, int index) {
        switch (index) {
            // A slot whose weapon id is 0 always weighs 0, so empty slots add nothing to the total
            // rate.
            case 0: return self.WeaponID1 == 0 ? 0 : self.Rate1;
            case 1: return self.WeaponID2 == 0 ? 0 : self.Rate2;
            case 2: return self.WeaponID3 == 0 ? 0 : self.Rate3;
            case 3: return self.WeaponID4 == 0 ? 0 : self.Rate4;
            case 4: return self.WeaponID5 == 0 ? 0 : self.Rate5;
            default: return 0;
        }
    }

    public static float GetTotalRate(this WeaponRewardMasterRecord self) {
        // Sum of the five slot weights; slots of 50, 30, 20 and two empty ones give 100.
        return self.GetRate(0) + self.GetRate(1) + self.GetRate(2) + self.GetRate(3) + self.GetRate(4);
    }

    public static int GetCount(this WeaponRewardMasterRecord self) {
        // Fixed at five to match the slots handled by GetWeaponId and GetRate.
        return 5;
    }
}
