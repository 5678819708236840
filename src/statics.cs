/*
 * Static state shared by the grid objects: the turn clock, hex geometry constants and the
 * occupancy grid.
 */
using UnityEngine;

public class statics : MonoBehaviour {
	
	public static bool playerMove = false;
	public static bool playerActive = true;
	
	public static bool turnActive = false;
	
	public static int turnDuration = 15;
	public static int currentDuration = 0;
	public static int turn = 0;
	
	public static int mapSizeHex = 25;
	public static int r = 15;
	public static float g = 1f/2;
	public static float b = Mathf.Sqrt(3)/2;
	
	public static bool[,] occupied = new bool[1000,1000];
	
	void FixedUpdate()
	{
	if(statics.turnActive == true)
		{
		statics.currentDuration++;
		
		// With turnDuration 15, the tick that reaches 16 ends the turn, counts it and resets the
		// clock to 0.
		if(statics.currentDuration == statics.turnDuration + 1)
			{
			statics.turn++;
			statics.currentDuration = 0;
			statics.turnActive = false;
			}
		}
	}
	
	
	
}
