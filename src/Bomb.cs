/*
 * Places a bomb on a hex grid cell and turns it into six outward Projectile shots. A timed bomb
 * fires once after a set number of turns and is then removed. An untimed bomb fires each time an
 * Enemy stays in its trigger after a cooldown, and is removed after maxExplosions. FixedUpdate
 * counts whole turns, and explode uses genDir and generateWP to aim one shot per direction.
 */
using UnityEngine;

[System.Serializable]
public class Bomb : MonoBehaviour {

	public bool timed = false;
	public int timeToExpl = 5;
	public int maxExplosions = 5;
	public int timeBetExpl = 5;

	public Vector2 startPos;

	private Vector2 direction;
	private Vector3 dirWP;

	public Transform explosion;

	public int range = 3;
	public int damage = 15;

	private int exploCounter = 0;
	
	private int timer = 0;
	
	private int pause = 0;

	private bool bombActive = false;
	
	virtual public void Start () 
	{
		// Grid-to-world mapping shared by the other grid objects: cell (x, y) goes to world x = (x
		// + g*y)*r and z = b*y*r.
		transform.position = new Vector3((startPos.x + statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
		
		transform.rotation = Quaternion.LookRotation(generateWP(new Vector2(0,1)));
	}

	virtual public void FixedUpdate ()
	{
		// bombActive is raised at a turn end and cleared after one pass, so timer and pause count
		// whole turns, not physics steps.
		if(bombActive)
		{
			if(timed)
			{
				timer++;
				if(timer == timeToExpl)
				{
					explode();
					
					Destroy(this.gameObject);
				}
			}
			
			if(pause < timeBetExpl)
				pause++;

			bombActive = false;
		}

		if( statics.currentDuration == statics.turnDuration ) 
		{
			bombActive = true;
		}
	}

	virtual public void OnTriggerStay(Collider item)
	{
		if( !timed && item.tag == "Enemy" && pause == timeBetExpl )
		{
			explode();
			
			pause = 0;
			
			exploCounter++;
			
			if(exploCounter == maxExplosions)
				Destroy(this.gameObject);
		}
	}

	virtual public Vector2 genDir ( object locNmbr ) 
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
	virtual public Vector3 generateWP ( Vector2 dir ) 
	{
		return new Vector3( (dir.x + statics.g*dir.y)*statics.r, 0, statics.b*dir.y*statics.r);
	}

	virtual public void explode ()
	{
		for(int i=0; i<6; i++)
		{
			direction = genDir(i);
			
			dirWP = generateWP(direction);
			
			// Each shot spawns 5 units up with life = range * turnDuration, so range 3 gives three
			// times turnDuration.
			var bomb = (Transform) Instantiate (explosion, transform.position + new Vector3(0,5,0), Quaternion.LookRotation(dirWP)); 
			
			((Projectile) bomb.GetComponent(typeof(Projectile))).owner = "bomb";
			((Projectile) bomb.GetComponent(typeof(Projectile))).life = range * statics.turnDuration;
			((Projectile) bomb.GetComponent(typeof(Projectile))).damage = damage;
		}
	}
	
}
