/*
 * Moves an enemy across a hex grid one cell per turn, turning grid cells into world positions with
 * generateWP and reserving cells in the shared statics.occupied table, indexed with a +500 offset.
 * Update plans a step while a key other than Escape is held and no waypoint is pending: it picks a
 * random or player-seeking direction, reserves the destination cell and, for spawners, a free
 * neighbour for a child. FixedUpdate moves toward that waypoint while statics.turnActive is set
 * and fires attacks. At the turn's last tick it snaps to the waypoint and clears hasWP so the next
 * step can be planned. OnDestroy frees every cell the enemy still holds.
 */
using UnityEngine;
		
[System.Serializable]
public class Enemy : MonoBehaviour {
	
	//gameplay
	public int maxHealth = 10;
	private int health;
	public int expWorth = 10;
	/// <summary>
	/// Grid cell in axial hex coordinates; Awake derives it from the placed position, and Start or
	/// a parent spawner may replace it.
	/// </summary>
	private Vector2 startPos = new Vector2(0,0);
	public int movSpeed = 1;
	public float turnSpeed = 0.25f;
	public bool ranStart = true;
	/// <summary>
	/// Destination of the current step; hasWP stays true from planning in Update until the turn
	/// ends in FixedUpdate.
	/// </summary>
	private Vector3 newWP;
	private bool hasWP;
	private Vector3 oldWP;
	/// <summary>
	/// heading is this step's grid offset, and flyHead is a second offset that only fliers keep
	/// nonzero, so a flier can cross up to two cells per turn.
	/// </summary>
	private Vector2 heading = new Vector2(0,0);
	private Vector2 flyHead = new Vector2(0,0);
	/// <summary>
	/// Cell the enemy occupies now; it moves on by heading+flyHead at the end of each turn.
	/// </summary>
	private Vector2 oldPos;
	private int ranNmbr;
	public bool sensorActive;
	private bool targAq;
	public bool stationary;
	public int detRange = 5;
	public int detBias = 4;
	public bool flying;
	
	//hunter variables
	private Vector2[] huntDir = new Vector2[6];
	private Vector3[] huntWP = new Vector3[6];
	private float[] huntDist = new float[6];
	
	//child variables
	private Transform plChar;
	/// <summary>
	/// Heading before the occupancy check may zero it; move uses it to face the player.
	/// </summary>
	private Vector2 tempHead;
	public bool spawner;
	private bool isChild;
	public Transform child;
	private Transform parent;
	public Transform spawnFX;
	private bool spawning;
	public int maxChild = 6;
	/// <summary>
	/// Holds a neighbour offset from findSpawn, which Update then turns into an absolute cell.
	/// </summary>
	private Vector2 spawnTile;
	private Vector3 spawnPos;
	private int spawnInd;
	private int childCount;
	public int waitSpawn = 5;
	private int waitCur;
	private Transform tempFX;
	/// <summary>
	/// Set when findSpawn finds no free neighbour; cleared at each spawner turn end so the search
	/// is tried again.
	/// </summary>
	private bool spawnBlock;
	
	//combat
	public bool melee;
	public bool ranged;
	/// <summary>
	/// waitProj counts turn ends since fire last reset it, and waitRate counts fire calls within a
	/// turn.
	/// </summary>
	private int waitProj;
	private int waitRate;
	public int yOffset = 5;
	public Transform meleeAttk;
	public Transform projectile;
	public Transform deathFX;
	private bool dead;
	
