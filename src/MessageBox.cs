using UnityEngine;
using System;

[Serializable]
public class MessageBox : MonoBehaviour
{
	public TextAsset[] content;
	public Texture textbox;
	public Texture portrait;
	public GUIStyle gStyle;
	private bool messageActive;
	private int textIndex;
	private Vector2 startPos;
	
	// Snaps the GameObject's position to the grid.
	public void Awake()
	{
		// Turns the world position into grid coordinates: z is divided by statics.b * statics.r,
		// and x has the statics.g shear removed before being divided by statics.r. Both are then
		// rounded.
		startPos = new Vector2(Mathf.Round(transform.position.x / statics.r - statics.g * transform.position.z / (statics.b * statics.r)), Mathf.Round(transform.position.z / (statics.b * statics.r)));
		// Maps the rounded grid coordinates back to world space and sets height to 0.
		transform.position = new Vector3((startPos.x + (statics.g * startPos.y)) * statics.r, 0, (statics.b * startPos.y) * statics.r);
	}
	
	// Shows the message when the player walks in
	public void OnTriggerEnter (Collider item)
	{
		if (item.tag == "Player")
		{
			// Stops the player until the last page has been read.
			statics.playerActive = false;
			messageActive = true;
		}
	}
	
	//Continue with the text on pressing space
	public void Update()
	{
		if (messageActive && Input.GetKeyUp (KeyCode.Space))
		{
			// While shown, each Space release moves one page ahead; on the last page it closes the box.
			if (textIndex < content.Length-1) textIndex++;
			else if (textIndex < content.Length) disableText();
		}
	}
	
	// Disables the message box after the user finishes reading the text
	public void disableText()
	{
		statics.playerActive = true;
		messageActive = false;
		// The object is destroyed, so each message plays only once.
		Destroy(gameObject);
	}
	
	public void OnGUI()
	{
		if (messageActive)
		{
			// Depth 6 draws behind the menu at depth 5.
			GUI.depth = 6;
			GUI.DrawTexture(new Rect ((int) ((Screen.width - textbox.width) / 2), (int) ((Screen.height - textbox.height) / 2), textbox.width, textbox.height), textbox);
			// The portrait sits 80 pixels right of the text box's left edge, since 160 is halved.
			GUI.DrawTexture(new Rect ((int) ((Screen.width - textbox.width + 160) / 2), (int) ((Screen.height - textbox.height) / 2), portrait.width, portrait.height), portrait);
			// Text is boxed to 550x180, centred vertically around the middle of the screen.
			GUI.Label (new Rect ((int) ((Screen.width - textbox.width) / 2 + portrait.width + 72), (int) (Screen.height / 2 - 90), 550, 180), content[textIndex].text, gStyle);
			GUI.Label (new Rect ((int) ((Screen.width - textbox.width) / 2 + portrait.width + 128), (int) (Screen.height / 2 + 90 - gStyle.fontSize), textbox.width - portrait.width, gStyle.fontSize), "(Press space to continue)", gStyle);
		}
	}
}
