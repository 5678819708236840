/*
 * Runs a crystal enemy on one hex grid cell. It is damaged by player and bomb projectiles, and on
 * death it rewards experience or updates its parent's child bookkeeping, and may drop a weapon. A
 * spawner crystal fires Projectiles in a fixed direction pattern. Turn by turn, it reserves a cell
 * ten steps out, shows spawnFX there, and then creates a child crystal linked back to it. Small
 * crystals relay incoming crystal shots as six-way bursts, two levels deep.
 */
using UnityEngine;

[System.Serializable]
public class Crystal : MonoBehaviour {

	public int maxHealth = 10;
	public int expWorth = 10;

	private Vector2 startPos;

	public int maxChild = 6;
	
	public int waitSpawn = 5;
	
	public int yOffset = 5;

	private int health;

	public bool small;
	public Transform drop;
	
	public bool spawner;
	public Transform child;
	public Transform spawnFX;

	private bool isChild;
	private Transform parent;
	
	private bool spawning = false;
	
	private Vector2 spawnTile;

	private Vector3 spawnPos;
	private int spawnInd = 0;

	private int childCount = 0;
	private int waitCur = 0;

	private Transform tempFX;

	/// <summary>
	/// One slot per hex direction; true while a living child holds that slot.
	/// </summary>
	private bool[] children = new bool[6];
	
	public Transform projectile;
	public Transform deathFX;
	
	private int waitProj = 0;
	
	private int waitRate = 0;

	private int fireDir;

	private Vector3 firePos;
	
	private bool dead = false;

	/// <summary>
	/// Indices into ranHead; seq1 is used above half health, and seq2 (twelve entries) at or below
	/// it, with fireDir cycling to match.
	/// </summary>
	private int[] seq1 = new int[]{1,3,4,2,5, 0};
	private int[] seq2 = new int[]{1,3,4,5,1,0,2,4,3,2,5, 0};
	
	private Transform marker;
	
	virtual public void Awake() 
	{
		startPos = new Vector2( Mathf.Round(transform.position.x/(statics.r) - statics.g*transform.position.z/(statics.b*statics.r) ),
						   				Mathf.Round(transform.position.z/(statics.b*statics.r) ) );
		
		children = new bool[6];
		
		foreach(Transform child in transform)
		{
			if(child.gameObject.tag == "Marker" )
				marker = child;
		}
	}
	
