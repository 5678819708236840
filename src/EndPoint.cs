/*
 * Acts as a level exit on one grid cell. It counts Enemy-tagged objects in Awake and blocks its
 * cell until that count, lowered by Crystal deaths, reaches zero, then opens. When the Player
 * enters, it despawns the player, resets turn and the grid, and loads nextLevel.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EndPoint : MonoBehaviour {

	public Transform deathFX;
	
	public static int enemyNmbr;

	public string nextLevel;

	private Vector2 endPos;

	private bool closed = true;

	virtual public void Awake () 
	{
		endPos = new Vector2( Mathf.Round(transform.position.x/(statics.r) - statics.g*transform.position.z/(statics.b*statics.r) ),
						   				Mathf.Round(transform.position.z/(statics.b*statics.r) ) );
		
		enemyNmbr = 0;
		// The count is static, so it is reset per scene here and shared with Crystal.
		enemyNmbr = GameObject.FindGameObjectsWithTag("Enemy").Length;		
	}
	
	virtual public void Start () 
	{
		transform.position = new Vector3((endPos.x + statics.g*endPos.y)*statics.r, 0, statics.b*endPos.y*statics.r);
		
		statics.occupied[(int) endPos.x + 500, (int) endPos.y + 500] = true;
	}

	virtual public void Update () 
	{
		// closed makes the opening effects run only once.
		if(enemyNmbr < 1 && closed)
		{
			statics.occupied[(int) endPos.x + 500, (int) endPos.y + 500] = false;
			GameObject.Find("EndPoint_Mesh").renderer.materials[1].color = new Color(0,1,0,1);
			GameObject.Find("Barrier").renderer.material.SetColor("_TintColor", new Color(0,0,0,0));
			Instantiate (deathFX, transform.position + new Vector3(0,15,0), Quaternion.identity); 
			closed = false;
		}
	}
	
	/// <summary>
	/// Returning IEnumerator lets Unity run this as a coroutine, so the waits delay the despawn and
	/// the level load.
	/// </summary>
	virtual public IEnumerator OnTriggerEnter ( Collider item ) 
	{
		if( item.tag == "Player" ) 
		{
			statics.playerActive = false;

			yield return new WaitForSeconds(0.5f);

			item.gameObject.SendMessage("despawn");
			
			yield return new WaitForSeconds(1.5f);
			
			statics.turn = 0;
			
			for ( int i = 0; i < 1000; i++ ) 
			{
				for ( int j = 0; j < 1000; j++ ) 
					statics.occupied[i,j] = false;
			}
			
			Application.LoadLevel(nextLevel);
		}
	}
}
