/*
 * Spawns one pickup crate on its hex cell after a wait counted in turns. At each turn's last tick
 * it checks its cell in statics.occupied and its children count. While waiting it holds the cell
 * and shows a spawn effect; then it frees the cell and creates a PickUp configured with its
 * settings and itself as parent.
 */
using UnityEngine;

public class SpawnPoint_Pick: MonoBehaviour {
    
    //PUBLIC INITIALIZATION
    public Transform child;
    public Transform spawnFX;
    public int waitSpawn = 15;
    public bool ranIndex;
    public int pickup;
    
    public Transform deathFX;
    public int children;
    
    Vector2 startPos;
    bool spawning = false;
    bool isChild = false;
    Transform parent;
    
    int waitCur = 0;
    
    
    Transform tempFX;
	//INITIALIZE
	void Awake () 
	{
	startPos = new Vector2(Mathf.Round(transform.position.x/(statics.r) - (statics.g * transform.position.z/(statics.b*statics.r))), Mathf.Round(transform.position.z/(statics.b*statics.r)));
	children = 0;
	}
	

	void Start () 
	{
		transform.position = new Vector3((startPos.x+statics.g*startPos.y)*statics.r,0,statics.b*(startPos.y)*statics.r);
		// The cell starts free so the first spawn countdown can begin.
		statics.occupied[(int)startPos.x + 500,(int)startPos.y + 500] = false;
	}
	
	void FixedUpdate () 
	{
	
	if(statics.turnActive == true && statics.currentDuration == statics.turnDuration)
		{
		
		//SPAWN CHILD IF NEEDED
		if(!statics.occupied[(int)startPos.x + 500,(int)startPos.y + 500] || spawning)
		if(children < 1)
			{
			
			// Once counting has begun, spawning keeps the countdown going even though this flag
			// now marks the cell occupied.
			statics.occupied[(int)startPos.x + 500,(int)startPos.y + 500] = true;
			
			if(tempFX == null)
				{
				tempFX = (Transform)Instantiate(spawnFX, transform.position + new Vector3(0,5,0), Quaternion.identity);
				spawning = true;
				}
				
			// With waitSpawn 15, turn ends 1 to 15 raise waitCur to 15 and the sixteenth spawns;
			// waitCur then ends at 1.
			if(waitCur == waitSpawn)
				{
				Destroy(tempFX.gameObject);
				tempFX = null;
				spawn(child);
				spawning = false;
				waitCur = 0;
				}
			
			waitCur++;
			}
		
		}
	}
	
	//SPAWN FUNCTION
	public void spawn(Transform source)
	{
	statics.occupied[(int)startPos.x + 500,(int)startPos.y + 500] = false;
	Instantiate(deathFX, transform.position + new Vector3(0,5,0), Quaternion.identity);
	Transform spawnedChild = (Transform)Instantiate(source,transform.position,Quaternion.identity);
	(spawnedChild.GetComponent(typeof(PickUp)) as PickUp).ranStart = false;
	(spawnedChild.GetComponent(typeof(PickUp)) as PickUp).startPos = startPos;
	(spawnedChild.GetComponent(typeof(PickUp)) as PickUp).crate = true;
	(spawnedChild.GetComponent(typeof(PickUp)) as PickUp).ranIndex = ranIndex;
	(spawnedChild.GetComponent(typeof(PickUp)) as PickUp).index = pickup;
	(spawnedChild.GetComponent(typeof(PickUp)) as PickUp).parent = transform;
	// children never drops here, so no second spawn follows unless something else lowers it.
	children++;
	}
 
	}
