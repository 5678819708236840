/*
 * Raises the player's weapon level on contact. Awake and Start snap the object to its grid cell
 * the same way PickUp does. The trigger raises PlayerStatus.maxRange or maxMelee to weapon when
 * weapon is higher.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PickUpWeapon : MonoBehaviour
{
    public int weapon;
    public bool melee;
    public Vector2 startPos = new Vector2(0, 0);

    public void Awake()
    {
        startPos = new Vector2(
            Mathf.Round((transform.position.x / statics.r) - statics.g * transform.position.z / (statics.b * statics.r)),
            Mathf.Round(transform.position.z / (statics.b * statics.r)));
    }


    public void Start()
    {


        transform.position = new Vector3((startPos.x + statics.g * startPos.y) * statics.r, 5, statics.b * startPos.y * statics.r);
    }

    public void OnTriggerEnter(Collider item)
    {
        if (item.tag == "Player")
        {
            if (PlayerStatus.maxRange < weapon && !melee)
                PlayerStatus.maxRange = weapon;

            if (PlayerStatus.maxMelee < weapon && melee)
                PlayerStatus.maxMelee = weapon;

            // The pickup is removed even when neither maximum rises.
            UnityEngine.Object.Destroy(gameObject);
        }

    }

}
