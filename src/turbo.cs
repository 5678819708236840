/*
 * Keeps this object on the Player-tagged object each frame, easing its rotation toward the
 * player's, and destroys it on the 15th physics step where statics.currentDuration equals
 * statics.turnDuration.
 */
using UnityEngine;

[System.Serializable]
public class turbo : MonoBehaviour
{
    int turboCounter;

    public void Update()
    {
        transform.position = GameObject.FindGameObjectWithTag("Player").transform.position;
        // Each frame covers a tenth of the remaining angle, so the rotation trails the player's.
        transform.rotation = Quaternion.Slerp(transform.rotation, GameObject.FindGameObjectWithTag("Player").transform.rotation, 0.1f);
    }

    public void FixedUpdate()
    {
        if (statics.currentDuration == statics.turnDuration)
        {
            turboCounter = turboCounter + 1;
            if (turboCounter == 15)
                Destroy(gameObject);
        }
    }
}
