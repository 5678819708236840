/*
 * Each frame, sets the camera at a fixed height and x offset from target and aims it there.
 */
using UnityEngine;

[System.Serializable]
public class CameraControl : MonoBehaviour {

	public float height = 15f;
	public float offset = 8f;
	
	public Transform target;

	virtual public void Update () 
	{
		transform.position = target.position + new Vector3(offset, height, 0);
		transform.LookAt(target);
	}
}
