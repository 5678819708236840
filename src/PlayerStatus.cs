/*
 * Holds the player's level, experience, health, lives, pickup counts and weapon indices in static
 * fields that SaveLoad, Projectile and PlayerAnimation also read or write, and draws the HUD from
 * them. Awake fills the per-level tables and then equips the current weapons. Update turns enough
 * experience into a level-up and cycles weapons on the R and F keys. OnGUI reads the same fields
 * on each GUI pass. Ranged weapons use indices 0 to 2 and melee weapons use 3 to 5 in both weapons
 * and GUIWeapon, so range and melee index those arrays directly.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerStatus : MonoBehaviour
{
    public Transform lvlUp;
    /// <summary>
    /// Indexed by range (0 to 2) and melee (3 to 5). chooseRange and chooseMelee pass the selected
    /// entry to Player as primAtt or secAtt.
    /// </summary>
    public Transform[] weapons = new Transform[6];
    [NonSerialized]
    public static int maxRange;
    [NonSerialized]
    public static int maxMelee = 3;
    [NonSerialized]
    public static int lives = 3;
    [NonSerialized]
    public static int plHealth = 10;
    [NonSerialized]
    public static int plHealthMax = 10;
    [NonSerialized]
    public static int maxPowerUp = 5;
    [NonSerialized]
    public static int[] pick = new int[4];
    [NonSerialized]
    public static int level = 1;
    [NonSerialized]
    public static int maxLevel = 10;
    [NonSerialized]
    public static float multiplier = 1f;
    /// <summary>
    /// multArr and expToLevelArr are filled in Awake and always read at index level - 1.
    /// </summary>
    [NonSerialized]
    public static float[] multArr = new float[10];
    [NonSerialized]
    public static int exp;
    [NonSerialized]
    public static int expToLevel = 1000;
    [NonSerialized]
    public static int[] expToLevelArr = new int[10];
    [NonSerialized]
    public static int range;
    [NonSerialized]
    public static int melee = 3;
    public Texture GUIMain;
    public Texture GUISide;
    public Texture GUILives;
    public Texture[] GUIWeapon = new Texture[6];
    public Texture[] GUIRank = new Texture[10];
    public Texture GUIEnergy;
    public Texture GUIEXP;
    public Texture[] GUIPick = new Texture[4];
    public Texture GUITurn;
    [NonSerialized]
    public static bool GUIActive = true;
    public virtual void Awake()
    {
        // Ten entries each, one per level up to maxLevel. expToLevelArr[i] is the experience
        // needed to leave level i + 1.
        PlayerStatus.multArr = new float[]{1, 1.1f, 1.3f, 1.6f, 2, 2.5f, 3, 3.5f, 4, 5};
        PlayerStatus.expToLevelArr = new int[]{1000, 1500, 2500, 4000, 6000, 8000, 10000, 15000, 20000, 25000};
        // Equips the weapons at the current indices, so the visible models and Player's attacks
        // match range and melee from the first frame.
        this.chooseRange();
        this.chooseMelee();
    }

    public virtual void Update()
    {
        // At most one level is gained per frame, and leftover experience carries over. Example: at
        // level 1 with exp 1200, level becomes 2, exp becomes 200, multiplier 1.1 and expToLevel
        // 1500. Health refills to (int)(10 * 1.1) = 11. Enough experience for two levels spawns
        // lvlUp again on the next frame. At maxLevel, experience keeps adding up with no further
        // level-ups.
        if (PlayerStatus.exp >= PlayerStatus.expToLevel && PlayerStatus.level < PlayerStatus.maxLevel)
        {
            Instantiate(this.lvlUp, this.transform.position, Quaternion.identity);
            PlayerStatus.level++;
            PlayerStatus.exp -= PlayerStatus.expToLevel;
            PlayerStatus.multiplier = PlayerStatus.multArr[PlayerStatus.level - 1];
            PlayerStatus.expToLevel = PlayerStatus.expToLevelArr[PlayerStatus.level - 1];
            PlayerStatus.plHealthMax = (int)(10 * PlayerStatus.multArr[PlayerStatus.level - 1]);
            PlayerStatus.plHealth = PlayerStatus.plHealthMax;
            this.transform.SendMessage("updateMarker");
        }

        if (statics.playerActive)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                // R cycles 0, 1 … maxRange and wraps back to 0. With maxRange 0 the index stays at
                // 0, but chooseRange still runs again.
                PlayerStatus.range++;
                if (PlayerStatus.range > PlayerStatus.maxRange)
                {
                    PlayerStatus.range = 0;
                }

                this.chooseRange();
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                // F cycles from 3 up to maxMelee and wraps back to 3. With the default maxMelee of
                // 3, only the first melee weapon can be reached.
                PlayerStatus.melee++;
                if (PlayerStatus.melee > PlayerStatus.maxMelee)
                {
                    PlayerStatus.melee = 3;
                }

                this.chooseMelee();
            }
        }
    }

    public virtual void toggleGUI()
    {
        // Sets the flag rather than flipping it, so the HUD shows exactly when MainMenu.menuActive
        // is false, however often this is called.
        PlayerStatus.GUIActive = !(MainMenu.menuActive);
    }

    public virtual void OnGUI()
    {
        if (PlayerStatus.GUIActive)
        {
            GUI.depth = 6;
            GUI.DrawTexture(new Rect(0, (Screen.height - this.GUIMain.height), this.GUIMain.width, this.GUIMain.height), this.GUIMain);
            GUI.DrawTexture(new Rect((Screen.width - this.GUISide.width), ((Screen.height - this.GUISide.height) / 2), this.GUISide.width, this.GUISide.height), this.GUISide);
            int _lives;
            for (_lives = 1; _lives < PlayerStatus.lives + 1; _lives++)
            {
                GUI.DrawTexture(new Rect(-12, (Screen.height - this.GUIMain.height + 230 + _lives * 40), this.GUILives.width, this.GUILives.height), this.GUILives);
            }

            // The selected ranged weapon is drawn at full size. Two icons at x 227 and 266, scaled
            // by 1/2.2, show the other selectable ranged weapons. The icon at 266 is the weapon
            // the next R press picks, and 227 is the one after. Example: range 1 with maxRange 2
            // shows 2 at 266 and 0 at 227. With maxRange 1, only 0 shows, at 266.
            GUI.DrawTexture(new Rect(229, Screen.height - 107, this.GUIWeapon[PlayerStatus.range].width, this.GUIWeapon[PlayerStatus.range].height), this.GUIWeapon[PlayerStatus.range]);
            switch (PlayerStatus.range)
            {
                case 0:
                {
                    if (PlayerStatus.maxRange > 1)
                    {
                        GUI.DrawTexture(new Rect(227, (Screen.height - 40), this.GUIWeapon[2].width / 2.2f, this.GUIWeapon[2].height / 2.2f), this.GUIWeapon[2]);
                    }

                    if (PlayerStatus.maxRange > 0)
                    {
                        GUI.DrawTexture(new Rect(266, (Screen.height - 40), this.GUIWeapon[1].width / 2.2f, this.GUIWeapon[1].height / 2.2f), this.GUIWeapon[1]);
                    }

                    break;
                }

                case 1:
                {
                    if (PlayerStatus.maxRange > 1)
                    {
                        GUI.DrawTexture(new Rect(227, (Screen.height - 40), this.GUIWeapon[0].width / 2.2f, this.GUIWeapon[0].height / 2.2f), this.GUIWeapon[0]);
                    }

                    GUI.DrawTexture(new Rect(266, (Screen.height - 40), this.GUIWeapon[2].width / 2.2f, this.GUIWeapon[2].height / 2.2f), this.GUIWeapon[PlayerStatus.maxRange <= 1 ? 0 : 2]);
                    break;
                }

                case 2:
                {
                    GUI.DrawTexture(new Rect(227, (Screen.height - 40), this.GUIWeapon[1].width / 2.2f, this.GUIWeapon[1].height / 2.2f), this.GUIWeapon[1]);
                    GUI.DrawTexture(new Rect(266, (Screen.height - 40), this.GUIWeapon[0].width / 2.2f, this.GUIWeapon[0].height / 2.2f), this.GUIWeapon[0]);
                    break;
                }
            }

            // Melee uses the same layout: the icon at 351 is the weapon the next F press selects,
            // 312 is the one after, and neither goes past maxMelee.
            GUI.DrawTexture(new Rect(314, Screen.height - 107, this.GUIWeapon[PlayerStatus.melee].width, this.GUIWeapon[PlayerStatus.melee].height), this.GUIWeapon[PlayerStatus.melee]);
            switch (PlayerStatus.melee)
            {
                case 3:
                {
                    if (PlayerStatus.maxMelee > 4)
                    {
                        GUI.DrawTexture(new Rect(312, (Screen.height - 40), this.GUIWeapon[5].width / 2.2f, this.GUIWeapon[5].height / 2.2f), this.GUIWeapon[5]);
                    }

                    if (PlayerStatus.maxMelee > 3)
                    {
                        GUI.DrawTexture(new Rect(351, (Screen.height - 40), this.GUIWeapon[4].width / 2.2f, this.GUIWeapon[4].height / 2.2f), this.GUIWeapon[4]);
                    }

                    break;
                }

                case 4:
                {
                    if (PlayerStatus.maxMelee > 4)
                    {
                        GUI.DrawTexture(new Rect(312, (Screen.height - 40), this.GUIWeapon[3].width / 2.2f, this.GUIWeapon[3].height / 2.2f), this.GUIWeapon[3]);
                    }

                    GUI.DrawTexture(new Rect(351, (Screen.height - 40), this.GUIWeapon[5].width / 2.2f, this.GUIWeapon[5].height / 2.2f), this.GUIWeapon[PlayerStatus.maxMelee <= 4 ? 3 : 5]);
                    break;
                }

                case 5:
                {
                    GUI.DrawTexture(new Rect(312, (Screen.height - 40), this.GUIWeapon[4].width / 2.2f, this.GUIWeapon[4].height / 2.2f), this.GUIWeapon[4]);
                    GUI.DrawTexture(new Rect(351, (Screen.height - 40), this.GUIWeapon[3].width / 2.2f, this.GUIWeapon[3].height / 2.2f), this.GUIWeapon[3]);
                    break;
                }
            }

            GUI.DrawTexture(new Rect(5, (Screen.height - 68), this.GUIRank[PlayerStatus.level - 1].width / 1.1f, this.GUIRank[PlayerStatus.level - 1].height / 1.1f), this.GUIRank[PlayerStatus.level - 1]);
            // The bar's width scales with exp / expToLevel, at most full, and its x-offset moves
            // from 80 to 63 as it fills. Example: 500 of 1000 gives half width at x = 71.5.
            GUI.DrawTexture(new Rect(63 + 17 * (1 - Mathf.Min((float)PlayerStatus.exp / PlayerStatus.expToLevel, 1)), (Screen.height - 38), this.GUIEXP.width * Mathf.Min((float)PlayerStatus.exp / PlayerStatus.expToLevel, 1), this.GUIEXP.height), this.GUIEXP, ScaleMode.StretchToFill);
            // Draws one GUIEnergy segment per health point. Each segment is 10 / plHealthMax of
            // the texture height, using integer division, so a full bar covers about the same
            // height at any maximum. Example: plHealthMax 20 makes each segment half height, and
            // segment i sits (25 + 25i) * 10 / 20 pixels above Screen.height - 115.
            for (int _plHealth = 0; _plHealth < PlayerStatus.plHealth; _plHealth++)
            {
                GUI.DrawTexture(new Rect(47, (Screen.height - 115 - (25 + 25 * _plHealth) * 10 / PlayerStatus.plHealthMax), this.GUIEnergy.width, this.GUIEnergy.height * 10 / PlayerStatus.plHealthMax), this.GUIEnergy);
            }

            // Four pickup slots, stacked 84 pixels apart around the vertical centre. A slot is
            // drawn only when its count is above zero, and the count is printed beside the icon.
            for (int _pick = 0; _pick < 4; _pick++)
            {
                if (PlayerStatus.pick[_pick] > 0)
                {
                    GUI.DrawTexture(new Rect((Screen.width - 78), (Screen.height / 2 + 2 - (2 - _pick) * 84), this.GUIPick[_pick].width, this.GUIPick[_pick].height), this.GUIPick[_pick]);
                    GUI.Label(new Rect((Screen.width - 23), (Screen.height / 2 + 67 - (2 - _pick) * 84), 20, 20), string.Empty + PlayerStatus.pick[_pick]);
                }
            }

            GUI.DrawTexture(new Rect((Screen.width - this.GUITurn.width), (Screen.height - this.GUITurn.height), this.GUITurn.width, this.GUITurn.height), this.GUITurn);
            GUI.Label(new Rect((Screen.width - this.GUITurn.width / 2), (Screen.height - this.GUITurn.height + 12), this.GUITurn.width, this.GUITurn.height), "Turn: " + statics.turn);
        }
    }

    /// <summary>
    /// Shows only the model for the selected ranged weapon and assigns weapons[range] to
    /// Player.primAtt. Each call looks up the three named objects and the Player by tag again.
    /// </summary>
    public virtual void chooseRange()
    {
        switch (PlayerStatus.range)
        {
            case 0:
            {
                GameObject.Find("Blaster").renderer.enabled = true;
                GameObject.Find("Laser").renderer.enabled = false;
                GameObject.Find("Plasma").renderer.enabled = false;
                break;
            }

            case 1:
            {
                GameObject.Find("Blaster").renderer.enabled = false;
                GameObject.Find("Laser").renderer.enabled = true;
                GameObject.Find("Plasma").renderer.enabled = false;
                break;
            }

            case 2:
            {
                GameObject.Find("Blaster").renderer.enabled = false;
                GameObject.Find("Laser").renderer.enabled = false;
                GameObject.Find("Plasma").renderer.enabled = true;
                break;
            }
        }

        ((Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player))).primAtt = this.weapons[PlayerStatus.range];
    }

    /// <summary>
    /// Mirrors chooseRange for melee indices 3 to 5, showing one of three models and assigning
    /// weapons[melee] to Player.secAtt.
    /// </summary>
    public virtual void chooseMelee()
    {
        switch (PlayerStatus.melee)
        {
            case 3:
            {
                GameObject.Find("Blade").renderer.enabled = true;
                GameObject.Find("Mace").renderer.enabled = false;
                GameObject.Find("Lance").renderer.enabled = false;
                break;
            }

            case 4:
            {
                GameObject.Find("Blade").renderer.enabled = false;
                GameObject.Find("Mace").renderer.enabled = true;
                GameObject.Find("Lance").renderer.enabled = false;
                break;
            }

            case 5:
            {
                GameObject.Find("Blade").renderer.enabled = false;
                GameObject.Find("Mace").renderer.enabled = false;
                GameObject.Find("Lance").renderer.enabled = true;
                break;
            }
        }

        ((Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player))).secAtt = this.weapons[PlayerStatus.melee];
    }
}
