/*
 * A floor tile that collapses after the player leaves it. Start snaps it to its grid cell at
 * height 0 and sets that cell's occupied entry to false. When the player exits, the entry becomes
 * true and the tile shrinks until it is destroyed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Platform : MonoBehaviour
{
	
	private Vector2 startPos = new Vector2(0, 0);
	private bool falling;

    public void Awake()
    {
        startPos = new Vector2(
            Mathf.Round((transform.position.x / statics.r) - statics.g * transform.position.z / (statics.b * statics.r)),
            Mathf.Round(transform.position.z / (statics.b * statics.r)));
    }
	
	public void Start () {
		transform.position = new Vector3((startPos.x + statics.g * startPos.y) * statics.r, 0, statics.b * startPos.y * statics.r);
		transform.forward = new Vector3 (1, 0, 0);
		statics.occupied [(int)(startPos.x + 500), (int)(startPos.y + 500)] = false;
	}
	
	public void Update (){		
		if (falling)
			transform.localScale = transform.localScale - new Vector3(2,2,2)*Time.deltaTime;
	}
	
	public void OnTriggerExit(Collider item){
		if (item.tag == "Player"){
			statics.occupied [(int)(startPos.x + 500), (int)(startPos.y + 500)] = true;
			falling = true;
			Destroy(gameObject, 0.5f);
		}
	}
	
}
