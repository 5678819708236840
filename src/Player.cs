/*
 * Drives a player piece on a turn-based grid. Update reads keys to pick one neighbouring cell per
 * turn and reserves it in the shared statics.occupied table. FixedUpdate glides the object there
 * over statics.turnDuration fixed steps and snaps it into place when statics.currentDuration
 * equals statics.turnDuration. The cell nearest the mouse ray decides facing and where
 * projectiles, mines and bombs appear. Turn ends also advance the weapon, turbo, invincibility and
 * power counters. Hits lower PlayerStatus health, and death hides the character, frees its cells
 * and runs respawn, which makes the piece active again after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] // Player class.
public class Player : MonoBehaviour
{
	/// <summary>
	/// Turn ends counted since the last primary or secondary shot; fire compares them with the
	/// projectile's rateOfFire, so starting at 10 lets an early shot pass.
	/// </summary>
	static public int waitPrim = 10;
	static public int waitSec = 10;
	public int movSpeed = 1;
	public float turnSpeed = 0.25f;
	public Vector2 startPos = new Vector2(0,0);
	public Transform primAtt;
	public Transform secAtt;
	public Transform deathFX;
	public Transform spawnFX;
	public Transform shield;
	public Transform mine;
	public Transform bomb;
	public Transform turbo;
	private Vector3 newWP;
	private bool hasWP = false;
	private Vector3 oldWP;
	private Vector2 heading;
	private Vector2 oldPos;
	private Transform spawnPoint;
	private RaycastHit mousPos;
	private Vector2 lookDir;
	private Vector3 lookWP;
	/// <summary>
	/// Limits the mouse raycast to layer 8 only.
	/// </summary>
	private int layerMask = 1<<8;
	/// <summary>
	/// Fixed steps counted toward the next shot; primary and secondary fire share this one counter.
	/// </summary>
	private int waitRate = 0;
	static public bool primActive;
	static public bool secActive;
	static public bool fired = false;
	private bool invincible = false;
	/// <summary>
	/// Turn ends spent invincible; the third one ends invincibility.
	/// </summary>
	private int invicCounter = 0;
	private Transform tempFX;
	private bool plDead = false;
	static public bool usedPower = false;
	/// <summary>
	/// Turn ends since usedPower was last cleared; at two, another power may be used.
	/// </summary>
	static public int powerCount = 0;
	static public bool shieldActive = false;
	static public bool turboActive = false;
	static public int turboCounter = 0;
	private Transform marker;

	void Awake () // Find marker object. Make player model invisible.
	{
		foreach (Transform child in transform)
		{
			if(child.gameObject.tag == "Marker")
			{
				marker = child;
			}
		}
	
		// sharedMaterial changes the material asset, so every renderer using it turns transparent,
		// not just this object.
		Color newColor = GameObject.Find("Character").renderer.sharedMaterial.color;
		newColor.a = 0;
		GameObject.Find("Character").renderer.sharedMaterial.color = newColor;
		GameObject.Find("Character").renderer.sharedMaterial.SetColor("_OutlineColor", Color.clear);
	}
	
	void Start () // Find spawn point. Add a delay before player is placed in the game.
	{
		// Only levels other than index 1 place the player and start it inactive until respawn
		// finishes.
		if(Application.loadedLevel != 1)
		{
			spawnPoint = GameObject.FindWithTag("Respawn").transform;
			startPos = spawnPoint.GetComponent<SpawnPoint>().spawnPos;
			transform.position = new Vector3((startPos.x+statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
			statics.playerActive = false;
			StartCoroutine(respawn());
		}
	}
	
	void Update () // Choice of player directions.
	{
		if (Input.anyKey && !Input.GetKey(KeyCode.Escape) && statics.playerActive && !MainMenu.menuActive)
		{
			if (!statics.turnActive)
			{
				statics.turnActive = true;
			}
			
			if (!hasWP)
			{					
				heading = plHeading();
				// Checks both the one-cell step (heading/movSpeed) and the full step. With turbo,
				// heading (2,0) checks cells (1,0) and (2,0): if only (2,0) is taken the move
				// shrinks to (1,0), and if (1,0) is taken the player stays put. At speed 1 both
				// checks hit the same cell.
				if(statics.occupied[(int)(oldPos.x+heading.x/movSpeed+500),(int)(oldPos.y+heading.y/movSpeed+500)] == true || statics.occupied[(int)(oldPos.x+heading.x+500),(int)(oldPos.y+heading.y+500)] == true)
				{
					if(statics.occupied[(int)(oldPos.x+heading.x/movSpeed+500),(int)(oldPos.y+heading.y/movSpeed+500)] == false)
					{
						heading = heading/movSpeed;
					}
					else
					{
						heading = new Vector2(0,0);
					}
				}
				// Freeing the old cell before marking the target means a zero heading leaves the
				// current cell marked occupied. The +500 offset maps grid coordinate -3 to index
				// 497.
				statics.occupied[(int)(oldPos.x+500),(int)(oldPos.y+500)] = false;
				statics.occupied[(int)(oldPos.x+heading.x+500),(int)(oldPos.y+heading.y+500)] = true;
				newWP = generateWP(heading, oldPos);
				hasWP = true;
			}
		}
		
		// Facing is refreshed only while the mouse ray hits layer 8; otherwise lookWP keeps its
		// last value.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out mousPos, Mathf.Infinity, layerMask))
		{
			lookDir = lookAtMous(oldPos);
			lookWP = generateWP(lookDir, oldPos);
		}
	}
	
	void FixedUpdate () // Player movement.
	{
		// turnActive is set by the first key press in Update, so nothing here runs before that.
		if (statics.turnActive)
		{							
			move();
			
			// The left button wins if both buttons are held.
			if (Input.GetKey(KeyCode.Mouse0))
			{
				primActive = true;
				secActive = false;
			}
			if (Input.GetKey(KeyCode.Mouse1) && !Input.GetKey(KeyCode.Mouse0))
			{
				primActive = false;
				secActive = true;
			}
			if (primActive)
			{
				waitPrim = fire(primAtt, waitPrim, 15, false);
			}
			if (secActive)
			{
				waitSec = fire(secAtt, waitSec, 5, true);
			}
			// Only one power per cleared usedPower, tried in the order shield, mine, bomb, turbo.
			if (!usedPower)
			{
				if (Input.GetKey(KeyCode.Space) && PlayerStatus.pick[0] > 0 && !shieldActive)
				{
					Instantiate(shield, transform.position, Quaternion.identity);
					PlayerStatus.pick[0]--;
					shieldActive = true;
					usedPower = true;
				}
				else if (Input.GetKey(KeyCode.Alpha1) && PlayerStatus.pick[1] > 0)
				{
					// The mine is placed at the cell being moved into and faces the mouse-look
					// direction.
					Transform tempObj = Instantiate(mine, newWP, Quaternion.LookRotation(lookWP-oldWP)) as Transform;
					tempObj.GetComponent<Bomb>().startPos = oldPos + heading;
					PlayerStatus.pick[1]--;
					usedPower = true;
				}
				else if (Input.GetKey(KeyCode.Alpha2) && PlayerStatus.pick[2] > 0)
				{
					Transform tempObj = Instantiate(bomb, newWP, Quaternion.LookRotation(lookWP-oldWP)) as Transform;
					tempObj.GetComponent<Bomb>().startPos = oldPos + heading;
					PlayerStatus.pick[2]--;
					usedPower = true;
				}
				else if (Input.GetKey(KeyCode.Alpha3) && PlayerStatus.pick[3] > 0 && !turboActive)
				{
					Instantiate(turbo, transform.position, Quaternion.identity);
					movSpeed = 2;
					PlayerStatus.pick[3]--;
					turboCounter = 0;
					turboActive = true;
					usedPower = true;
				}
			}
			// Turn end: counters tick once here, and the position snaps to newWP so small
			// translation errors don't build up.
			if (statics.currentDuration == statics.turnDuration)
			{
				waitPrim+=1;
				waitSec+=1;
				if(turboActive)
				{
					turboCounter+=1;
				}
				// Turbo lasts 15 turn ends.
				if(turboCounter == 15)
				{
					turboActive = false;
					movSpeed = 1;
					turboCounter = 0;
				}
				if(invincible)
				{
					invicCounter+=1;
				}
				if (invicCounter == 3)
				{
					invincible = false;
					invicCounter = 0;
				}
				if (hasWP)
				{
					transform.position = newWP;
					oldPos += heading;
					oldWP = newWP;
				}
				hasWP = false;
				heading = new Vector2(0,0);
				primActive = false;
				secActive = false;
				powerCount+=1;
				// usedPower clears on every second turn end, counted from the last reset, not from
				// when the power was used.
				if (powerCount >1)
				{
					usedPower = false;
					powerCount = 0;
				}
			}
		}
	}
	
	IEnumerator OnTriggerEnter (Collider item) // Player health. Hit effects. Player despawn.
	{
  		if (item.tag == "Projectile" && item.GetComponent<Projectile>().owner != "player" && !shieldActive && !invincible)
  		{
  			// Incoming damage is divided by the multiplier, while fire multiplies outgoing damage
  			// by it.
  			PlayerStatus.plHealth = (int)(PlayerStatus.plHealth - item.GetComponent<Projectile>().damage/PlayerStatus.multiplier);
  			updateMarker();
  			// Only ranged, non-bomb projectiles are consumed and play their impact sound; melee
  			// and bomb hits leave the projectile alive.
  			if(!item.GetComponent<Projectile>().melee && item.GetComponent<Projectile>().owner != "bomb")
  			{
				item.GetComponent<Projectile>().hit = true;
				item.GetComponent<Projectile>().life = 0;
				if(item.GetComponent<Projectile>().impactSFX)
				{
					AudioClip tempSFX = item.GetComponent<Projectile>().impactSFX;
					audio.PlayOneShot(tempSFX);
				}
			}
			// plDead stops further hits during the 1.5-second wait from counting a second death.
			if(PlayerStatus.plHealth < 1 && !plDead)
			{
				Instantiate(deathFX, transform.position + new Vector3(0,15,0), Quaternion.identity);
				plDead = true;
				PlayerStatus.lives--;
				statics.occupied[(int)(oldPos.x+500), (int)(oldPos.y+500)] = false;
				// Releases both the current cell and the reserved target so other pieces can enter
				// them.
				statics.occupied[(int)(oldPos.x+heading.x+500), (int)(oldPos.y+heading.y+500)] = false;
				statics.playerActive = false;
				Color newColor = GameObject.Find("Character").renderer.sharedMaterial.color;
				newColor.a = 0;
				GameObject.Find("Character").renderer.sharedMaterial.color = newColor;
				GameObject.Find("Character").renderer.sharedMaterial.SetColor("_OutlineColor", Color.clear);
				yield return new WaitForSeconds(1.5f);
				StartCoroutine(respawn());
				// respawn runs up to its own wait before this check, so clearing plDead here means
				// respawn skips its health refill when lives run out.
				if(PlayerStatus.lives < 1)
				{
					GameObject.FindWithTag("MainMenu").SendMessage("gameOverFN");
					plDead = false;
				}
			}
		}
	}
	
	void OnDestroy () // Player despawn.
	{
		Color newColor = GameObject.Find("Character").renderer.sharedMaterial.color;
		newColor.a = 1;
		GameObject.Find("Character").renderer.sharedMaterial.color = newColor;
		// Undoes the transparency from Awake on the shared material, so it persists after this
		// object is gone.
		GameObject.Find("Character").renderer.sharedMaterial.SetColor("_OutlineColor", new Color(0,0.6f,1,1));
	}
	
	Vector3 generateWP(Vector2 dir, Vector2 origin)
	{
		// Adds the direction to the origin cell, then converts the result to a world point on the
		// y = 0 plane using statics.g, statics.r and statics.b.
		return new Vector3((dir.x+origin.x+statics.g*(dir.y+origin.y))*statics.r, 0, statics.b*(dir.y+origin.y)*statics.r);
	}
	
	Vector2 plHeading () // Player move options.
	{
		// Each later key overrides an earlier one, so holding Q and D gives D's (0,-1); with no
		// key the heading is zero.
		Vector2 tempDir = new Vector2(0,0);
		
		if (Input.GetKey(KeyCode.Q))
		{
			tempDir = new Vector2(0,1);
		}
		if (Input.GetKey(KeyCode.W))
		{
			tempDir = new Vector2(1,0);
		}
		if (Input.GetKey(KeyCode.E))
		{
			tempDir = new Vector2(1,-1);
		}
		if (Input.GetKey(KeyCode.A))
		{
			tempDir = new Vector2(-1,1);
		}
		if (Input.GetKey(KeyCode.S))
		{
			tempDir = new Vector2(-1,0);
		}
		if (Input.GetKey(KeyCode.D))
		{
			tempDir = new Vector2(0,-1);
		}
		return tempDir*movSpeed; // Added speed boost to movement.
	}
	
	void move () // Transform to hex-movement position through normalised grid distance.
	{
		if (hasWP && oldWP != null && lookWP != null) // Move to new hex if available.
		{
			// Moving one turnDuration-th of the step each fixed update reaches newWP after
			// turnDuration steps.
			transform.Translate((newWP-oldWP)/statics.turnDuration, Space.World);
			if (transform.forward != lookWP-oldWP)
			{
				// Turns a turnSpeed fraction of the remaining angle each step, so facing eases
				// toward the mouse cell.
				transform.forward = Vector3.Slerp(transform.forward, lookWP-oldWP, turnSpeed);
			}
		}
	}
	
	Vector2 ranHead(int locNmbr) // Returns heading(s).
	{
		// Indexes 0 to 5 give the same six neighbour offsets plHeading uses; any other value gives
		// no move.
		switch (locNmbr)
		{
			case 0:
				return new Vector2(0, 1);
			case 1:
				return new Vector2(1, 0);
			case 2:
				return new Vector2(1, -1);
			case 3:
				return new Vector2(0, -1);
			case 4:
				return new Vector2(-1, 0);
			case 5:
				return new Vector2(-1, 1);
			default:
				return new Vector2(0, 0);
		}
	}
	
	Vector2 lookAtMous (Vector2 locOld) // Calc and return mouse-look heading.
	{
		Vector2[] tempDirMap = new Vector2[6];		
		Vector3[] distToWPMap = new Vector3[6];		
		float[] distToWPMapMag = new float[6];
		int bestDir = -1;
		// This starts above any expected mouse distance. If no hex is nearer than 100000, bestDir
		// stays -1 and the index throws.
		float distMagComp = 100000;
		
		for (int i = 0; i < 6; i++)
		{
			tempDirMap[i] = ranHead(i);
			
			distToWPMap[i] = generateWP(tempDirMap[i], locOld);
			
			// Measures each neighbour's world point against the mouse hit; the strict comparison
			// keeps the lower index on a tie.
			distToWPMapMag[i] = (mousPos.point-distToWPMap[i]).magnitude;
			if (distToWPMapMag[i] < distMagComp)
			{
				distMagComp = distToWPMapMag[i];
				bestDir = i;
			}
		}
		return tempDirMap[bestDir];
	}
	
	int fire (Transform projectile, int waitProj, int offset, bool melee) // Check if primary available and fire at rateOfFire. Offset = vertical offset.
	{
		// The weapon is ready once enough turn ends have passed; shots are then spaced within the
		// turn by fixed steps.
		if (waitProj >= projectile.GetComponent<Projectile>().rateOfFire)
		{
			waitRate+=1;
			// With turnDuration 20 and projSpeed 4 the threshold is floor(20/4) = 5, so a held
			// weapon fires every 5 fixed steps. A projSpeed below 1 counts as 1.
			if(waitRate >= Mathf.Floor(statics.turnDuration/Mathf.Max(projectile.GetComponent<Projectile>().projSpeed,1)))
			{
				Transform tempObj = Instantiate(projectile, lookWP+new Vector3(0,offset,0), Quaternion.LookRotation(lookWP-oldWP)) as Transform;
				tempObj.GetComponent<Projectile>().owner = "player";
				tempObj.GetComponent<Projectile>().damage = (int)(tempObj.GetComponent<Projectile>().damage*PlayerStatus.multiplier);
				if(tempObj.GetComponent<Projectile>().birthSFX)
					audio.PlayOneShot(tempObj.GetComponent<Projectile>().birthSFX);
				if(!melee)
					tempObj.GetComponent<Projectile>().life = (int)(tempObj.GetComponent<Projectile>().life*PlayerStatus.multiplier);
				fired = true;
				waitRate = 0;
			}
			// The turn-end reset happens only if something fired, so an idle weapon keeps its
			// count growing.
			if (statics.currentDuration == statics.turnDuration && fired)
			{
				waitProj = 0;
				waitRate = 0;
				fired = false;
			}
		}
		return waitProj;
	}
	
	IEnumerator respawn (){
		statics.playerActive = false;
		Color newColor = GameObject.Find("Character").renderer.sharedMaterial.color;
		newColor.a = 0;
		GameObject.Find("Character").renderer.sharedMaterial.color = newColor;
		GameObject.Find("Character").renderer.sharedMaterial.SetColor("_OutlineColor", Color.clear);
		spawnPoint = GameObject.FindWithTag("Respawn").transform;
		startPos = spawnPoint.GetComponent<SpawnPoint>().spawnPos;
		transform.position = new Vector3((startPos.x+statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
		// SendMessage calls these methods on any component of this object that has them.
		gameObject.SendMessage("chooseRange");
		gameObject.SendMessage("chooseMelee");
		updateMarker();
		turboActive = false;
		movSpeed = 1;
		turboCounter = 0;
		// Invincibility is cleared after three turn ends in FixedUpdate.
		invincible = true;
		oldPos = startPos;
		transform.position = new Vector3((startPos.x+statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
		// Reserves the spawn cell, and oldWP anchors the first move interpolation at the spawn
		// point.
		statics.occupied[(int)(oldPos.x+500),(int)(oldPos.y+500)] = true;
		oldWP = transform.position;
		hasWP = false;
		// Reusing an existing effect keeps overlapping respawns from stacking spawn effects.
		if(tempFX == null)
			tempFX = Instantiate(spawnFX, transform.position + new Vector3(0,5,0), Quaternion.identity) as Transform;
		yield return new WaitForSeconds(1.5f);
		if(tempFX != null)
		{
			Destroy(tempFX.gameObject);
			tempFX = null;
		}
		Instantiate(deathFX, transform.position + new Vector3(0,15,0), Quaternion.identity);
		// Health refills only after a death, not on the first spawn from Start.
		if (plDead)
		{
			PlayerStatus.plHealth = PlayerStatus.plHealthMax;
			updateMarker();
		}
		newColor = GameObject.Find("Character").renderer.sharedMaterial.color;
		newColor.a = 1;
		GameObject.Find("Character").renderer.sharedMaterial.color = newColor;
		GameObject.Find("Character").renderer.sharedMaterial.SetColor("_OutlineColor", new Color(0,0.6f,1,1));
		
		statics.playerActive = true;
		plDead = false;
		// Restarts the power cooldown count so the spawn begins with a full two-turn wait.
		powerCount = 0;
	}
	
	void despawn () // Player despawn.
	{
		Instantiate(deathFX, transform.position + new Vector3(0,15,0), Quaternion.identity);
		Color newColor = GameObject.Find("Character").renderer.sharedMaterial.color;
		newColor.a = 0;
		GameObject.Find("Character").renderer.sharedMaterial.color = newColor;
		GameObject.Find("Character").renderer.sharedMaterial.SetColor("_OutlineColor", Color.clear);		
		freeWP();
	}
	
	void freeWP()
	{		
		// Clears the cell the player stands on and the one it reserved this turn; with a zero
		// heading both are the same cell.
		statics.occupied[(int)(oldPos.x+500), (int)(oldPos.y+500)] = false;
		statics.occupied[(int)(oldPos.x+heading.x+500), (int)(oldPos.y+heading.y+500)] = false;
	}
	
	void updateMarker()
	{
		// Cutoff is 1 minus the health fraction: 30 of 100 health gives 0.7 and full health gives
		// 0. Unlike the other methods it uses the marker's own material instance, not the shared
		// one.
		marker.gameObject.renderer.material.SetFloat("_Cutoff",1-(float)PlayerStatus.plHealth/(float)PlayerStatus.plHealthMax);
	}
}
