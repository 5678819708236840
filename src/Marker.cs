using System;
using UnityEngine;

[Serializable]
public class Marker : MonoBehaviour
{
	public void  Update()
	{
		// Turns the marker to 90 degrees about the vertical axis every frame, whichever way its
		// parent faces.
		transform.rotation = Quaternion.Euler(0, 90, 0);
	}
}
