/*
 * Surrounds its cell with a thick hex-ring wall of occupied cells in statics.occupied, marked in
 * Awake from the rounded grid position and wiped, with every other cell, on destroy.
 */
using UnityEngine;

[System.Serializable]
public class Boundary : MonoBehaviour {

	public int radius = 25;
	public int boundWidth = 3;
	private Vector2 startPos = new Vector2(0,0);

	virtual public void Awake () 
	{
		// Inverts the grid-to-world mapping and rounds to the nearest cell.
		startPos = new Vector2( Mathf.Round(transform.position.x/(statics.r) - statics.g*transform.position.z/(statics.b*statics.r) ),
						   				Mathf.Round(transform.position.z/(statics.b*statics.r) ) );
		boundary();
	}
	
	virtual public void Start () 
	{
		transform.position = new Vector3((startPos.x + statics.g*startPos.y)*statics.r, 0, statics.b*startPos.y*statics.r);
	}

	virtual public void OnDestroy () 
	{
		// Clears the whole 1000 by 1000 grid, not only this wall's cells.
		for ( int i = 0; i < 1000; i++ ) 
		{
			for ( int j = 0; j < 1000; j++ ) 
				statics.occupied[i,j] = false;
    	}
	}
	
	virtual public void boundary () 
	{
		int layer = radius;
		// Marks rings radius+1 through radius+boundWidth, e.g. 26, 27, 28 for the defaults; each i
		// loop walks the six sides of one ring, with +500 shifting signed cells into the array.
		for(int n=0; n<boundWidth; n++)
		{
			layer++;
			for ( int i = 0; i <= layer; i++ ) 
			{
		    	statics.occupied[(int) (startPos.x + layer + 500), (int) (startPos.y - i + 500)] = true;
		    	statics.occupied[(int) (startPos.x + layer - i + 500), (int) (startPos.y + i + 500)] = true;
		    	statics.occupied[(int) (startPos.x - i + 500), (int) (startPos.y + layer + 500)] = true;
		    	statics.occupied[(int) (startPos.x - layer + 500), (int) (startPos.y + i + 500)] = true;
		    	statics.occupied[(int) (startPos.x - layer + i + 500), (int) (startPos.y - i + 500)] = true;
		    	statics.occupied[(int) (startPos.x + i + 500), (int) (startPos.y - layer + 500)] = true;
			}
		}
	}
}
