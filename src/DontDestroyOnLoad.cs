/*
 * Keeps its GameObject alive across scene loads, marked in Awake.
 */
using UnityEngine;

[System.Serializable]
public class DontDestroyOnLoad : MonoBehaviour {

	virtual public void Awake () 
	{
		DontDestroyOnLoad (this.gameObject);
	}
}
