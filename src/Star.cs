/*
 * An enemy that moves one hex step per turn on the shared grid. It wanders at random; once it
 * detects the player or sensorActive is set, it heads for the free neighbour nearest the player
 * and fires six projectiles outward. A key press plans the step in Update, reserving the target
 * cell in statics.occupied and setting newWP. FixedUpdate slides the body there over the active
 * turn's ticks, snaps it on the last tick and clears the plan, so the cycle repeats each turn.
 */
using UnityEngine;

public class Star : MonoBehaviour {
	
	//CUSTOM VARIABLES
	public int maxHealth = 10;
	public int expWorth = 10;
	public Transform drop;
	
	public int movSpeed = 1;
	public float turnSpeed = 0.25f;
	
	public bool sensorActive = false;
	public int detRange = 5;
	public int detBias = 4;
	
	public Transform meleeAttk;
	public int yOffset = 5;
	
	public Transform deathFX;
	
	int health;
	Vector2 startPos = new Vector2(0,0);
	Vector3 newWP;
	bool hasWP = false;
	Vector3 oldWP;
	Vector2 heading = new Vector2(0,0);
	Vector2 oldPos;
	
	int ranNmbr = 0;
	
	bool targAq = false;
	
	Vector2[] huntDir = new Vector2[6];
	Vector3[] huntWP = new Vector3[6];
	float[] huntDist = new float[6];
	
	
	Transform plChar;
	Vector2 tempHead;
	
	int waitProj = 0;
	int waitRate = 0;
	
	bool dead = false;
	
	Transform marker;
	
	// Use this for initialization
	void Awake () 
	{
	startPos = new Vector2(Mathf.Round(transform.position.x/(statics.r) - (statics.g * transform.position.z/(statics.b*statics.r))), Mathf.Round(transform.position.z/(statics.b*statics.r)));
	
	foreach (Transform child in transform)
		{
		
		if(child.gameObject.tag ==  "Marker")
			{
			marker = child;
			}
		}
	}
	
	void Start () 
	{
		oldPos = startPos;
		transform.position = new Vector3((startPos.x+statics.g*startPos.y)*statics.r,0,statics.b*(startPos.y)*statics.r);
		
		oldWP = transform.position;
		
		ranNmbr = Random.Range(0,6);
		// Starts facing a random one of the six neighbours.
		transform.forward = generateWP(ranHead(ranNmbr),oldPos) - oldWP;
		
		plChar = GameObject.FindWithTag("Player").transform;
		
		hasWP = false;
		
		statics.occupied[(int)startPos.x + 500, (int)startPos.y + 500] = true;
		health = maxHealth;
	}
	
	// Update is called once per frame
	void Update () 
	{
	// hasWP limits planning to once per turn; it is cleared at the turn's last tick.
	if(Input.anyKey && !Input.GetKey(KeyCode.Escape) && hasWP == false)
		{
		//ENSURE NO COLLISION
		
		ranNmbr += Random.Range(-1,2);
		// The random walk turns at most one direction per turn, wrapping 6 to 0 and -1 to 5.
		if(ranNmbr > 5)
			ranNmbr = 0;
		if(ranNmbr < 0)
			ranNmbr = 5;
		
		// If the chosen neighbour is taken, saveRand switches to the first free one.
		if(statics.occupied[(int)(oldPos.x + ranHead(ranNmbr).x + 500), (int)(oldPos.y + ranHead(ranNmbr).y + 500)])
			saveRand();
		
		//SET TARGETING AQUIRES
		targAq = sensorActive;
		
		// With the defaults detRange 5 and detBias 4 and r 15, the player is detected within 75
		// units of a spot 60 units in front.
		if(((transform.position+ (statics.r * detBias) * transform.forward) - plChar.transform.position).magnitude < detRange*statics.r)
			targAq = true;
			
		//SET EXTRA WP
		if(targAq == true)
			heading = huntHead(oldPos);
		else
			heading = ranHead(ranNmbr);
		
		// tempHead keeps the unblocked choice, which move uses for facing even when the step below
		// is cancelled, as when huntHead points at the player's own cell.
		tempHead = heading;
		//ENSURE NO FREE SPOT WILL GO THERE
		if(statics.occupied[(int)(oldPos.x + heading.x + 500), (int)(oldPos.y + heading.y + 500)] == true)
				heading = new Vector2(0,0);
		
		//UPDATE ACTUAL OCCUPIED
		statics.occupied[(int)oldPos.x + 500, (int)oldPos.y + 500] = false;
		// The old cell is released before the new one is claimed, so with a zero heading the same
		// cell ends up marked occupied again.
		statics.occupied[(int)(oldPos.x + heading.x + 500), (int)(oldPos.y + heading.y + 500)] = true;
		
		
		newWP = generateWP(heading,oldPos);
		hasWP = true;
		}
	
	}
	
