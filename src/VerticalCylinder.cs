/*
 * Tests a 3D segment against an upright cylinder whose base centre is p. The segment is projected
 * onto the XZ plane and cut with the circle of the given radius. Each 2D crossing, nearest to a
 * first, is mapped back onto the 3D segment and accepted when its height lies between p.y and p.y
 * + height.
 */
using UnityEngine;

public struct VerticalCylinder
{
	public Vector3 p;
	public float radius;
	public float height;

	public bool Raycast(Vector3 a, Vector3 b, ref Vector3 point)
	{
		Vector2 crossPoint1 = Vector2.zero;
		Vector2 crossPoint2 = Vector2.zero;
		Vector2 va = new Vector2(a.x, a.z);
		Vector2 vb = new Vector2(b.x, b.z);
		int cross = LineCircle(va, vb, new Vector2(p.x, p.z), radius, ref crossPoint1, ref crossPoint2);
		if (cross >= 1)
		{
			// The fraction along the projected segment equals the fraction along the 3D segment,
			// so Lerp gives the 3D point.
			float distance = Vector2.Distance(va, crossPoint1) / Vector2.Distance(va, vb);
			point = Vector3.Lerp(a, b, distance);
			if (point.y >= p.y && point.y <= p.y + height) { return true; }
			if (cross==2)
			{
				distance = Vector2.Distance(va, crossPoint2) / Vector2.Distance(va, vb);
				point = Vector3.Lerp(a, b, distance);
				if (point.y >= p.y && point.y <= p.y + height) { return true; }
			}
		}
		return false;
	}

	int LineCircle(Vector2 a, Vector2 b, Vector2 p, float r, ref Vector2 crossPoint1, ref Vector2 crossPoint2)
	{
		var ba = b - a;
		var pa = p - a;
		var normalized = ba.normalized;
		var d = Vector2.Dot(normalized, pa);
		// f is the foot of the perpendicular from the circle centre onto the line through a and b.
		var f = a + normalized * d;
		Vector2 vec = f - p;
		float distance = vec.magnitude;
		if (distance > r) { return 0; }
		if (distance < r)
		{
			// 交点の算出（２つある場合）
			float angle, cos;	// 線分 a-b と p-cpx の角度
			if (distance > 0.001f)
			{
				angle = Mathf.Atan2(vec.y, vec.x);
				// The crossings lie at the angle of the centre-to-foot vector, plus and minus
				// acos(distance / r).
				cos = Mathf.Acos(distance / r);
			}
			else
			{
				// With the centre on the line, the angle comes from the line's normal and is
				// offset by a right angle, which puts both crossings on the line.
				Vector2 v3 = b - a;
				float an = v3.y;
				float bn = -v3.x;
				float cn = -an * a.x - bn * a.y;
				angle = Mathf.Atan2(bn, an);
				cos = Mathf.PI * 0.5f;
			}
			Vector2 cp1 = new Vector2(p.x + r * Mathf.Cos(angle + cos), p.y + r * Mathf.Sin(angle + cos));
			Vector2 cp2 = new Vector2(p.x + r * Mathf.Cos(angle - cos), p.y + r * Mathf.Sin(angle - cos));

			// ベクトルのドット積が正の数ならベクトルaとbの視点側から見て同じ方向にあり、
			// 負の数なら逆向きになる（直交していれば０）
			var dot1 = Vector2.Dot(normalized, cp1 - a);
			var dot2 = Vector2.Dot(normalized, cp2 - a);
			// A crossing counts only if its projection falls between a and b.
			bool sub1 = (dot1 >= 0.0f && dot1 <= ba.magnitude);
			bool sub2 = (dot2 >= 0.0f && dot2 <= ba.magnitude);
			
			if (sub1 && sub2)
			{
				// Orders the crossings so that crossPoint1 is nearer a. E.g. a (0,0), b (10,0),
				// centre (5,1), r 2: the crossings are at x 6.73 and 3.27; d 5 is not below dot2
				// 3.27, so crossPoint1 is (3.27, 0).
				crossPoint1 = d < dot2 ? cp1 : cp2;
				crossPoint2 = d < dot2 ? cp2 : cp1;
				return 2;
			}
			if (sub1) {
				crossPoint1 = cp1;
				return 1;
			}
			if (sub2) {
				crossPoint1 = cp2;
				return 1;
			}
			return 0;
		}
		// A tangent line, at a distance of exactly r, stores the touch point but returns 0, so
		// Raycast treats it as a miss.
		crossPoint1 = f;

		return 0;
	}
}
