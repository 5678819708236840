using UnityEngine;

[System.Serializable]
public class AutoLoad : MonoBehaviour {

	/// <summary>
	/// Unloads unused assets first, then loads save slot 0 if a save exists, otherwise starts a new
	/// game.
	/// </summary>
	virtual public void Start () {
		Resources.UnloadUnusedAssets();
		if(PlayerPrefs.HasKey("Slot0"))// Load game if there is a save
			SaveLoad.load(0);
		else // or start new game
			SaveLoad.newGame();
	}
	
}
