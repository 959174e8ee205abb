/*
 * Keeps a target transform following this timeline-driven object. During play, while the current
 * timeline point is an InterpObject, the target's local position chases this object at 10 units
 * per second, and this object can take the target's rotation. Otherwise the target snaps to this
 * object's pose.
 */
using UnityEngine;
using ShootingEngine;

public class EventPlayer
	: MoveObject
{
	[SerializeField]
	Transform target;

	[SerializeField]
	bool enableRotation;

	public override void UpdateObject (TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
	{
		// Timeline objects of any other type leave both this object and the target untouched.
		var tlo = tloBase as TimeLineObject;
		if(tlo == null){
			return;
		}

		base.UpdateObject(tlo, time, fieldMtx);

		if(Application.isPlaying)
		{
			int tloTime = time - tlo.StartTime;
			var tp = tlo.GetPointAtTime(tloTime);
			if(tp is InterpObject)
			{
				Vector3 endPos;
				Quaternion endRot;
				var iop = tp as InterpObject;

				this.GetPositionAndRotation(tlo, tlo.StartTime + iop.EndTime + 1,
				                            fieldMtx, out endPos, out endRot);

				// Converts this object's world position into the target's parent space, so it can
				// be compared with target.localPosition.
				Vector3 vec = target.parent.worldToLocalMatrix.MultiplyPoint(transform.position);
				Vector3 subVec = vec - target.localPosition;
				// Snaps when the remaining gap is shorter than one frame's step, so the target
				// never overshoots.
				if(subVec.magnitude < 10f * Time.deltaTime){
					target.localPosition = vec;
				}else{
					target.localPosition += subVec.normalized * 10f * Time.deltaTime;
				}
				if(enableRotation){
					transform.rotation = target.rotation;
				}
				return;
			}
		}

		target.position = transform.position;
		if(enableRotation){
			target.rotation = transform.rotation;
		}

	}
}
