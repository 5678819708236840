/*
 * Replaces the system cursor with a texture drawn centred on the mouse.
 */
using UnityEngine;

public class custCursor : MonoBehaviour {
    
    public Texture2D myCursor;
    public int cursorSizeX = 32;
    public int cursorSizeY = 32;
    
    public void Start()
    {
    Screen.showCursor = false;
    }
    public void OnGUI()
    {
    GUI.depth = 4;
    // Mouse y counts up from the bottom, so it is flipped for GUI space.
    GUI.DrawTexture(new Rect(Input.mousePosition.x - cursorSizeX/2, Screen.height - Input.mousePosition.y - cursorSizeY/2, cursorSizeX, cursorSizeY), myCursor);
    }
    
}
