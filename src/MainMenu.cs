/*
 * Runs the in-game pause menu through a set of static flags. Awake reads the saved quality,
 * resolution preset, window mode and volume from PlayerPrefs, applies them and sizes the layout;
 * Start and the Escape key open the menu, and resume closes it. OnGUI draws each panel whose flag
 * is set. Each button either moves between panels by clearing one flag and setting another, or
 * hands off to SaveLoad for restart, new game, saving and loading. Options edits working copies of
 * the settings, and only Apply pushes them to the engine, to PlayerPrefs and to the stored copies
 * that Cancel falls back to.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Drawn over the whole screen before any panel, so the panels sit on top of it.
	/// </summary>
	public Texture GUIBlack;
	/// <summary>
	/// Panel backgrounds: 0 main, 1 restart, 2 new game, 3 save, 4 load, 5 options, 6 exit, and 7
	/// replaces 0 on the main panel after game over.
	/// </summary>
	public Texture[] GUIMM = new Texture[8];
	/// <summary>
	/// Inspector values are overwritten in Awake, which scales both from the active preset.
	/// </summary>
	public int buttonWidth = 300, buttonHeight = 28;
	/// <summary>
	/// gStyle draws the buttons and gStyleC the description labels beside them; Awake and Apply
	/// rewrite both font sizes.
	/// </summary>
	public GUIStyle gStyle, gStyleC;
	//statics = global Game State variables, as opposed to toggles for the menus
	[NonSerialized]
	public static bool splashActive, menuActive, mainMenu, restartMenu, newMenu, saveMenu, loadMenu, optionsMenu, exitMenu, gameOver;
	//temp; used for storing menu and option settings
	private int highlighted;
	/// <summary>
	/// Paired preset tables where index i means resX[i] by resY[i]; Awake fills both with twelve
	/// entries, so every preset index used here, whether stored, picked or applied, must stay
	/// within 0..11.
	/// </summary>
	private int[] resX = new int[12], resY = new int[12];
	/// <summary>
	/// resolution and quality are the preset index and quality level picked in Options;
	/// resStore and qualityStore hold the applied ones.
	/// </summary>
	private int menuX, menuY, resStore, resolution, quality, qualityStore;
	/// <summary>
	/// windowed true means not fullscreen, which is why it is negated whenever it is passed to
	/// Screen.SetResolution; winStore holds the applied value.
	/// </summary>
	private bool windowed, winStore;
	/// <summary>
	/// audioVol is the menu step, 1..10 with a default of 5, and becomes a listener volume by
	/// dividing by 5, so 5 gives 1.0 and 10 gives 2.0; audioStore holds the applied step.
	/// </summary>
	private int audioVol, audioStore;
	// Sets resolution to one of several presets, if needed (from custom resolution - Window mode)
	public void Awake()
	{
		// Index 0 (1024x768) is the base that buttonHeight and the font sizes scale from.
		resX = new int[12] {1024, 1152, 1280, 1280, 1280, 1280, 1280, 1360, 1366, 1600, 1600, 1600};
		resY = new int[12] { 768, 864, 720, 768, 800, 960,1024, 768, 768, 900,1024,1200};
		//the PlayerPref "currentResolution" is just a number, corresponding to the array of resolutions
		resStore = PlayerPrefs.GetInt ("currentResolution", 0);
		//similarly, "quality" is just an int from 0 to 5
		quality = PlayerPrefs.GetInt ("quality", 0);
		// The saved int is 1 for windowed and 0 for fullscreen, the same encoding Apply writes;
		// the default of 1 starts the game windowed.
		windowed = (PlayerPrefs.GetInt ("windowed", 1) == 1 )? true : false;
		audioVol = PlayerPrefs.GetInt ("audioVolume", 5);
		QualitySettings.SetQualityLevel (quality);
		// The stored preset indexes the tables without a range check, so it must be a value Apply
		// wrote (0..11).
		Screen.SetResolution (resX[resStore], resY[resStore], !windowed);
		// menuX and menuY are half the preset's width and height; every panel texture is drawn in
		// the lower-left quarter at (0, menuY), sized menuX by menuY.
		menuX = resX[resStore] / 2;
		menuY = resY[resStore] / 2;
		// For preset 0 (1024x768), buttonWidth is 512 - 76 = 436, buttonHeight is 28*768/768 = 28
		// and the font size is 20. For preset 11 (1600x1200), integer division gives 800 - 120 =
		// 680, 28*1200/768 = 43 and 20*1200/768 = 31.
		buttonWidth = ((resX[resStore] / 2) - (resY[resStore] / 10));
		buttonHeight = 28 * resY[resStore] / resY[0];
		gStyle.fontSize = 20 * resY[resStore] / resY[0];
		gStyleC.fontSize = 20 * resY[resStore] / resY[0];
		// Full applied volume; Start then opens the menu, which drops it to a quarter.
		AudioListener.volume = (audioVol) / 5.0f;
		//this stores the setting values in case it's needed (e.g., bringing back the menu after it's closed)
		resolution = resStore;
		qualityStore = quality;
		winStore = windowed;
		audioStore = audioVol;
	}

	// START SCREEN
	public void Start()
	{
		// The game begins with the menu open, so the first toggleGUI message to the player comes
		// from openMenu, before any resume.
		openMenu ();
	}
	
	// IN GAME
	public void Update()
	{
		// When the menu is open, Escape closes it only if neither the splash nor game over is
		// showing, so those two states can't be dismissed with Escape.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (!menuActive) openMenu (); //toggles viewing options screen
			else if (!splashActive && !gameOver)
				resume (); //return to the game
		}
	}
	//function for opening the menu; is called when Esc is pressed or more generally
	public void openMenu()
	{
		// Only the main panel flag is set here; this relies on resume having cleared the submenu
		// flags when the menu was last closed.
		menuActive = true;
		mainMenu = true;
		// With audioStore at 5 this gives 1.0 * 0.25 = 0.25. openMenu leaves Time.timeScale
		// unchanged.
		AudioListener.volume = ((float)audioStore / 5.0f) * 0.25f; //quiet down game audio
		// Needs an object tagged Player in the scene; resume sends the same message, so the two
		// calls are expected to alternate.
		GameObject.FindWithTag ("Player").SendMessage ("toggleGUI");
	}
	//this is basically the Continue option, but it also gets called when Esc is pressed again
	public void resume()
	{
		// Clears every panel flag, so the next openMenu starts on the main panel alone.
		menuActive = false;
		mainMenu = false;
		restartMenu = false;
		newMenu = false;
		saveMenu = false;
		loadMenu = false;
		optionsMenu = false;
		exitMenu = false;
		// Also undoes the zero time scale set by gameOverFN.
		Time.timeScale = 1.0f; //unpauses game
		GameObject.FindWithTag ("Player").SendMessage ("toggleGUI");
		// Restores the full applied volume, undoing openMenu's quarter.
		AudioListener.volume = (float)audioStore / 5.0f;
	}
	
	/// <summary>
	/// Locks the game into the menu: with gameOver set, Escape no longer resumes, Continue and its
	/// label are hidden, and the main panel shows GUIMM[7].
	/// </summary>
	public void gameOverFN()
	{
		gameOver = true;
		//pause the game indefinitely
		Time.timeScale = 0.0f;
		//show the menu; since this is supposed to be a game over screen, forcibly disable Continue
		openMenu ();
	}
	
	// ADVANCED: MENU COSMETICS
	public void OnGUI()
	{
		// Shows the main menu on pressing Esc
		if (menuActive && !splashActive)
		{
			// Draw order: the black overlay first, then the panel texture, then its buttons and
			// labels; only flagged panels draw.
			GUI.depth = 5;
			//This makes the background turn gray/see-through
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), GUIBlack);
			
			if (mainMenu)
			{
				// Every row shares one layout, x = menuY/5 and y = menuY + menuY/4 + menuY/15 +
				// buttonHeight*row. At 1024x768 that puts x at 76 and row 0 at 384 + 96 + 25 =
				// 505, with rows 28 pixels apart.
				GUI.DrawTexture (new Rect (0, menuY, menuX, menuY), ((!gameOver)?GUIMM[0]:GUIMM[7]));
				if (!gameOver)
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 0, buttonWidth, buttonHeight), "continue();", gStyle))
					//buttonX, buttonY, buttonWidth, buttonHeight
					resume();
				// Because the panel blocks below are separate if statements checked after this
				// one, the newly flagged panel draws in this same OnGUI pass.
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 1, buttonWidth, buttonHeight), "restart();", gStyle))
				{
					mainMenu = false;
					restartMenu = true;
				}
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 2, buttonWidth, buttonHeight), "newGame();", gStyle))
				{
					mainMenu = false;
					newMenu = true;
				}
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 3, buttonWidth, buttonHeight), "save();", gStyle))
				{
					mainMenu = false;
					saveMenu = true;
				}
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 4, buttonWidth, buttonHeight), "load();", gStyle))
				{
					mainMenu = false;
					loadMenu = true;
				}
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 5, buttonWidth, buttonHeight), "options();", gStyle))
				{
					mainMenu = false;
					optionsMenu = true;
				}
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 6, buttonWidth, buttonHeight), "exit();", gStyle))
				{
					mainMenu = false;
					exitMenu = true;
				}
				// Labels sit just right of the buttons at x = menuY/5 + buttonWidth (76 + 436 =
				// 512 at 1024x768), on the same rows, and are as wide as the preset width minus
				// the button width.
				if (!gameOver) GUI.Label (new Rect ((menuY / 5) + buttonWidth, menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 0, (resX[resStore] - buttonWidth), buttonHeight), "//continue game", gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 1, (resX[resStore] - buttonWidth), buttonHeight), "//restart level", gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 2, (resX[resStore] - buttonWidth), buttonHeight), "//start new game", gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 3, (resX[resStore] - buttonWidth), buttonHeight), "//save last checkpoint", gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 4, (resX[resStore] - buttonWidth), buttonHeight), "//load game", gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 5, (resX[resStore] - buttonWidth), buttonHeight), "//game options", gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 6, (resX[resStore] - buttonWidth), buttonHeight), "//exit game", gStyleC);
			}
			//Restart Menu; have a confirm button and a return to main menu button
			if (restartMenu)
			{
				GUI.DrawTexture (new Rect (0, menuY, menuX, menuY), GUIMM[1]);
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight*0, buttonWidth, buttonHeight), "confirm();", gStyle))
				{
					// Restart reloads save slot 0, which is not among the six player slots 1..6;
					// resume then closes the menu and restores time scale 1.
					SaveLoad.load(0);
					resume();
				}
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight*1, buttonWidth, buttonHeight), "cancel();", gStyle))
				{
					mainMenu = true;
					restartMenu = false;
				}
			}
			if (newMenu)
			{
				GUI.DrawTexture (new Rect (0, menuY, menuX, menuY), GUIMM[2]);
				// The new-game panel uses rows 1 and 2, not rows 0 and 1.
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight*1, buttonWidth, buttonHeight), "confirm();", gStyle))
				{
					SaveLoad.newGame();
					resume();
				}
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight*2, buttonWidth, buttonHeight), "cancel();", gStyle))
				{
					mainMenu = true;
					newMenu = false;
				}
			}
			if (saveMenu)
			{
				GUI.DrawTexture (new Rect (0, menuY, menuX, menuY), GUIMM[3]);
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*0, buttonWidth, buttonHeight), "Slot1();", gStyle))
				{
					// Saving writes slot n through SaveLoad and returns to the main panel without
					// closing the menu.
					SaveLoad.save (1);
					mainMenu = true;
					saveMenu = false;
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*1, buttonWidth, buttonHeight), "Slot2();", gStyle))
				{
					SaveLoad.save (2);
					mainMenu = true;
					saveMenu = false;
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*2, buttonWidth, buttonHeight), "Slot3();", gStyle))
				{
					SaveLoad.save (3);
					mainMenu = true;
					saveMenu = false;
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*3, buttonWidth, buttonHeight), "Slot4();", gStyle))
				{
					SaveLoad.save (4);
					mainMenu = true;
					saveMenu = false;
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*4, buttonWidth, buttonHeight), "Slot5();", gStyle))
				{
					SaveLoad.save (5);
					mainMenu = true;
					saveMenu = false;
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*5, buttonWidth, buttonHeight), "Slot6();", gStyle))
				{
					SaveLoad.save (6);
					mainMenu = true;
					saveMenu = false;
				}
				//Used for going back to the Main menu
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*6, buttonWidth, buttonHeight), "cancel();", gStyle))
				{
					mainMenu = true;
					saveMenu = false;
				}
				// Each slot label shows the PlayerPrefs string under key SlotN, or //empty when
				// that key is absent.
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 0, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot1") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot1")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 1, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot2") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot2")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 2, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot3") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot3")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 3, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot4") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot4")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 4, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot5") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot5")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 5, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot6") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot6")), gStyleC);
			}
			if (loadMenu)
			{
				GUI.DrawTexture (new Rect (0, menuY, menuX, menuY), GUIMM[4]);
				// GUI.Button is evaluated before HasKey, so empty slots still draw their button;
				// the && only stops a click from loading a slot that has no SlotN key.
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*0, buttonWidth, buttonHeight), "Slot1();", gStyle) && PlayerPrefs.HasKey("Slot1"))
				{
					SaveLoad.load (1);
					resume();
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*1, buttonWidth, buttonHeight), "Slot2();", gStyle) && PlayerPrefs.HasKey("Slot2"))
				{
					SaveLoad.load (2);
					resume();
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*2, buttonWidth, buttonHeight), "Slot3();", gStyle) && PlayerPrefs.HasKey("Slot3"))
				{
					SaveLoad.load (3);
					resume();
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*3, buttonWidth, buttonHeight), "Slot4();", gStyle) && PlayerPrefs.HasKey("Slot4"))
				{
					SaveLoad.load (4);
					resume();
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*4, buttonWidth, buttonHeight), "Slot5();", gStyle) && PlayerPrefs.HasKey("Slot5"))
				{
					SaveLoad.load (5);
					resume();
				}
				if (GUI.Button (new Rect ((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*5, buttonWidth, buttonHeight), "Slot6();", gStyle) && PlayerPrefs.HasKey("Slot6"))
				{
					SaveLoad.load (6);
					resume();
				}
				//Used for going back to the Main menu
				if (GUI.Button (new Rect ((menuY / 5), ((menuY) + (menuY / 4) + (menuY / 15) + buttonHeight*6), buttonWidth, buttonHeight), "cancel();", gStyle))
				{
					mainMenu = true;
					loadMenu = false;
				}
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 0, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot1") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot1")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 1, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot2") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot2")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 2, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot3") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot3")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 3, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot4") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot4")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 4, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot5") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot5")), gStyleC);
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 5, (resX[resStore] - buttonWidth), buttonHeight), (!PlayerPrefs.HasKey ("Slot6") ? "//empty" : "//" + PlayerPrefs.GetString ("Slot6")), gStyleC);
			}
			if (optionsMenu)
			{
				//Draws the Options screen
				GUI.DrawTexture (new Rect (0, menuY, menuX, menuY), GUIMM[5]);
				
				//Used for changing the Quality Setting
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 0, buttonWidth, buttonHeight), "changeQuality();", gStyle))
				{
					// GUI.Button reports the click and GetMouseButtonUp tells which mouse button
					// was released: left steps forward and right steps back, wrapping within 0..5,
					// so 5 + 1 gives 0 and 0 - 1 gives 5.
					if (Input.GetMouseButtonUp (0))
					{
						quality += 1;
						if (quality > 5) quality = 0;
					}
					if (Input.GetMouseButtonUp (1))
					{
						quality -= 1;
						// The label below indexes QualitySettings.names with this value, so the
						// project needs at least six quality levels.
						if (quality < 0) quality = 5;
					}
				}
				// Shows the picked quality level, which is not applied until Apply.
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 0, (resX[resStore] - buttonWidth), buttonHeight), ("//" + QualitySettings.names[quality]), gStyleC);
				
				//Used for changing the Resolution
				if (GUI.Button(new Rect((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 1, buttonWidth, buttonHeight), "changeResolution();", gStyle))
				{
					if (Input.GetMouseButtonUp(0))
					{
						// Same wrap over the twelve presets: 11 + 1 gives 0 and 0 - 1 gives 11.
						resolution += 1;
						if (resolution > 11) resolution = 0;
					}
					if (Input.GetMouseButtonUp(1))
					{
						resolution -= 1;
						if (resolution < 0) resolution = 11;
					}
				}
				// Shows the picked preset, while the layout still uses the applied resStore.
				GUI.Label(new Rect((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 1, (resX[resStore] - buttonWidth), buttonHeight), "//" + resX[resolution] + " x " + resY[resolution], gStyleC);
				//Used for toggling Fullscreen / Windowed mode
				if (GUI.Button(new Rect((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 2, buttonWidth, buttonHeight), "fullscreen();", gStyle)) windowed = !windowed;
				// Shows the fullscreen state, so it reads //True when windowed is false.
				GUI.Label (new Rect ((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 2, (resX[resStore] - buttonWidth), buttonHeight), "//" + !windowed, gStyleC);
				//Used for changing audio volume
				if (GUI.Button(new Rect((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 4, buttonWidth, buttonHeight), "changeVolume()", gStyle))
				{
					// Volume sits on row 4, leaving row 3 empty. Steps wrap within 1..10, so 10 +
					// 1 gives 1 and 1 - 1 gives 10, and a new step is not heard until Apply.
					if (Input.GetMouseButtonUp(0))
					{
						audioVol += 1;
						if (audioVol > 10) audioVol = 1;
					}
					if (Input.GetMouseButtonUp(1))
					{
						audioVol -= 1;
						if (audioVol < 1) audioVol = 10;
					}
				}
				GUI.Label(new Rect((menuY / 5) + buttonWidth, (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 4, (resX[resStore] - buttonWidth), buttonHeight), "//" + audioVol, gStyleC);
				//Used for saving and quitting back to the preceding menu
				if (GUI.Button(new Rect((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight * 5, buttonWidth, buttonHeight), "apply();", gStyle))
				{
					//APPLYING THE SETTINGS
					QualitySettings.SetQualityLevel(quality);
					// Uses the picked preset, but the layout only changes further down, once
					// resStore has been updated.
					Screen.SetResolution(resX[resolution], resY[resolution], !windowed);
					// Quarter volume because the menu is still open; resume later sets the full
					// audioStore / 5.
					AudioListener.volume = (float)audioVol / 5.0f * 0.25f;
					//SAVING THE SETTINGS AS PLAYERPREFS
					PlayerPrefs.SetInt("quality", quality);
					PlayerPrefs.SetInt("currentResolution", resolution);
					// 1 for windowed and 0 for fullscreen, the encoding Awake reads back.
					PlayerPrefs.SetInt("windowed", (!windowed)?0:1);
					PlayerPrefs.SetInt("audioVolume", audioVol);

					// Writes the prefs to disk now, without waiting for the application to quit.
					PlayerPrefs.Save();
					//RETURN TO MAIN MENU screen
					mainMenu = true;
					optionsMenu = false;
					
					//STORE THE VALUES, IF APPLY TO RESET BACK TO THIS
					resStore = resolution;
					qualityStore = quality;
					winStore = windowed;
					audioStore = audioVol;
					
					// ALTER CURRENT RESOLUTION
					menuX = resX[resStore] / 2;
					menuY = resY[resStore] / 2;
					// Same formulas as Awake; the two must stay in sync, or the layout after Apply
					// will differ from the layout at startup.
					buttonWidth = ((resX[resStore] / 2) - (resY[resStore] / 10));
					buttonHeight = 28 * resY[resStore] / resY[0];
					gStyle.fontSize = 20 * resY[resStore] / resY[0];
					gStyleC.fontSize = 20 * resY[resStore] / resY[0];
				}
				//Used for going back to the Main menu without applying
				if (GUI.Button(new Rect((menuY / 5), (menuY) + (menuY / 4) + (menuY / 15) + buttonHeight * 6, buttonWidth, buttonHeight), "cancel();", gStyle))
				{
					// Cancel discards every pick made since the last Apply by copying the stored
					// values back into the working ones.
					mainMenu = true;
					optionsMenu = false;
					
					//RESTORE THE PREVIOUS VALUES
					resolution = resStore;
					quality = qualityStore;
					windowed = winStore;
					audioVol = audioStore;
				}
			}
			if (exitMenu)
			{
				GUI.DrawTexture (new Rect (0, menuY, menuX, menuY), GUIMM[6]);
				// Confirm sits on row 5 and cancel on row 6, leaving the upper rows of the exit
				// panel empty.
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight*5, buttonWidth, buttonHeight), "confirm();", gStyle))
					Application.Quit();
				if (GUI.Button (new Rect ((menuY / 5), menuY + (menuY / 4) + (menuY / 15) + buttonHeight*6, buttonWidth, buttonHeight), "cancel();", gStyle))
				{
					mainMenu = true;
					exitMenu = false;
				}
			}
			
		}
	}
}
