/*
 * Computes a camera position that frames a set of world points for a given rotation and half
 * field-of-view angles. An instance stores those settings, which default to Camera.main. getCamPos
 * passes them to calcCamPos, which uses maxDotVec to find the extreme point against each side of
 * the frustum.
 */
using UnityEngine;
using System;

public class CamAutoPos {

	public Quaternion rot;
	public float vfv;
	public float hfv;
	public float Znear;
	public float Zfar;

	public CamAutoPos(Quaternion? rot = null, float vfv = float.NaN, float hfv = float.NaN,
		float Znear = -1.0f, float Zfar = -1.0f) {

		this.rot = (rot != null) ? (Quaternion)rot : Camera.main.transform.localRotation;
		this.vfv = float.IsNaN(vfv) ? (0.5f * Camera.main.fieldOfView) : vfv;
		// Derives the horizontal half-angle from the vertical one and the aspect ratio. For
		// example, vfv 30° on a 1920×1080 screen gives atan(0.577 × 1.778) ≈ 45.7°.
		this.hfv = float.IsNaN(hfv) ? (Mathf.Rad2Deg * Mathf.Atan2(Mathf.Tan(Mathf.Deg2Rad * this.vfv) * Screen.width, Screen.height)) : hfv;
		this.Znear = (Znear >= 0.0f) ? Znear : Camera.main.nearClipPlane;
		this.Zfar = (Zfar >= 0.0f) ? Zfar : Camera.main.farClipPlane;
	}

	public override bool Equals(System.Object obj) {

		if (obj == null) { return false; }

		CamAutoPos ca = obj as CamAutoPos;
		if ( ca == null) { return false; }

		return ( (rot == ca.rot) && (vfv == ca.vfv) && (hfv == ca.hfv)
			&& (Znear == ca.Znear) && (Zfar == ca.Zfar) );
	}
	public override int GetHashCode()
	{
		return (int)(vfv * hfv);
	}

	/// <summary>
	/// Returns the largest projection of the points onto vVec. Starting from NaN lets the first
	/// point win, and an empty array yields NaN.
	/// </summary>
	public static float maxDotVec(Vector3[] posTrCam, Vector3 vVec) {

		float vVal;
		float ret = float.NaN;

		for ( int i = 0; i < posTrCam.Length; i++ ) {

			vVal = Vector3.Dot(posTrCam[i], vVec);
			if ( (vVal > ret) || float.IsNaN(ret) ) { ret = vVal; }
		}

		return ret;
	}

	public static Vector3 calcCamPos(Vector3[] targetPos, Quaternion? rot = null, float vfv = float.NaN,
		float hfv = float.NaN, float Znear = 0.0f, float Zfar = float.PositiveInfinity) {

			Quaternion q = (rot != null) ? (Quaternion)rot : Camera.main.transform.localRotation;
			vfv = float.IsNaN(vfv) ? (0.5f * Camera.main.fieldOfView) : vfv;
			hfv = float.IsNaN(hfv) ? (Mathf.Rad2Deg * Mathf.Atan2(Mathf.Tan(Mathf.Deg2Rad * vfv) * Screen.width, Screen.height)) : hfv;

					float d1r = Mathf.Deg2Rad * vfv;
					float b1 = Mathf.Sin(d1r);	float a1 = Mathf.Cos(d1r);
					float d2r = Mathf.Deg2Rad * hfv;
					float b2 = Mathf.Sin(d2r);	float a2 = Mathf.Cos(d2r);

			// These are side-plane normals in camera space. The camera just touches a plane when
			// its own dot product equals the largest one among the points.
			Vector3 vU = new Vector3(0.0f, -a1, -b1);
			Vector3 vD = new Vector3(0.0f, a1, -b1);
			Vector3 vL = new Vector3(-a2, 0.0f, -b2);
			Vector3 vR = new Vector3(a2, 0.0f, -b2);

			float valU = maxDotVec(targetPos, q * vU);
			float valD = maxDotVec(targetPos, q * vD);
			float valL = maxDotVec(targetPos, q * vL);
			float valR = maxDotVec(targetPos, q * vR);
			float valF = maxDotVec(targetPos, q * Vector3.back);

			// Solves the paired plane equations: x and y centre between opposite sides, and z
			// takes the farthest-back of the vertical, horizontal and near-plane requirements. For
			// example, with 45° angles, points (±1,0,0) and identity rotation, the result is
			// (0,0,-1).
			return q * new Vector3(0.5f * (valR - valL) / a2,
														0.5f * (valD - valU) / a1,
														-Mathf.Max(new float[] { 0.5f * (valL + valR) / b2,
																											0.5f * (valU + valD) / b1,
																											valF + Znear }));
																										}

	public Vector3 getCamPos(Vector3[] targetPos) {

		return calcCamPos(targetPos, rot, vfv, hfv, Znear, Zfar);
	}
}
