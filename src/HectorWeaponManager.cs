/*
 * Switches between weapon models kept in an array indexed by the weapon type enum: setting
 * WeaponType hides every model, then shows the one Data picks for the new value.
 */
using UnityEngine;

public class HectorWeaponManager : MonoBehaviour
{
    public HectorWeaponType WeaponType
    {
        get
        {
            return weaponType;
        }
        set
        {
            weaponType = value;
            if ( Data != null )
            {
                // モデル切り替え
                for ( int i = 0; i < data.Length; i++ )
                {
                    data[i].gameObject.SetActive( false );
                }
                Data.gameObject.SetActive( true );
            }
        }
    }

    public WeaponData Data
    {
        get
        {
            // The enum's integer value is the array index, so the enum order must match the
            // serialized array order and every value must be within its bounds.
            return data[(int)WeaponType];
        }
    }

    [SerializeField]
    private HectorWeaponType weaponType;

    [SerializeField]
    private WeaponData[] data;
}
