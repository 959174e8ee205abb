// Stand-in for the on-screen log helper (headless): lines go to the engine log.
using UnityEngine;

public static class OnScreenLog
{
    public static void Add(string msg) => Debug.Log(msg);
}
