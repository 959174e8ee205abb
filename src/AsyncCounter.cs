/*
 * Keeps a static count of outstanding asynchronous work. IsBusy is true while the count is above
 * zero, and each change between idle and busy is logged on screen.
 */
using UnityEngine;

public static class AsyncCounter
{
    private static int counter = 0;  // 参照カウント
    public static bool IsBusy{get{return counter > 0;}} //参照しているならtrue

    public static void IncrementRef(){  // 参照を開始した
        if (!IsBusy) {
            OnScreenLog.Add ("AsyncCounter: Idle -> Busy ");
        }
        counter++;  // カウントアップ
    }
    public static void DecrementRef(){  //参照を終了した
        counter--;//カウントダウン
        if(!IsBusy){
            OnScreenLog.Add("AsyncCounter: Busy -> Idle");
        }
        
    }
}
