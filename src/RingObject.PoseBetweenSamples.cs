using ShootingEngine;
using UnityEngine;

public partial class RingObject
{
    /// <summary>
    /// Pose between two sample times of the path: the ring sits halfway between the ground
    /// positions at localTime and localTime2 and faces from the first to the second, with the
    /// mean ground normal as up (a RangerTimeLineObject with useRotation keeps the authored
    /// rotation of the second sample). With checkTwice false only localTime is sampled. When the
    /// two samples coincide, a single rotation point fixes the facing, else the current one is
    /// kept. A zero position means "no position", as in the 5-argument version.
    /// </summary>
    void GetPositionAtTime(TimeLineObject tlo, int localTime, int localTime2, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation, bool checkTwice)
    {
        Vector3 up;
        position = GetPositionAtTime(tlo, localTime, fieldMtx, out up, out rotation);
        if (position == Vector3.zero || !checkTwice)
        {
            return;
        }

        Vector3 up2;
        Quaternion rotation2;
        Vector3 position2 = GetPositionAtTime(tlo, localTime2, fieldMtx, out up2, out rotation2);
        if (position2 != Vector3.zero && position2 != position)
        {
            var rangerTlo = tlo as RangerTimeLineObject;
            if (rangerTlo != null && rangerTlo.useRotation)
            {
                rotation = rotation2;
            }
            else
            {
                rotation = Quaternion.LookRotation(position2 - position, Vector3.Lerp(up, up2, 0.5f));
            }
            position = Vector3.Lerp(position, position2, 0.5f);
        }
        else
        {
            PointObject[] rotationPoints = tlo.GetTimeObjects<PointObject>(i => i.RotationEnabled);
            rotation = rotationPoints.Length == 1 ? Quaternion.Euler(rotationPoints[0].Rotation) : transform.rotation;
        }
    }
}
