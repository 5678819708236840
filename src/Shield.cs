/*
 * A shield that rides on the player and absorbs damage from projectiles not owned by the player.
 * Once it has taken maxEnergy or more, it releases that total at the end of the turn as one
 * player-owned explosion, then removes itself and clears Player.shieldActive.
 */
using UnityEngine;

public class Shield : MonoBehaviour {
	
	public int maxEnergy = 10;
	public Transform explosion;
	public Transform collapseFX;
	
	int absEnergy;
	bool saturated = false;
	Vector2 direction;
	Vector3 dirWP;
	bool bombActive = false;
	
	//INITIALIZE
	void Update()
	{
	// Looks up the player every frame and spins 100 degrees per second about its own vertical
	// axis.
	transform.position = GameObject.FindGameObjectWithTag("Player").transform.position;
	transform.Rotate((new Vector3(0,100,0))*Time.deltaTime,Space.Self);
	}
	
	void FixedUpdate()
	{
	// bombActive is set at a turn's last tick and acted on at the next FixedUpdate.
	if(bombActive)
		{
		explode();
		Instantiate(collapseFX, transform.position + new Vector3(0,10,0), Quaternion.identity);
		Destroy(gameObject);
		}
	if(statics.currentDuration == statics.turnDuration && saturated)
		bombActive = true;
	} 
	
	void OnTriggerEnter(Collider item)
	{
	if(item.tag == "Projectile" && (item.GetComponent(typeof(Projectile)) as Projectile).owner != "player")
		{
		absEnergy += (item.GetComponent(typeof(Projectile)) as Projectile).damage;
		
		if(absEnergy >= maxEnergy)
			saturated = true;
		
		if(!(item.GetComponent(typeof(Projectile)) as Projectile).melee)
			(item.GetComponent(typeof(Projectile)) as Projectile).life = 0;
		}
	}
	
	void OnDestroy()
	{
	Player.shieldActive = false;
	}
	  
	//VECTOR FUNCTIONS
	public Vector2 genDir(int locNmbr)
	{
	Vector2 dir;
	// Maps 0 to 5 onto the six axial hex neighbour offsets; any other value gives zero.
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
	return dir;
	}
	//GENERATE WORLDPOINT
	public Vector3 generateWP(Vector2 dir)
	{
	return new Vector3((dir.x + statics.g*dir.y)*statics.r,0,statics.b*(dir.y)*statics.r);
	}
	
	//EXPLODE
	public void explode()
	{
	//FIND DIRECTION
	direction = genDir(1);
	// Direction 1 is (1,0), which generateWP turns into (15,0,0), so the explosion always faces
	// world +x.
	dirWP = generateWP(direction);
	
	//PROJECTILE
	Transform tempProj = (Transform)Instantiate(explosion,transform.position + new Vector3(0,5,0),Quaternion.LookRotation(dirWP));
	(tempProj.GetComponent(typeof(Projectile)) as Projectile).owner = "player";
	(tempProj.GetComponent(typeof(Projectile)) as Projectile).damage = absEnergy;
	}
	
	}