	virtual public void Start()
	{
		transform.position = new Vector3((startPos.x + statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
			
		statics.occupied[(int) startPos.x + 500, (int) startPos.y + 500] = true;
		
		health = maxHealth;
	}

	virtual public void Update()
	{
		// While no spawn is pending, each key press except Escape picks the next free slot and a
		// tile ten cells out in that direction, e.g. slot 1 gives tile (10, 0) from this crystal.
		if(Input.anyKey && !Input.GetKey(KeyCode.Escape) && spawner && !spawning)
		{
			findSpawn();
			
			spawnTile = 10*ranHead(spawnInd);
			
			spawnPos = generateWP(spawnTile, startPos);
			
			if(childCount < maxChild)
				spawning = true;
		}
	}
	
	virtual public void FixedUpdate ()
	{
		if(statics.turnActive)
		{
			// fire runs every physics step once waitProj has reached rateOfFire. Its own turn-end
			// reset returns waitProj to 0 before the increment below, so with rateOfFire 2 the
			// crystal shoots during every second turn.
			if(spawner && waitProj >= ((Projectile)projectile.GetComponent(typeof(Projectile))).rateOfFire)
				fire(projectile);
			
			if( statics.currentDuration == statics.turnDuration ) 
			{
				waitProj++;
				if(waitProj >= ((Projectile)projectile.GetComponent(typeof(Projectile))).rateOfFire)
				{
					fireDir++;
					// fireDir wraps after 5 at full health or after 11 at half or less, matching
					// the length of seq1 or seq2.
					if(fireDir > (health <= maxHealth/2 ? 11 : 5))
						fireDir=0;
				}

				if(spawner && childCount < maxChild)
				{
					// Reserves the target cell at every turn end until the child appears.
					statics.occupied[(int) spawnTile.x + (int) startPos.x + 500, (int) spawnTile.y + (int) startPos.y + 500] = true;
					if(tempFX == null)
						tempFX = (Transform) Instantiate (spawnFX, spawnPos + new Vector3(0,5,0), Quaternion.identity);
					// waitCur is checked before it is incremented. From 0 with waitSpawn 5, the
					// first child appears at the sixth turn end and later ones every five turn
					// ends.
					if( waitCur == waitSpawn ) 
					{
						Destroy(tempFX.gameObject);
						tempFX = null;
						spawn(child);
						waitCur = 0;
						childCount++;
					}
					waitCur++;
				}
			}
		}
	}

	virtual public void OnTriggerEnter ( Collider item ) 
	{
		if( item.tag == "Projectile" ) 
		{
			if(((Projectile)item.GetComponent(typeof(Projectile))).owner == "player" || ((Projectile)item.GetComponent(typeof(Projectile))).owner == "bomb")
			{
				health -= ((Projectile)item.GetComponent(typeof(Projectile))).damage;

				// Cutoff rises with damage, e.g. health 4 of 10 gives 0.6.
				marker.gameObject.renderer.material.SetFloat("_Cutoff", 1 - (float)health/(float)maxHealth);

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
				
				if (health <= 0) 
				{
					// dead guards the rewards, since Destroy takes effect only at the end of the
					// frame and further hits can arrive first.
					if(!dead)
					{
						if(!isChild)
						{
							PlayerStatus.exp += expWorth;
							EndPoint.enemyNmbr--;
						}
						if(isChild && parent != null)
						{
							((Crystal) (parent.GetComponent(typeof(Crystal)))).childCount = ((Crystal) parent.GetComponent(typeof(Crystal))).childCount - 1;
							((Crystal) (parent.GetComponent(typeof(Crystal)))).children[spawnInd] = false;
						}

						if(!small)
						{
							var weapon = (Transform) Instantiate (drop, transform.position, Quaternion.identity);
							((PickUpWeapon) weapon.GetComponent(typeof(PickUpWeapon))).startPos = startPos;
						}

						dead = true;
					}
					
					Instantiate (deathFX, transform.position + new Vector3(0,5,0), Quaternion.identity); 
					Destroy(this.gameObject);
				}
			}

			// Small crystals relay crystal shots: a "crystal" hit triggers six "crystal1" shots,
			// and those trigger six "crystal2" shots, which trigger nothing further.
			if(small && ((Projectile)item.GetComponent(typeof(Projectile))).owner == "crystal" )
			{
				if(((Projectile)projectile.GetComponent(typeof(Projectile))).birthSFX)
					audio.PlayOneShot(((Projectile)projectile.GetComponent(typeof(Projectile))).birthSFX);
				for(var i=0; i<6; i++)
				{
					fireDir=i;
					fire1(projectile);
				}
			}
			if(small && ((Projectile)item.GetComponent(typeof(Projectile))).owner == "crystal1" ) 
			{
				if(((Projectile)projectile.GetComponent(typeof(Projectile))).birthSFX)
					audio.PlayOneShot(((Projectile)projectile.GetComponent(typeof(Projectile))).birthSFX);
				for(var i=0; i<6; i++)
				{
					fireDir=i;
					fire2(projectile);
				}
			}
		}
	}

	virtual public void OnDestroy ( ) 
	{
		if(tempFX != null)
			Destroy(tempFX.gameObject);
		// Frees its own cell and, if a spawn is pending, the reserved tile.
		statics.occupied[(int) startPos.x + 500, (int) startPos.y + 500] = false;
		if(spawning) 
			statics.occupied[(int) spawnTile.x + (int) startPos.x + 500, (int) spawnTile.y + (int) startPos.y + 500] = false;
	}

	virtual public Vector3 generateWP (Vector2 dir, Vector2 origin) 
	{
		return new Vector3( (dir.x + origin.x + statics.g*(dir.y + origin.y))*statics.r, 0, statics.b*(dir.y + origin.y)*statics.r);
	}

	virtual public Vector2 ranHead ( object locNmbr ) 
	{
		var returnValue = new Vector2();		
		switch( locNmbr )
		{
			case 0:
				returnValue = new Vector2(0, 1);
				break;
			case 1:
				returnValue = new Vector2(1, 0);
				break;
			case 2:
				returnValue = new Vector2(1, -1);
				break;
			case 3:
				returnValue = new Vector2(0, -1);
				break;
			case 4:
				returnValue = new Vector2(-1, 0);
				break;
			case 5:
				returnValue = new Vector2(-1, 1);
				break;
			default:
				returnValue = new Vector2(0, 0);
				break;
		}
		
		return returnValue;
	}
	
	virtual public void spawn (Transform source)
	{
		statics.occupied[(int) spawnTile.x + (int) startPos.x + 500, (int) spawnTile.y + (int) startPos.y + 500] = false;
		
		Instantiate (deathFX, spawnPos + new Vector3(0,5,0), Quaternion.identity);

		// Instantiate runs the child's Awake at once but its Start later, so the fields set below
		// are in place before it snaps itself to spawnTile + startPos.
		var crystal = (Transform) Instantiate (source, spawnPos, Quaternion.identity); 

		children[spawnInd] = true;
		
		((Crystal) (crystal.GetComponent(typeof(Crystal)))).isChild = true;

		((Crystal) crystal.GetComponent(typeof(Crystal))).startPos = spawnTile + startPos;
		
		((Crystal) crystal.GetComponent(typeof(Crystal))).parent = this.transform;
		
		((Crystal) crystal.GetComponent(typeof(Crystal))).spawnInd = spawnInd;
		
		spawning = false;
	}

	virtual public void fire ( Transform tempAttk )
	{
		waitRate++;
		// Shots are spaced by turnDuration divided by projectile speed, e.g. turnDuration 20 and
		// projSpeed 3 give a shot every 6 steps; speeds below 1 count as 1.
		if ( waitRate >= Mathf.Floor(statics.turnDuration/Mathf.Max(((Projectile)tempAttk.GetComponent(typeof(Projectile))).projSpeed, 1)))
		{
			var rotation = ranHead(health <= maxHealth/2 ? seq2[fireDir] : seq1[fireDir] );
			var rotWP = generateWP(rotation, new Vector2(0,0));
			
			// Shots start yOffset above the crystal, and their life is then stretched by 10
			// percent and truncated, e.g. 10 becomes 11.
			var temp = (Transform) Instantiate (tempAttk, transform.position + new Vector3(0,yOffset,0), Quaternion.LookRotation(rotWP));
			
			((Projectile) temp.GetComponent(typeof(Projectile))).owner = "crystal";
			((Projectile) temp.GetComponent(typeof(Projectile))).life = (int)(((Projectile) temp.GetComponent(typeof(Projectile))).life*1.1f);
			
			if(((Projectile)temp.GetComponent(typeof(Projectile))).birthSFX)
				audio.PlayOneShot(((Projectile)temp.GetComponent(typeof(Projectile))).birthSFX);
				
			waitRate=0;
		}
		
		if( statics.currentDuration == statics.turnDuration ) 
		{
			waitProj = 0;
			waitRate = 0;
		}
	}
	
	virtual public void fire1 (Transform tempAttk)
	{
		var rotation = ranHead(fireDir);
		var rotWP = generateWP(rotation, new Vector2(0,0));
			
		var temp = (Transform) Instantiate (tempAttk, transform.position + new Vector3(0,yOffset,0), Quaternion.LookRotation(rotWP));
			
		((Projectile) temp.GetComponent(typeof(Projectile))).owner = "crystal1";
	}
	
	virtual public void fire2 (Transform tempAttk)
	{
		var rotation = ranHead(fireDir);
		var rotWP = generateWP(rotation, new Vector2(0,0));
		// Second-level relay shots live 1/1.2 as long, truncated, e.g. 12 becomes 10.
		var temp = (Transform) Instantiate (tempAttk, transform.position + new Vector3(0,yOffset,0), Quaternion.LookRotation(rotWP));
			
		((Projectile) temp.GetComponent(typeof(Projectile))).owner = "crystal2";
		((Projectile) temp.GetComponent(typeof(Projectile))).life = (int)(((Projectile) temp.GetComponent(typeof(Projectile))).life/1.2f);
	}
	
	virtual public void findSpawn ()
	{
		if(childCount < maxChild)
		{
			// Steps round the six slots, wrapping 5 to 0, and recurses past taken ones, so it
			// needs a free slot whenever childCount is below maxChild.
			spawnInd++;
			if(spawnInd > 5)
				spawnInd = 0;
			if(children[spawnInd] == true)
				findSpawn();
		}
	}
}
