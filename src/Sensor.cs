/*
 * A stationary enemy that spots the player on key presses. At the next turn start it sets
 * sensorActive on the other Enemy-tagged units, and it clears that flag once detection lapses or
 * it dies. It times these changes with the statics turn clock, marks its hex cell in
 * statics.occupied and loses health to projectiles.
 */
using UnityEngine;

public class Sensor : MonoBehaviour {
	
	//CUSTOM VARIABLES
	public int maxHealth = 10;
	public int expWorth = 10;
	public Transform deathFX;
	public Transform sensorFX;
	
	public bool targAq = false;
	public int detRange = 5;
	public int detBias;
	
	int health;
	Vector2 startPos = new Vector2(0,0);
	Transform plChar;
	
	GameObject[] enemies;
	bool dead = false;
	
	Transform marker;
	Transform tempFX;
	
	
	// Use this for initialization
	void Awake () 
	{
	
	// Converts world position to an axial hex cell; with r 15, the position (37.5, 0, 12.99) gives
	// row 1 and column 2.5 - 0.5 = 2.
	startPos = new Vector2(Mathf.Round(transform.position.x/(statics.r) - (statics.g * transform.position.z/(statics.b*statics.r))), Mathf.Round(transform.position.z/(statics.b*statics.r)));
	
	// Keeps the last Marker-tagged direct child; without one, the first damaging hit throws.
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
		transform.position = new Vector3((startPos.x+statics.g*startPos.y)*statics.r,0,statics.b*(startPos.y)*statics.r);
		plChar = GameObject.FindWithTag("Player").transform;
		
		// The +500 offset maps cells -500 to 499 into the 1000 by 1000 grid.
		statics.occupied[(int)startPos.x + 500, (int)startPos.y + 500] = true;
		health = maxHealth;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	// Detection measures from a point detBias cells ahead along the facing; with detBias 0 and
	// detRange 5 the player must be within 75 units.
	if(Input.anyKey && !Input.GetKey(KeyCode.Escape))
		{
		
		//set target aquired
		if(((transform.position+ (statics.r * detBias) * transform.forward) - plChar.transform.position).magnitude < detRange*statics.r)
			targAq = true;
		
		
		if(targAq == true)
			{
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			
			
			if(tempFX == null)
				tempFX = (Transform)Instantiate(sensorFX, transform.position + new Vector3(0,30,0), Quaternion.identity);
			
			//set enemy detection
			if(statics.currentDuration == 0)
				{
				foreach(GameObject enemy in enemies)
					{
					// Every Enemy-tagged object that passes the name filter needs an Enemy
					// component, or the assignment throws.
					if(enemy.name != "Enemy_Sensor" && enemy.name.Contains("Crystal") == false && enemy.name != "Enemy_Star")
						(enemy.GetComponent(typeof(Enemy)) as Enemy).sensorActive = true;
					}
				enemies = null;
				}
			
			
			}	
			
		if(targAq == false)
			{
			// The tempFX check makes the reset run once, at the first turn start after detection is
			// lost, rather than every key press; the effect goes with it.
			if(tempFX != null && statics.currentDuration == 0)
				{
			
				enemies = GameObject.FindGameObjectsWithTag("Enemy");	
				foreach(GameObject enemy in enemies)
					{
					if(enemy.name != "Enemy_Sensor" && enemy.name.Contains("Crystal") == false && enemy.name != "Enemy_Star")
						(enemy.GetComponent(typeof(Enemy)) as Enemy).sensorActive = false;
					}
				enemies = null;
				
				Destroy(tempFX.gameObject);
				tempFX = null;
				
				}
			}
		
			
		}
	
	}
	
	void FixedUpdate()
	{
	
	// Detection lasts one turn, so the next key press must spot the player again.
	if(statics.turnActive == true && statics.currentDuration == statics.turnDuration)
		targAq = false;
		
	}
	
	//MELEEING STUFF
	void OnTriggerEnter(Collider item)
	{
	if(item.tag == "Projectile" && (item.GetComponent(typeof(Projectile)) as Projectile).owner != "enemy")
		{
		
		health -= (item.GetComponent(typeof(Projectile)) as Projectile).damage;
		// With maxHealth 10 and health 7 the cutoff becomes 0.3.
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
			// dead guards the reward and the counters against hits that arrive before Destroy
			// takes effect at frame end.
			if(!dead)
				{
				PlayerStatus.exp += expWorth;
				EndPoint.enemyNmbr--;
				enemies = GameObject.FindGameObjectsWithTag("Enemy");
				
				//SET MOB AWARENESS (SENSOR)
				foreach(GameObject enemy in enemies)
					{
					if(enemy.name != "Enemy_Sensor" && enemy.name.Contains("Crystal") == false && enemy.name != "Enemy_Star")
						(enemy.GetComponent(typeof(Enemy)) as Enemy).sensorActive = false;
					}
				enemies = null;
				}
			dead = true;
			Instantiate(deathFX, transform.position + new Vector3(0,5,0), Quaternion.identity);
			Destroy(gameObject);
			}
		}
	}
	
	void OnDestroy()
	{
	
	if(tempFX != null)
		Destroy(tempFX.gameObject);
	
	// Frees the cell so moving units can enter it.
	statics.occupied[(int)startPos.x + 500, (int)startPos.y + 500] = false;
	}




}
