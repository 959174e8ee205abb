using UnityEngine;

/// <summary>
/// Turns timeline weapon commands into effects. The laser switches the first object of the normal
/// shot manager on or off. Ixion fires one pooled bullet through WDShotManager on every fifth frame
/// of the shot point.
/// </summary>
public class WDShot : MonoBehaviour
{
    [SerializeField]
    private WDShotManager shotIxionManager;
    [SerializeField]
    private WDNomalShotManager shotmanager;
  
    /// <summary>
    /// レーザー照射(ホーミング)
    /// </summary>
    /// <param name="weaponType"></param>
    /// <param name="time"></param>
    /// <param name="timeLength"></param>
    public void ShotIrradiationLazer(int weaponType, int time, int timeLength)
    {
        // The beam turns off for the last 10 frames; with timeLength 60, it is on for times 0 to
        // 49.
        if (time >= timeLength - 10)
        {
            shotmanager.nomalShotObj[0].SetActive(false);
        }
        else
        { 
            shotmanager.nomalShotObj[0].SetActive(true);
      
        }
        
    }
    /// <summary>
    /// 素弾
    /// </summary>
    /// <param name="weaponType"></param>
    /// <param name="time"></param>
    /// <param name="timeLength"></param>
    public void ShotIxion(int weaponType, int time, int timeLength)
    {
        // Fires at times 0, 5, 10 and so on within the point.
        if (time % 5 != 0)
        {
            return;
        }
        // An interval of 0 makes the coroutine fire once and end at once.
        shotIxionManager.Shot(transform, 0);
    }

}
