/*
 * Moves a spawned projectile or melee strike forward only while a turn is active, and counts down
 * its life at the same time. When life runs out, a projectile with hit set plays its impact
 * effects. If AoE is above zero, it also spawns a follow-up Projectile at the nearest hex centre,
 * then destroys itself. The follow-up takes AoE as its damage and the same owner, and player-owned
 * damage is scaled by PlayerStatus.multiplier.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Projectile : MonoBehaviour
{
    public bool melee;
    public int damage = 1;
    public int AoE;
    public int rateOfFire = 5;
    public int projSpeed = 1;
    public int spin = 6;
    /// <summary>
    /// Counted in FixedUpdate steps during active turns, after Awake multiplies it by
    /// statics.turnDuration.
    /// </summary>
    public int life = 15;
    public Transform birthFX;
    public AudioClip birthSFX;
    public Transform impactFX;
    public AudioClip impactSFX;
    public Transform AoEProj;
    public string owner;
    [NonSerialized]
    public bool hit;
    private bool dead;
    private Transform projMesh;
    public virtual void Awake()
    {
        this.life *= statics.turnDuration;
        if (!this.melee)
        {
            Instantiate(this.birthFX, this.transform.position, Quaternion.LookRotation(Vector3.up, this.transform.forward));
            IEnumerator children = this.transform.GetEnumerator();
            while (children.MoveNext())
            {
                Transform child = (Transform)children.Current;
                if (child.gameObject.name == "Projectile_Base")
                {
                    this.projMesh = child;
                }
            }
        }
    }

    public virtual void Update()
    {
        // Spins at 60 * spin degrees per second around local forward. The default spin of 6 gives
        // one full turn per second.
        this.transform.Rotate(Vector3.forward, 60 * this.spin * Time.deltaTime);
    }

    public virtual void FixedUpdate()
    {
        // Movement and life advance only while statics.turnActive is true, so a projectile hangs
        // in place between turns.
        if (statics.turnActive)
        {
            this.transform.Translate(Vector3.forward * this.projSpeed);
            this.life--;
        }

        if (this.life < 1)
        {
            // Destroy removes the object only at the end of the frame, and further FixedUpdate
            // steps in that frame would reach this block again. The dead flag keeps the impact
            // effects and the AoE spawn to one.
            if (!this.dead && this.hit)
            {
                if (!this.melee)
                {
                    Instantiate(this.impactFX, this.transform.position, this.transform.rotation);
                }

                if (this.AoE > 0)
                {
                    // Converts the world position into skewed hex coordinates and rounds to the
                    // nearest hex; the Instantiate below applies the inverse to snap the spawn to
                    // that hex's centre.
                    float _u = Mathf.Round(this.transform.position.x / statics.r - statics.g * this.transform.position.z / (statics.b * statics.r));
                    float _v = Mathf.Round(this.transform.position.z / (statics.b * statics.r));
                    Vector2 _selectedHexagon = new Vector2(_u, _v);
                    Transform _disasterHex = (Transform)Instantiate(this.AoEProj, new Vector3((_selectedHexagon.x + statics.g * _selectedHexagon.y) * statics.r, 0, statics.b * _selectedHexagon.y * statics.r), Quaternion.Euler(0, 90, 0));
                    ((Projectile)_disasterHex.GetComponent(typeof(Projectile))).damage = this.AoE;
                    ((Projectile)_disasterHex.GetComponent(typeof(Projectile))).owner = this.owner;
                    // Example: AoE 3 with multiplier 1.6 gives (int)4.8 = 4 damage.
                    if (this.owner == "player")
                    {
                        ((Projectile)_disasterHex.GetComponent(typeof(Projectile))).damage = (int)(((Projectile)_disasterHex.GetComponent(typeof(Projectile))).damage * PlayerStatus.multiplier);
                    }
                }
            }

            this.dead = true;
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
