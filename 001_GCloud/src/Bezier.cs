/*
 * Evaluates Bézier curves in Bernstein form. Each GetPoint overload takes the control points of a
 * quadratic, cubic, quartic or quintic curve plus a parameter t. GetFirstDerivative gives the
 * tangent vector of the quadratic and cubic curves. All the functions are static and keep no
 * state.
 */
using UnityEngine;

public static class Bezier{
	
	/// <summary>
	/// Quadratic point, with t clamped to [0,1]. For example, t=0.5 gives weights 0.25, 0.5 and
	/// 0.25, so the result is 0.25*p0 + 0.5*p1 + 0.25*p2.
	/// </summary>
	public static Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, float t) {
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			oneMinusT * oneMinusT * p0 +
			2f * oneMinusT * t * p1 +
			t * t * p2;
	}
	
	/// <summary>
	/// Unlike the other functions, this one does not clamp t, so values outside [0,1] extrapolate
	/// the tangent.
	/// </summary>
	public static Vector3 GetFirstDerivative (Vector3 p0, Vector3 p1, Vector3 p2, float t) {
		return
			2f * (1f - t) * (p1 - p0) +
			2f * t * (p2 - p1);
	}
	
	public static Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			oneMinusT * oneMinusT * oneMinusT * p0 +
			3f * oneMinusT * oneMinusT * t * p1 +
			3f * oneMinusT * t * t * p2 +
			t * t * t * p3;
	}
	
	public static Vector3 GetPoint (
		Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4,
		float t
	) {
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			oneMinusT * oneMinusT * oneMinusT * oneMinusT * p0 +
			4f * oneMinusT * oneMinusT * oneMinusT * t * p1 +
			6f * oneMinusT * oneMinusT * t * t * p2 +
			4f * oneMinusT * t * t * t * p3 +
			t * t * t * t * p4;
	}
	/// <summary>
	/// Quintic point with binomial weights 1, 5, 10, 10, 5, 1.
	/// </summary>
	public static Vector3 GetPoint (
		Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 p5,
		float t
		) {
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			oneMinusT * oneMinusT * oneMinusT * oneMinusT * oneMinusT * p0 +
				5f * oneMinusT * oneMinusT * oneMinusT * oneMinusT * t * p1 +
				10f * oneMinusT * oneMinusT * oneMinusT * t * t * p2 +
				10f * oneMinusT * oneMinusT * t * t * t * p3 +
				5f * oneMinusT * t * t*t * t*p4 +
				t * t * t * t * t * p5;
	}

	public static Vector3 GetFirstDerivative (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			3f * oneMinusT * oneMinusT * (p1 - p0) +
			6f * oneMinusT * t * (p2 - p1) +
			3f * t * t * (p3 - p2);
	}

}