	void FixedUpdate()
	{
	
	if(statics.turnActive == true)
		{
		move();
		if(targAq == true && waitProj >= (meleeAttk.GetComponent(typeof(Projectile)) as Projectile).rateOfFire)
			fire(meleeAttk);
		
		if(statics.currentDuration == statics.turnDuration)
		{
		
		// waitProj is raised after fire has reset it on this tick, so with rateOfFire 2 a Star
		// that keeps targeting fires on alternate turns.
		waitProj++;
		
		if(hasWP == true)
			{
			//SNAP TO WAYPOINT
			transform.position = newWP;
			
			//UPDATE OLD OCCUPIED
			oldPos = oldPos + heading;
			// Snapping removes any drift left by the per-tick interpolation.
			oldWP = newWP;
			}
		
		targAq = false;
		hasWP = false;
		}
		
		}
		
	}
	
	
	//MELEEING STUFF
	void OnTriggerEnter(Collider item)
	{
	if(item.tag == "Projectile" && (item.GetComponent(typeof(Projectile)) as Projectile).owner != "enemy")
		{
		
		health -= (item.GetComponent(typeof(Projectile)) as Projectile).damage;
		marker.gameObject.renderer.material.SetFloat("_Cutoff",1-(float)health/(float)maxHealth);
		
		//IMPACT SOUNDEFFECT
		if(!(item.GetComponent(typeof(Projectile)) as Projectile).melee)
			{
			(item.GetComponent(typeof(Projectile)) as Projectile).hit = true;
			(item.GetComponent(typeof(Projectile)) as Projectile).life = 0;
			if((item.GetComponent(typeof(Projectile)) as Projectile).impactSFX)
				{
				AudioClip hitSFX = (item.GetComponent(typeof(Projectile)) as Projectile).impactSFX;
				audio.PlayOneShot(hitSFX);
				}
			}
		
		//DESTRUCTION
		if(health <= 0)
			{
			if(!dead)
				{
				PlayerStatus.exp += expWorth;
				EndPoint.enemyNmbr--;
				Transform tempDrop = (Transform)Instantiate(drop, transform.position, Quaternion.identity);
				
				(tempDrop.GetComponent(typeof(PickUpWeapon)) as PickUpWeapon).startPos = oldPos;
				
				dead = true;
				}
			Instantiate(deathFX, transform.position + new Vector3(0,5,0), Quaternion.identity);
			Destroy(gameObject);
			}
		}
	}
	
	//WRAP UP
	void OnDestroy()
	{
	statics.occupied[(int)oldPos.x + 500, (int)oldPos.y + 500] = false;
	// Clears the planned cell too while a move is planned, covering death during a move.
	if(hasWP)
		statics.occupied[(int)(oldPos.x + heading.x + 500), (int)(oldPos.y + heading.y + 500)] = false;
	}
	
	//VECTOR FUNCTIONS
	public Vector3 generateWP(Vector2 dir, Vector2 origin)
	{
	return new Vector3((dir.x + origin.x + statics.g*(dir.y+origin.y))*statics.r,0,statics.b*(dir.y+origin.y)*statics.r);
	}
	
