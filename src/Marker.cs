using System;
using UnityEngine;

[Serializable]
public class Marker : MonoBehaviour
{
	public void  Update()
	{
		float dirX = 90f;
		Quaternion transformrotation = transform.rotation;
		// Writes 90 straight into the y component of the quaternion, not into an angle, and does
		// it every frame, so any rotation made elsewhere is overwritten.
		transformrotation.y = dirX;
		transform.rotation = transformrotation;
	}
}
