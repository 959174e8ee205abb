/*
 * Fires a volley of pooled SubWeapon1 beams, fanning them across the weapon's Angle with random
 * jitter, and tracks which objects were already damaged. The hit list is cleared in Update. Each
 * bullet resolves its first end point inside Shot, so every beam of one volley shares the same
 * list: five beams striking one enemy yield a single damage call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubWeapon1Manager : WeaponManagerbase<SubWeapon1> {

    [SerializeField]
    Color[] colors;

    private List<GameObject> hitList = new List<GameObject>();

    protected override bool Shot(Vector3 position, float time, WeaponMasterRecord weapon) {

        Mazzle.Flash(0.1f, MazzleFlashColors[weapon.Color], 3.5f, 25);

        var localPosition = transform.worldToLocalMatrix.MultiplyPoint(position);
        // The muzzle's local offset bends the aim. A local x of 5 adds 15° of yaw, and a local z
        // of 10 adds -15° to the base 45° pitch.
        var sx = localPosition.x / 10 * 30;
        var sz = localPosition.z / 10 * -15;
        for (int i = 0; i < weapon.Count; i++) {
            float x = 0;
            if (weapon.Angle != 0 && weapon.Count > 1) {
                // Beams spread evenly from -Angle/2 to +Angle/2: Angle 30 with Count 4 gives -15,
                // -5, 5 and 15 degrees. A single beam or an Angle of 0 fires straight.
                x = -weapon.Angle / 2 + i * weapon.Angle / (weapon.Count - 1);
            }
            float r = UnityEngine.Random.Range(weapon.Fluctuations / -2, weapon.Fluctuations / 2);
            x += r;
            float y = UnityEngine.Random.Range(weapon.Fluctuations / -2, weapon.Fluctuations / 2);
            // Beams aimed further off centre by random spread come out shorter; shots at full
            // Fluctuations offset reach zero length. Without spread every beam has full length.
            var val = Quaternion.Euler(45 + y + sz, x + sx, 0) * Vector3.forward * (weapon.Fluctuations == 0 ? 1 : 1 - Mathf.Sqrt(y * y + r * r) / weapon.Fluctuations) * weapon.Speed;
            // Converted to world space; this is the offset vector SubWeapon1.Shot expects, not an
            // end point.
            val = transform.localToWorldMatrix.MultiplyVector(val);

            Shot(position, val, weapon);
        }

        // Reports success even when no bullet could be fetched.
        return true;
    }

    private void Shot(Vector3 position, Vector3 destPosition, WeaponMasterRecord weapon) {
        // An empty pool gives null, and that beam is skipped.
        var bullet = this.FetchBullet();
        if (bullet != null) {
            bullet.color = colors[weapon.Color];
            bullet.Shot(position, destPosition, weapon);
        }
    }

    // Update is called once per frame
    void Update() {
        hitList.Clear();
    }

    public bool IsHit(GameObject enemy) {
        // The first call for an object since the last clear records it and returns true; repeat
        // calls return false.
        if (hitList.Contains(enemy)) return false;
        hitList.Add(enemy);
        return true;
    }
}