	public Vector2 ranHead(int locNmbr)
	{
	Vector2 dir;
	switch(locNmbr)
		{
		case 0:
			dir = new Vector2(0,1);
		break;
		case 1:
			dir = new Vector2(1,0);
		break;
		case 2:
			dir = new Vector2(1,-1);
		break;
		case 3:
			dir = new Vector2(0,-1);
		break;
		case 4:
			dir = new Vector2(-1,0);
		break;
		case 5:
			dir = new Vector2(-1,1);
		break;
		default:
			dir = new Vector2(0,0);
		break;
		}
	// movSpeed scales the step, so a value of 2 jumps two cells.
	return (dir * movSpeed);
	}
	
	
	
	//MOVEMENT FUNCTIONS
	public void move()
	{
	if(hasWP == true)
		{
		
		//INTERPOLATION
		transform.Translate(((newWP - oldWP))/statics.turnDuration, Space.World);
		
		//LOCOMOTION
		if(transform.forward != newWP - oldWP)
			transform.forward = Vector3.Slerp(transform.forward, newWP - oldWP, turnSpeed);
		
		if (targAq == true)
			{
			// Within 31 units of the player it keeps its movement facing; farther away it turns
			// toward tempHead.
			if(!((plChar.transform.position - transform.position).magnitude < 31))
				transform.forward = Vector3.Slerp(transform.forward,generateWP(tempHead,oldPos) - oldWP, turnSpeed);
			}
		
		}
	}
	
	public Vector2 huntHead(Vector2 locOld)
	{
	Vector2 dir;
	int shortest = -1;
	float distShort = 100000;
	
	bool found = false;
	
	
	for(int i = 0; i < 6; i++)
		{
		
		huntDir[i] = ranHead(i);
		
		huntWP[i] = (generateWP(huntDir[i],locOld));
		huntDist[i] = ((plChar.transform.position - huntWP[i]).magnitude);
		
		// A neighbour centre closer than r to the player is returned at once, without the
		// occupancy check.
		if(huntDist[i] < statics.r)
			return huntDir[i];
		
		// Ties favour the later direction.
		if(distShort < huntDist[i])
			continue;
		
		if(statics.occupied[(int)(oldPos.x + huntDir[i].x + 500), (int)(oldPos.y + huntDir[i].y + 500)])
			continue;
			
		distShort = huntDist[i];
		shortest = i;
		
		found = true;
		
		}
		
		
	// Without a free neighbour the enemy holds still.
	if(found == false)
		dir = new Vector2(0,0);
	else
		dir = huntDir[shortest];
		
	return dir;
	}
	
	
	//ENEMY ATTK
	public void fire(Transform tempAttk)
	{
	
	waitRate++;
	// Fires when waitRate reaches turnDuration divided by max(projSpeed, 1), floored: with 15 and
	// projSpeed 4 that is every third call.
	if(waitRate >= Mathf.Floor(statics.turnDuration/Mathf.Max((tempAttk.GetComponent(typeof(Projectile)) as Projectile).projSpeed,1) ))
		{
		for(int i = 0; i < 6; i++)
			{
			Vector3 ranWP = generateWP(ranHead(i),oldPos) - oldWP;
			// Each of the six shots starts one step beyond newWP, raised by yOffset, and faces
			// away along its direction.
			Transform tempProj = (Transform)Instantiate(tempAttk,newWP + ranWP + new Vector3(0,yOffset,0),Quaternion.LookRotation(ranWP));
			(tempProj.GetComponent(typeof(Projectile)) as Projectile).owner = "enemy";
			}
		waitRate = 0;
		}
	
	
	if(statics.currentDuration == statics.turnDuration)
		{
		waitProj = 0;
		waitRate = 0;
		}
	}
	
	public void saveRand()
	{
	// Leaves ranNmbr unchanged when all six neighbours are taken.
	for(int i = 0; i <6; i++)
		{
		if(!statics.occupied[(int)(oldPos.x + ranHead(i).x + 500), (int)(oldPos.y + ranHead(i).y + 500)])
			{
			ranNmbr = i;
			break;
			}
		}
	}

	

	

}
