using System;
using UnityEngine;

[Serializable]
public class Marker : MonoBehaviour
{
	public void  Update()
	{
		float dirX = 90f;
		// Turns the marker to 90 degrees about the vertical axis every frame, whichever way its
		// parent faces.
		Quaternion transformrotation = Quaternion.Euler(0, dirX, 0);
		transform.rotation = transformrotation;
	}
}
