/*
 * Places a building on a size_X by size_Y block of grid cells, marks that block occupied in Start
 * and again at each turn end, and frees it in OnDestroy. Projectiles hitting it are stopped unless
 * melee. Those not owned by "enemy" take health off destructible buildings, which spawn deathFX
 * and are destroyed at zero health.
 */
using UnityEngine;

[System.Serializable]
public class Buildings : MonoBehaviour {

	public int health = 10;
	public bool isDestructible;
	public int size_X=1;
	public int size_Y=1;
	private Vector2 startPos = new Vector2(0,0);

	public int dirNmbr;
	public bool ranDir;
	
	public Transform deathFX;

	virtual public void Awake () 
	{
		startPos = new Vector2( Mathf.Round(transform.position.x/(statics.r) - statics.g*transform.position.z/(statics.b*statics.r) ),
						   				Mathf.Round(transform.position.z/(statics.b*statics.r) ) );
	}

	virtual public void Start ()
	{
		transform.position = new Vector3((startPos.x + statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
		
		// Random.Range with int bounds excludes the upper one, so only the three facings 0 to 2
		// are picked.
		if(ranDir)
			dirNmbr = Random.Range(0,3);
		
		switch(dirNmbr)
		{
			case 0: transform.forward = new Vector3(1, 0, 0);
				break;
			
			case 1: transform.forward = new Vector3(statics.g*statics.r, 0, statics.b*statics.r);
				break;
			
			case 2: transform.forward = new Vector3((1-statics.g)*statics.r, 0, -statics.b*statics.r);
				break;
		}

		for(int i=0; i<size_X; i++)
		{
			for(int j=0; j<size_Y; j++)
				statics.occupied[(int) startPos.x + 500 + i, (int) startPos.y + 500 + j] = true;
		}
	}

	virtual public void FixedUpdate()
	{
		if(statics.turnActive)
		{
			// Re-marking once per turn end restores cells cleared elsewhere, such as by the
			// grid-wide wipe in Boundary.OnDestroy.
			if( statics.currentDuration == statics.turnDuration ) 
			{
				for(int i=0; i<size_X; i++)
				{
					for(int j=0; j<size_Y; j++)
						statics.occupied[(int) startPos.x + 500 + i, (int) startPos.y + 500 + j] = true;
				}
			}
		}
	}

	virtual public void OnTriggerEnter ( Collider item ) 
	{
		if( item.tag == "Projectile" ) 
		{
			if(isDestructible && ((Projectile)item.GetComponent(typeof(Projectile))).owner != "enemy" )
				health -= ((Projectile)item.GetComponent(typeof(Projectile))).damage;
			// Non-melee shots stop here even against indestructible buildings; melee ones pass
			// through but still deal damage.
			if(!((Projectile)item.GetComponent(typeof(Projectile))).melee)
			{
				((Projectile)item.GetComponent(typeof(Projectile))).hit = true;
				((Projectile)item.GetComponent(typeof(Projectile))).life = 0;
				
				if(((Projectile)item.GetComponent(typeof(Projectile))).impactSFX)
				{
					AudioClip hitSFX = ((Projectile)item.GetComponent(typeof(Projectile))).impactSFX;
					audio.PlayOneShot(hitSFX);
				}
			}
			
			// Indestructible buildings keep their starting health, since only destructible ones
			// are damaged above.
			if (health <= 0) 
			{
				Instantiate (deathFX, transform.position + new Vector3(0,5,0), Quaternion.identity); 
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Frees the whole block that Start marked.
	/// </summary>
	virtual public void OnDestroy () 
	{
		for(int i=0; i<size_X; i++)
		{
			for(int j=0; j<size_Y; j++)
				statics.occupied[(int) startPos.x + 500 + i, (int) startPos.y + 500 + j] = false;
		}
	}
}
