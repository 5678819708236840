/*
 * Removes its own GameObject as soon as it starts.
 */
using UnityEngine;

[System.Serializable]
public class Destroy : MonoBehaviour {

	virtual public void Start () 
	{
		Destroy(this.gameObject);
	}
	
}
