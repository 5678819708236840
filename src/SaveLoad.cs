/*
 * Saves the player's static state to numbered text files under Application.persistentDataPath and
 * restores it. autoSave writes the live values to slot 0, save copies slot 0 into another slot,
 * and load reads a slot back, checks it and applies it before loading the saved scene. Each line
 * holds one integer passed through encrypt, and the last line is a check value from parity. The
 * line order in autoSave and load must stay the same. PlayerPrefs keeps the scene name for each
 * slot.
 */
using System;
using System.IO;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SaveLoad : MonoBehaviour
{
    /// <summary>
    /// Resets each value that autoSave stores, plus the derived expToLevel, plHealthMax and
    /// multiplier, to its level-1 value, and returns turn to 0 before loading the first scene.
    /// </summary>
    public static void newGame()
    {
        GameObject.FindWithTag("Player").SendMessage("freeWP");
        PlayerStatus.level = 1;
        PlayerStatus.expToLevel = 1000;
        PlayerStatus.exp = 0;
        PlayerStatus.plHealthMax = 10;
        PlayerStatus.multiplier = 1f;
        PlayerStatus.plHealth = 10;
        PlayerStatus.lives = 3;
        PlayerStatus.maxRange = 0;
        PlayerStatus.maxMelee = 3;
        PlayerStatus.range = 0;
        PlayerStatus.melee = 3;
        PlayerStatus.pick[0] = 0;
        PlayerStatus.pick[1] = 0;
        PlayerStatus.pick[2] = 0;
        PlayerStatus.pick[3] = 0;
        MainMenu.gameOver = false;
        statics.turn = 0;
        Application.LoadLevel("test2");
    }

    public static void autoSave()
    {
        string __path = Application.persistentDataPath + "/savegame0.txt";
        // StreamWriter replaces any existing slot-0 file. Thirteen values follow, then one check
        // line: fourteen lines in all.
        StreamWriter _writer = new StreamWriter(__path);
        _writer.WriteLine(SaveLoad.encrypt(Application.loadedLevel));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.level));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.exp));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.plHealth));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.lives));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.maxRange));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.maxMelee));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.range));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.melee));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.pick[0]));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.pick[1]));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.pick[2]));
        _writer.WriteLine(SaveLoad.encrypt(PlayerStatus.pick[3]));
        _writer.WriteLine(SaveLoad.encrypt(SaveLoad.parity(Application.loadedLevel, PlayerStatus.level, PlayerStatus.exp, PlayerStatus.plHealth, PlayerStatus.lives, PlayerStatus.maxRange, PlayerStatus.maxMelee, PlayerStatus.range, PlayerStatus.melee, PlayerStatus.pick[0], PlayerStatus.pick[1], PlayerStatus.pick[2], PlayerStatus.pick[3])));
        _writer.Flush();
        _writer.Close();
        PlayerPrefs.SetString("Slot0", Application.loadedLevelName);
    }

    public static void save(object slotNmbr)
    {
        // Copies the latest autosave rather than the live state, so a slot holds whatever autoSave
        // last wrote. savegame0.txt must already exist, or the StreamReader constructor throws.
        string __source = Application.persistentDataPath + "/savegame0.txt";
        string __destination = Application.persistentDataPath + "/savegame" + slotNmbr + ".txt";
        StreamReader _reader = new StreamReader(__source);
        StreamWriter _writer = new StreamWriter(__destination);
        // Fourteen read and write pairs, one for each line autoSave writes.
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.WriteLine(_reader.ReadLine());
        _writer.Flush();
        _writer.Close();
        _reader.Close();
        PlayerPrefs.SetString("Slot" + slotNmbr, Application.loadedLevelName);
    }

    public static void load(object slotNmbr)
    {
        string __source = Application.persistentDataPath + "/savegame" + slotNmbr + ".txt";
        StreamReader _reader = new StreamReader(__source);
        int _eLoadedLevel = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eLevel = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eExp = UnityBuiltins.parseInt(_reader.ReadLine());
        int _ePlHealth = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eLives = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eMaxRange = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eMaxMelee = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eRange = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eMelee = UnityBuiltins.parseInt(_reader.ReadLine());
        int _ePick0 = UnityBuiltins.parseInt(_reader.ReadLine());
        int _ePick1 = UnityBuiltins.parseInt(_reader.ReadLine());
        int _ePick2 = UnityBuiltins.parseInt(_reader.ReadLine());
        int _ePick3 = UnityBuiltins.parseInt(_reader.ReadLine());
        int _eParity = UnityBuiltins.parseInt(_reader.ReadLine());
        _reader.Close();
        // If the check value does not match, nothing is applied and no scene loads.
        if (SaveLoad.decrypt(_eParity) == SaveLoad.parity(SaveLoad.decrypt(_eLoadedLevel), SaveLoad.decrypt(_eLevel), SaveLoad.decrypt(_eExp), SaveLoad.decrypt(_ePlHealth), SaveLoad.decrypt(_eLives), SaveLoad.decrypt(_eMaxRange), SaveLoad.decrypt(_eMaxMelee), SaveLoad.decrypt(_eRange), SaveLoad.decrypt(_eMelee), SaveLoad.decrypt(_ePick0), SaveLoad.decrypt(_ePick1), SaveLoad.decrypt(_ePick2), SaveLoad.decrypt(_ePick3)))
        {
            GameObject.FindWithTag("Player").SendMessage("freeWP");
            PlayerStatus.level = SaveLoad.decrypt(_eLevel);
            // expToLevel, plHealthMax and multiplier are derived from the level and not stored, so
            // level must be applied first.
            PlayerStatus.expToLevel = PlayerStatus.expToLevelArr[PlayerStatus.level - 1];
            PlayerStatus.multiplier = PlayerStatus.multArr[PlayerStatus.level - 1];
            PlayerStatus.exp = SaveLoad.decrypt(_eExp);
            PlayerStatus.plHealthMax = (int)(10 * PlayerStatus.multArr[PlayerStatus.level - 1]);
            PlayerStatus.plHealth = SaveLoad.decrypt(_ePlHealth);
            PlayerStatus.lives = SaveLoad.decrypt(_eLives);
            PlayerStatus.maxRange = SaveLoad.decrypt(_eMaxRange);
            PlayerStatus.maxMelee = SaveLoad.decrypt(_eMaxMelee);
            PlayerStatus.range = SaveLoad.decrypt(_eRange);
            PlayerStatus.melee = SaveLoad.decrypt(_eMelee);
            PlayerStatus.pick[0] = SaveLoad.decrypt(_ePick0);
            PlayerStatus.pick[1] = SaveLoad.decrypt(_ePick1);
            PlayerStatus.pick[2] = SaveLoad.decrypt(_ePick2);
            PlayerStatus.pick[3] = SaveLoad.decrypt(_ePick3);
            MainMenu.gameOver = false;
            statics.turn = 0;
            // The first stored line is the build index of the scene that was open at autosave.
            Application.LoadLevel(SaveLoad.decrypt(_eLoadedLevel));
        }
    }

    /// <summary>
    /// Sums all thirteen values and multiplies by the first, the scene index. Example: scene 1,
    /// level 2, exp 200, health 11, lives 3, maxRange 0, maxMelee 3, range 0, melee 3 and no
    /// pickups sum to 223, giving 223. With scene index 0 the result is always 0.
    /// </summary>
    public static int parity(int a, int b, int c, int d, int e, int f, int g, int h, int i, int j, int k, int l, int m)
    {
        return (a + b + c + d + e + f + g + h + i + j + k + l + m) * a;
    }

    /// <summary>
    /// Example: encrypt(223) = 1113, and decrypt gives 1115 / 5 = 223.
    /// </summary>
    public static int encrypt(int value)
    {
        value = (value * 5 - 2);
        return value;
    }

    public static int decrypt(int value)
    {
        // Integer division truncates, so a number not of the form 5n - 2 still decodes to an
        // integer, for example decrypt(14) = 16 / 5 = 3.
        value = (value + 2) / 5;
        return value;
    }
}