	private Vector3 curPos;
	private Vector3 lastPos;
	/// <summary>
	/// Child tagged "Marker" whose material cutoff shows damage; if several match, the last one
	/// wins.
	/// </summary>
	private Transform marker;
	
	
	public virtual void Awake () {
		
		//initialize
		startPos = new Vector2(Mathf.Round(transform.position.x/statics.r-(statics.g*(transform.position.z)/(statics.b*statics.r))), Mathf.Round(transform.position.z/(statics.b*statics.r)));
		curPos = transform.position;
		lastPos = transform.position;
		
		foreach (Transform item in transform)
		{
        	if (item.gameObject.tag == "Marker")
	        {
				marker = item;
			}
		}
	}
	
	
	public virtual void Start () {

		//gameplay
		// A random start is drawn again until it lands on a free cell.
		if (ranStart)
			do startPos = new Vector2(Random.Range(-5,6), Random.Range(-5,6));
			while (statics.occupied[(int)startPos.x+500,(int)startPos.y+500]);
		oldPos = startPos;
		transform.position = new Vector3((startPos.x+statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
		oldWP = transform.position;
		ranNmbr = Random.Range(0,6);
		transform.forward = generateWP(ranHead(ranNmbr), oldPos) - oldWP;
		plChar = GameObject.FindWithTag("Player").transform;
		hasWP = false;
		// Reserves the cell after any repositioning, so a child, whose ranStart is false, claims
		// the tile its parent picked.
		statics.occupied[(int)startPos.x+500,(int)startPos.y+500] = true;
		
		//combat
		health = maxHealth;
	}

	
	public virtual void Update () {
		if (Input.anyKey && !Input.GetKey(KeyCode.Escape) && hasWP == false)
		{
			//prevent starting point bias
			ranNmbr += Random.Range(-1,2);
			if (ranNmbr > 5)
				ranNmbr = 0;
			if (ranNmbr < 0)
				ranNmbr = 5;
			
			//prevent ai collision
			if (statics.occupied[(int)(oldPos.x + ranHead(ranNmbr).x)+500,(int)(oldPos.y + ranHead(ranNmbr).y)+500])
				saveRand();			
			
			//detect player
			targAq = sensorActive;
			// Tests a point detBias cells ahead along forward; with detBias 4 and detRange 5, the
			// player is seen within a five-cell radius centred four cells ahead.
			if ((transform.position + (statics.r*detBias)*transform.forward - plChar.position).magnitude < detRange*statics.r)
				targAq = true;
			
			//hunt if detected
			if (targAq == true)
			{
				// For a flier, the second hop is hunted from the cell the first hop reaches.
				heading = huntHead(oldPos);
				if (flying == true)
					flyHead = huntHead(oldPos + heading);
			}
			
			//get random heading otherwise
			else {
				heading = ranHead(ranNmbr);
				if (flying == true)
				{
					ranNmbr += Random.Range(-1,2);
					if (ranNmbr > 5)
						ranNmbr = 0;
					if (ranNmbr < 0)
						ranNmbr = 5;
					flyHead = ranHead(ranNmbr);
				}
			}

			if (stationary == false)
			{
				//save temp heading
				tempHead = heading;
				
				//check occupied for next WP
				if (statics.occupied[(int)(oldPos.x + heading.x + flyHead.x)+500,(int)(oldPos.y + heading.y + flyHead.y)+500] == true)
				{
					// If the combined target cell is taken, a flier drops only its second hop when
					// the first cell is free; otherwise the enemy stays put for this step.
					if (flying == true)
						if (statics.occupied[(int)(oldPos.x + heading.x)+500,(int)(oldPos.y + heading.y)+500] == false)
							flyHead = new Vector2(0,0);
						else
						{
							heading = new Vector2(0,0);
							flyHead = new Vector2(0,0);
						}
					else
					{
						heading = new Vector2(0,0);
						flyHead = new Vector2(0,0);
					}
				}
				
				//set occupied to occupy the new position temporarily
				statics.occupied[(int)(oldPos.x)+500,(int)(oldPos.y)+500] = false;
				// Reserves the destination during planning so enemies that plan later in the frame
				// avoid it; a zero heading re-marks the cell just freed.
				statics.occupied[(int)(oldPos.x + heading.x + flyHead.x)+500,(int)(oldPos.y + heading.y + flyHead.y)+500] = true;
				
			}
			
			//get the new and old waypoints
			newWP = generateWP(heading, oldPos);
			// A flier's waypoint is the cell two hops away.
			if (flying == true)
				newWP = generateWP(flyHead, oldPos + heading);
			hasWP = true;
			
			//spawn
			if (spawner == true && spawning == false && spawnBlock == false)
			{
				findSpawn();
				if (spawnBlock == false)
				{
					// spawnPos must be computed while spawnTile is still a relative offset; the
					// next line then makes it absolute.
					spawnPos = generateWP(spawnTile, oldPos);
					spawnTile += oldPos;
					// The child's cell is reserved, and spawning set, only while the enemy is
					// below maxChild.
					if (childCount < maxChild)
					{
						statics.occupied[(int)(spawnTile.x)+500,(int)(spawnTile.y)+500] = true;
						spawning = true;
					}
				}
			}
		}
		
		//animate turn
		if (animation != null)
		{
			// Compares positions between frames to choose between the walk and idle animations.
			lastPos = curPos;
			curPos = transform.position;
			if (curPos != lastPos && animation["walk"] != null)
				animation.CrossFade("walk");
			if (curPos == lastPos)
				animation.CrossFade("idle");
		}
	}

	
	/// <summary>
	/// Works only during an active turn. The ranged attack takes precedence, and melee is tried
	/// only when the ranged condition fails and the player is within 31 units.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (statics.turnActive)
		{
			move();
			
			//combat
			if (targAq == true && ranged == true && waitProj >= projectile.GetComponent<Projectile>().rateOfFire)
				fire(projectile);
			else if (targAq == true && melee == true)
				if ((plChar.position - transform.position).magnitude < 31 && waitProj >= meleeAttk.GetComponent<Projectile>().rateOfFire)
					fire(meleeAttk);
			
			//end turn
			if (statics.currentDuration == statics.turnDuration)
			{
				// End of turn: statics.currentDuration has reached statics.turnDuration.
				waitProj++;
				
				//spawn new
				if (spawner == true)
				{
					if (childCount < maxChild && spawnBlock == false)
					{
						// With waitSpawn 5 and waitCur starting at 0, the first child appears on
						// the sixth turn end; waitCur is incremented right after it resets, so
						// each later child comes every fifth.
						if (tempFX == null)
							tempFX = (Transform)Instantiate(spawnFX,spawnPos+new Vector3(0,5,0),Quaternion.identity);
						if (waitCur == waitSpawn)
						{
							Destroy(tempFX.gameObject);
							tempFX = null;
							spawn(child);
							waitCur = 0;
							childCount++;
							spawnInd++;
							if (spawnInd > 5)
								spawnInd = 0;
						}
						waitCur++;
					}
					spawnBlock = false;
				}

				//use the new and old waypoints
				if (hasWP == true)
				{
					if (stationary == false)
					{
						// Snaps exactly to the waypoint, removing any drift from the per-tick
						// Translate.
						transform.position = newWP;
						oldPos = oldPos + heading + flyHead;
						if (stationary == false)
							oldWP = newWP;
					}
				}
				
				//open for new waypoints
				targAq = false;
				hasWP = false;
			}
		}
	}
	
	
	public virtual void OnTriggerEnter(Collider item)
	{
		if (item.tag == "Projectile")
		{
			// Only projectiles whose owner is not "enemy" cause damage.
			if (item.GetComponent<Projectile>().owner != "enemy")
			{
				//take damage
				health -= item.GetComponent<Projectile>().damage;
				// The cutoff rises as health falls: health 7 of 10 gives 0.3, and 0 gives 1.
				marker.gameObject.renderer.material.SetFloat("_Cutoff",1-(float)health/(float)maxHealth);
				
				//destroy projectile
				if (item.GetComponent<Projectile>().melee == false)
				{
					// Ranged projectiles are marked hit and ended; melee attacks are left alone.
					item.GetComponent<Projectile>().hit = true;
					item.GetComponent<Projectile>().life = 0;
					
					//play audio
					if (item.GetComponent<Projectile>().impactSFX)
					{
						AudioClip hitSFX = item.GetComponent<Projectile>().impactSFX;
						audio.PlayOneShot(hitSFX);
					}
				}
	
				//death things
				if (health <= 0)
				{
					// The dead flag makes the rewards and counters apply once, even if more hits
					// arrive before Destroy takes effect at the end of the frame.
					if (dead == false)
					{
						// Only enemies that were not spawned award exp and reduce
						// EndPoint.enemyNmbr; a child instead lowers its parent's childCount,
						// which lets the parent spawn again.
						if (isChild == false)
						{
							//award exp
							PlayerStatus.exp += expWorth;
							EndPoint.enemyNmbr--;
						}
						
						//decrement parent count on death
						if (isChild == true && parent != null)
							parent.GetComponent<Enemy>().childCount -= 1;
						
						dead = true;
					}
					
					//replace with death anim
					Instantiate(deathFX,transform.position+new Vector3(0,5,0),Quaternion.identity);
					Destroy(this.gameObject);
				}
			}
		}
	}
	
	
	public virtual void OnDestroy()
	{
		//clear occupied cells
		if (tempFX != null)
			Destroy(tempFX.gameObject);
		statics.occupied[(int)(oldPos.x)+500,(int)(oldPos.y)+500] = false;
		// Frees the reserved destination cell too while a move is planned, since it is claimed in
		// Update before the move happens; a stationary enemy claims none.
		if (hasWP == true && stationary == false)
			statics.occupied[(int)(oldPos.x + heading.x + flyHead.x)+500,(int)(oldPos.y + heading.y + flyHead.y)+500] = false;
		// The spawn cell is held only while a spawn is pending.
		if (spawning == true)
			statics.occupied[(int)(spawnTile.x)+500,(int)(spawnTile.y)+500] = false;
	}
	
	
	// functions ----------------
	public virtual Vector3 generateWP(Vector2 dir, Vector2 origin)
	{
		// Maps a grid cell to world space: dir (1,0) from origin (2,3) gives x = (3+3g)·r and z =
		// 3·b·r, with y kept at 0.
		return new Vector3((dir.x + origin.x + statics.g*(dir.y + origin.y))*statics.r, 0, statics.b*(dir.y + origin.y)*statics.r);
	}
	
	
	//generate random heading from location number
	public virtual Vector2 ranHead(object locNmbr)
	{
	    // locNmbr is boxed, so only the ints 0 to 5 match a branch and anything else returns zero.
	    // The result is scaled by movSpeed, so index 2 with movSpeed 2 gives (2,−2).
	    var segHead = new Vector2();
	    if (Equals(locNmbr, 0))
		{
			segHead = new Vector2(0,1);
		}
		else if (Equals(locNmbr, 1))
		{
			segHead = new Vector2(1,0);
		}
		else if (Equals(locNmbr, 2))
		{
			segHead = new Vector2(1,-1);
		}
		else if (Equals(locNmbr, 3))
		{
			segHead = new Vector2(0,-1);
		}
		else if (Equals(locNmbr, 4))
		{
			segHead = new Vector2(-1,0);
		}
		else if (Equals(locNmbr, 5))
		{
			segHead = new Vector2(-1,1);
		}
		else {
			segHead = new Vector2(0,0);
		}
		segHead *= movSpeed;
		return segHead;
	}
	
	
	public virtual void move()
	{
		if (hasWP == true)
		{
			if (stationary == false)
				transform.Translate((newWP - oldWP)/(statics.turnDuration),Space.World);
			if (transform.forward != newWP - oldWP)
				transform.forward = Vector3.Slerp(transform.forward,newWP-oldWP,turnSpeed);
			// Once the player is detected and within 31 units, the enemy also turns toward its
			// intended heading, even when that move was blocked.
			if (stationary == false && targAq == true)
				if ((plChar.position-transform.position).magnitude < 31)
					transform.forward = Vector3.Slerp(transform.forward,generateWP(tempHead,oldPos) - oldWP,turnSpeed);
		}
	}
	
	
	//get closest heading to destination
	public virtual Vector2 huntHead(object locOld)
	{
		// Returns at once when a neighbour waypoint lies within r of the player. Occupancy is
		// checked around oldPos and ignored when stationary. If no allowed cell is found, it
		// returns zero.
		int closest = -1;
		// Among equal distances the lower direction index wins.
		float closestVal = 100000;
		var found = false;
		for (int loc = 0; loc < 6; loc++)
		{
			huntDir[loc] = ranHead(loc);
			huntWP[loc] = generateWP(huntDir[loc],(Vector2)locOld);
			huntDist[loc] = (plChar.position - huntWP[loc]).magnitude;
			if (huntDist[loc] < statics.r)
			{
				return huntDir[loc];
			}
			if (huntDist[loc] < closestVal)
			{
				if (statics.occupied[(int)(oldPos.x + huntDir[loc].x)+500,(int)(oldPos.y + huntDir[loc].y)+500] == false || stationary == true)
				{
					closestVal = huntDist[loc];
					closest = loc;
					found = true;
				}
			}
		}
		if (found == true)
			return huntDir[closest];
		else
			return new Vector2(0,0);
	}
	
	
	//child spawn
	public virtual void spawn(Transform source)
	{
		//set old position to spawner
		statics.occupied[(int)(spawnTile.x)+500,(int)(spawnTile.y)+500] = false;
		
		//temp fx
		Instantiate(deathFX,spawnPos+new Vector3(0,5,0),Quaternion.identity);
		
		//spawn the enemy
		Transform childTemp = (Transform)Instantiate(source, spawnPos, Quaternion.identity);
		// The child's Awake has already run inside Instantiate, so this startPos overrides the one
		// Awake derived; its Start then reserves that cell again, after spawn freed it.
		childTemp.GetComponent<Enemy>().ranStart = false;
		childTemp.GetComponent<Enemy>().isChild = true;
		childTemp.GetComponent<Enemy>().startPos = spawnTile;
		childTemp.GetComponent<Enemy>().parent = transform;
		
		//open for spawn
		spawning = false;
	}
	
	
	public virtual void fire(Transform tempAttk)
	{
		waitRate++;
		// The attack fires on every floor(turnDuration/projSpeed)-th call: with turnDuration 10
		// and projSpeed 3, every third call; projSpeed 0 is treated as 1.
		if (waitRate >= Mathf.Floor(statics.turnDuration/Mathf.Max(tempAttk.GetComponent<Projectile>().projSpeed,1)))
		{
			Vector3 dirV;
			// Aims along the step's movement, or along forward when the step has zero length.
			if ((newWP - oldWP).magnitude > 0)
				dirV = (newWP - oldWP).normalized;
			else
				dirV = transform.forward;
		
			//spawn and set up projectile
			Transform tempProj = (Transform)Instantiate(tempAttk, 
				newWP + new Vector3(0,yOffset,0),
				Quaternion.LookRotation(dirV));
			tempProj.GetComponent<Projectile>().owner = "enemy";
		
			//play sfx
			if (tempProj.GetComponent<Projectile>().birthSFX)
				audio.PlayOneShot(tempProj.GetComponent<Projectile>().birthSFX);
			
			waitRate = 0;
		}
		// Both counters reset at the end of each turn in which fire is called.
		if (statics.currentDuration == statics.turnDuration)
		{
			waitProj = 0;
			waitRate = 0;
		}
	}
	
	
	public virtual void findSpawn()
	{
		// Takes the first free neighbour in index order; if all six are taken, spawnBlock is set.
		for (int loc = 0; loc < 6; loc++)
		{
			spawnTile = ranHead(loc);
			if (statics.occupied[(int)(oldPos.x + spawnTile.x)+500,(int)(oldPos.y + spawnTile.y)+500] == false)
			{
				spawnInd = loc;
				break;
			}
			if (loc == 5)
				spawnBlock = true;
		}
	}
	
	
	public virtual void saveRand()
	{
		// Falls back to the lowest-index direction whose cell is free.
		for (int loc = 0; loc < 6; loc++)
		{
			if (statics.occupied[(int)(oldPos.x + ranHead(loc).x)+500,(int)(oldPos.y + ranHead(loc).y)+500] == false)
			{
				ranNmbr = loc;
				break;
			}
		}
	}
}
