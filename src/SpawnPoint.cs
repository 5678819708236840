/*
 * Marks where the player respawns: it autosaves on load, snaps itself to the centre of its hex
 * cell and tells the Player-tagged object to run respawn.
 */
using UnityEngine;

public class SpawnPoint: MonoBehaviour {

	//PUBLIC INITIALIZATION
	public Vector2 spawnPos;
	
	//INITIALIZE
	void Awake () 
	{
	SaveLoad.autoSave();
	spawnPos = new Vector2(Mathf.Round(transform.position.x/(statics.r) - (statics.g * transform.position.z/(statics.b*statics.r))), Mathf.Round(transform.position.z/(statics.b*statics.r)));
	}
	
	void Start () 
	{
	transform.position = new Vector3((spawnPos.x+statics.g*spawnPos.y)*statics.r,0,statics.b*(spawnPos.y)*statics.r);
	GameObject.FindWithTag("Player").SendMessage("respawn");
	}
 
	}
