/*
 * Places a crate or a collectible on a grid and handles its destruction or collection. Awake turns
 * the object's position into rounded grid coordinates. Start may replace them with a random cell,
 * then moves the object to that cell at height 5. A crate marks its cell in statics.occupied while
 * it exists. When player projectiles bring its health to zero, it spawns deathFX and the pickup
 * content[index], passing on its cell, index and parent. A non-crate pickup is used up when the
 * player touches it, and then tells its SpawnPoint_Pick parent that one child is gone.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PickUp : MonoBehaviour
{
    /// <summary>
    /// Crate hit points; each player projectile subtracts its damage, and zero or less destroys the
    /// crate.
    /// </summary>
    public int health = 10;
    public bool crate;
    public bool ranStart;
    public bool ranIndex;
    public int index;
    /// <summary>
    /// Prefabs a crate can drop; index selects one, so index must be a valid position in this array
    /// when the crate dies.
    /// </summary>
    public Transform[] content;
    public Transform deathFX;
    public Transform parent;
    public Vector2 startPos = new Vector2(0, 0);
    private bool dead;

    public void Awake()
    {
        // Inverts the placement used in Start: z gives the grid row, and x minus that row's offset
        // gives the column, both rounded to whole cells.
        startPos = new Vector2(
            Mathf.Round((transform.position.x / statics.r) - statics.g * transform.position.z / (statics.b * statics.r)),
            Mathf.Round(transform.position.z / (statics.b * statics.r)));
    }

    public void Start()
    {
        // Integer Random.Range excludes its upper bound, so each coordinate falls in -5 to 5.
        if (ranStart)
            startPos = new Vector2(
            UnityEngine.Random.Range(-5, 6),
            UnityEngine.Random.Range(-5, 6));


        transform.position = new Vector3((startPos.x + statics.g * startPos.y) * statics.r, 5, statics.b * startPos.y * statics.r);

        // The +500 shift turns signed cell coordinates into array indices, e.g. cell (-3, 2) is
        // entry [497, 502]; OnDestroy clears the same entry.
        if (crate)
            statics.occupied[(int)(startPos.x + 500), (int)(startPos.y + 500)] = true;

        // Gives 0 to 4, the cases handled by the switch in OnTriggerEnter.
        if (ranIndex)
            index = UnityEngine.Random.Range(0, 5);

        if (!crate)
            transform.Rotate(new Vector3(0, 90, 0));

    }
    public void Update()
    {
        if(crate)
        transform.Rotate(new Vector3(0, -100, 0) * Time.deltaTime);
    }



    public void OnTriggerEnter(Collider item)
    {
        if (crate && item.tag == "Projectile" && ((Projectile)(item.GetComponent(typeof(Projectile)))).owner == "player")
        {
            health -= ((Projectile)(item.GetComponent(typeof(Projectile)))).damage;

            // Melee hits only cost health; other projectiles are also ended by zeroing life and
            // setting hit.
            if (!((Projectile)(item.GetComponent(typeof(Projectile)))).melee)
            {
                ((Projectile)(item.GetComponent(typeof(Projectile)))).hit = true;
                ((Projectile)(item.GetComponent(typeof(Projectile)))).life = 0;

                if (((Projectile)(item.GetComponent(typeof(Projectile)))).impactSFX)
                {
                    AudioClip impactSFX = ((Projectile)(item.GetComponent(typeof(Projectile)))).impactSFX;
                    gameObject.audio.PlayOneShot(impactSFX);
                }
            }

            // dead keeps the drop to one, even if more hits come before Destroy takes effect.
            if (health <= 0 && !dead)
            {
                dead = true;
                UnityEngine.Object.Instantiate(deathFX, transform.position, Quaternion.identity);

                // Instantiate runs the copy's Awake at once, so the startPos, index and parent set
                // here replace Awake's values before the copy's Start moves it into this cell.
                Transform spawn = (Transform)(UnityEngine.Object.Instantiate(content[index],transform.position, Quaternion.identity));
                ((PickUp)spawn.GetComponent(typeof(PickUp))).startPos = startPos;
                ((PickUp)spawn.GetComponent(typeof(PickUp))).index = index;
                if (parent != null)
                    ((PickUp)spawn.GetComponent(typeof(PickUp))).parent = parent;

                UnityEngine.Object.Destroy(gameObject);
            }
        }

        if (!crate && item.tag == "Player")
        {
            // Each case uses up the pickup only when it has an effect, so a pickup the player
            // cannot use stays in place; an index outside 0 to 4 does nothing.
            switch (index)
            {
                case 0:
                    if (PlayerStatus.pick[0] < PlayerStatus.maxPowerUp)
                    {
                        PlayerStatus.pick[0]++;
                        UnityEngine.Object.Destroy(gameObject);
                        if (parent != null)
                            ((SpawnPoint_Pick)(parent.GetComponent(typeof(SpawnPoint_Pick)))).children--;
                    }
                    break;
                case 1:
                    if (PlayerStatus.pick[1] < PlayerStatus.maxPowerUp)
                    {
                        PlayerStatus.pick[1]++;
                        UnityEngine.Object.Destroy(gameObject);
                        if (parent != null)
                            ((SpawnPoint_Pick)(parent.GetComponent(typeof(SpawnPoint_Pick)))).children--;
                    }
                    break;

                case 2:
                    if (PlayerStatus.pick[2] < PlayerStatus.maxPowerUp)
                    {
                        PlayerStatus.pick[2]++;
                        UnityEngine.Object.Destroy(gameObject);
                        if (parent != null)
                            ((SpawnPoint_Pick)(parent.GetComponent(typeof(SpawnPoint_Pick)))).children--;
                    }
                    break;
                case 3:
                    if (PlayerStatus.pick[3] < PlayerStatus.maxPowerUp)
                    {
                        PlayerStatus.pick[3]++;
                        UnityEngine.Object.Destroy(gameObject);
                        if (parent != null)
                            ((SpawnPoint_Pick)(parent.GetComponent(typeof(SpawnPoint_Pick)))).children--;
                    }
                    break;
                case 4:
                    if (PlayerStatus.plHealth < PlayerStatus.plHealthMax)
                    {
                        PlayerStatus.plHealth = PlayerStatus.plHealthMax;
                        item.SendMessage("updateMarker");
                        UnityEngine.Object.Destroy(gameObject);
                        if (parent != null)
                            ((SpawnPoint_Pick)(parent.GetComponent(typeof(SpawnPoint_Pick)))).children--;
                    }
                    break;
            }
        }


    }
    public void OnDestroy()
    {
        // Only crates mark a cell in Start, so only they clear it.
        if (crate)
        {
            statics.occupied[(int)(startPos.x + 500), (int)(startPos.y + 500)] = false;
        }
    }

}
