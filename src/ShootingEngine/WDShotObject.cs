/*
 * Timeline point that tells a WD which weapon to fire while the timeline is inside it. WDObject
 * reads WeaponType and TimeLength from it and passes them to WDShot. A new point lasts 60 frames
 * and fires nothing.
 */
using UnityEngine;

namespace ShootingEngine
{
    public class WDShotObject : PointObject
    {
        /// <summary>
        /// Overrides the base property so it can also be written, backed by the inherited
        /// timeLength field.
        /// </summary>
        public override int TimeLength
        {
            get { return timeLength; }
            set { timeLength = value; }
        }


        //WeaponStatus
        public enum WeaPonTypes
        {
            None = -1,   // 何も発射しない(動画アップ用)
            Laser = 0,   // 照射レーザー(ホーミング)
            Ixion = 1,   // 素弾

        }

        //武器の種類
        [SerializeField]
        private WeaPonTypes weaponType=WeaPonTypes.None;

        public WDShotObject()
        {
            TimeLength = 60;
        }

        #region プロパティ
        public WeaPonTypes WeaponType
        {
            get { return weaponType; }
            set { weaponType = value; }

        }
        #endregion
    }
}
