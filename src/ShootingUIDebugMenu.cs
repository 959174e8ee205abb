/*
 * Debug menu component holding serialized references to the game status, a pause menu and the
 * weapon selector. Its public handlers contain no statements, so calling any of them has no
 * effect.
 */
using UnityEngine;

/// <summary>
/// デバッグメニュー
/// </summary>
public class ShootingUIDebugMenu : MonoBehaviour
{
    /// <summary>
    /// 状態データ
    /// </summary>
    [SerializeField]
    private GameStatus status;

    [SerializeField]
    private Menu pauseMenu;

    /// <summary>
    /// 武器選択
    /// </summary>
    [SerializeField]
    private WeaponSelector weaponSelector;

    public void OnCloseDebugMenu()
    {
    }

    public void OnDebugMuteki()
    {
    }

    public void OnDebugUnlimitedEnergy()
    {
    }

    public void UpdateDebugMenu()
    {
    }

    public void OnSelectWeapon()
    {
    }
	public void OnToggleShotEffect() {
	}

    public void OnToggleSUTShot() {
	}
}
