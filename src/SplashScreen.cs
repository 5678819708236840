/*
 * Shows a full-screen background with a centred logo and then a centred title, for 2.5 seconds
 * each, keeping the player inactive meanwhile; Awake also requests the hub level.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {
    
    public Texture logo;
    public Texture title;
    public Texture background;
    
    bool logoActive = false;
    bool titleActive = false;
    
	//INITIALIZE
void Awake()
	{
	MainMenu.splashActive = true;
	
	
	StartCoroutine(splash());
	
	Application.LoadLevel("hub");
	}

	void Update()
	{
	statics.playerActive = false;
	}
	
	//SPLASH SEQUENCE
	public IEnumerator splash()
	{
	logoActive = true;
	yield return new WaitForSeconds(2.5f);
	
	titleActive = true;
	logoActive = false;
	yield return new WaitForSeconds(2.5f);
	
	// Destroying the object straight after stops Update from setting playerActive back to false.
	statics.playerActive = true;
	MainMenu.splashActive = false;
	
	Destroy(gameObject);
	}
	
	void OnGUI()
	{
	// Depth 3 draws above GUI at depth 4, such as the custom cursor.
	GUI.depth = 3;
	GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), background);
	
	if(logoActive)
    GUI.DrawTexture(new Rect((Screen.width - logo.width)/2, (Screen.height - logo.height)/2, logo.width, logo.height), logo);

    if(titleActive)
    GUI.DrawTexture(new Rect((Screen.width - title.width)/2, (Screen.height - title.height)/2, title.width, title.height), title);
	}

}
