/*
 * Picks the player's movement clip each frame from how its position changed since the last frame,
 * and plays attack clips on top of it. Update compares the movement direction with the facing
 * direction. Vector3.Angle gives how far apart the two directions are, and angleDir gives which
 * side the movement is on. Together they choose one of six walk clips, or idle when the position
 * did not change. Attack clips start from flags on Player and from the melee index held in
 * PlayerStatus.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAnimation : MonoBehaviour
{
    private Vector3 curPos;
    private Vector3 lastPos;
    private string curAnim;
    private float curAngle;
    private float clockwise;
    public virtual void Awake()
    {
        this.curPos = this.transform.position;
        this.lastPos = this.transform.position;
        // With layer 10 and additive blending, the attack clips that Update starts with Play run
        // over the walk or idle crossfade instead of stopping it, because Play stops only clips on
        // its own layer.
        this.animation["fire"].layer = 10;
        this.animation["fire"].blendMode = AnimationBlendMode.Additive;
        this.animation["sword_attk"].layer = 10;
        this.animation["sword_attk"].blendMode = AnimationBlendMode.Additive;
        this.animation["mace_attk"].layer = 10;
        this.animation["mace_attk"].blendMode = AnimationBlendMode.Additive;
        this.animation["lance_attk"].layer = 10;
        this.animation["lance_attk"].blendMode = AnimationBlendMode.Additive;
    }

    public virtual void Update()
    {
        // curPos still holds the previous frame's position until it moves into lastPos here. The
        // two differ only if the transform moved since the last Update.
        this.lastPos = this.curPos;
        this.curPos = this.transform.position;
        if (this.curPos != this.lastPos)
        {
            this.curAngle = Vector3.Angle((this.curPos - this.lastPos).normalized, this.transform.forward);
            this.clockwise = this.angleDir(this.transform.forward, (this.curPos - this.lastPos).normalized, Vector3.up);
            // The angle ranges from 0 to 180 and the side sign is -1, 0 or +1. Example: facing +z
            // and moving along (0.707, 0, 0.707) gives 45 degrees, and the cross product (0,
            // 0.707, 0) gives +1, so walk_FR plays. An angle of exactly 30, 90 or 150, or a zero
            // sign between 30 and 150, matches no branch, and the current clip carries on.
            if (this.curAngle < 30)
            {
                this.animation.CrossFade("walk_F", 0.1f);
            }
            else
            {
                if (this.curAngle > 30 && this.curAngle < 90 && this.clockwise < 0)
                {
                    this.animation.CrossFade("walk_FL", 0.1f);
                }
                else
                {
                    if (this.curAngle > 30 && this.curAngle < 90 && this.clockwise > 0)
                    {
                        this.animation.CrossFade("walk_FR", 0.1f);
                    }
                    else
                    {
                        if (this.curAngle > 90 && this.curAngle < 150 && this.clockwise < 0)
                        {
                            this.animation.CrossFade("walk_BL", 0.1f);
                        }
                        else
                        {
                            if (this.curAngle > 90 && this.curAngle < 150 && this.clockwise > 0)
                            {
                                this.animation.CrossFade("walk_BR", 0.1f);
                            }
                            else
                            {
                                if (this.curAngle > 150)
                                {
                                    this.animation.CrossFade("walk_B", 0.1f);
                                }
                            }
                        }
                    }
                }
            }
        }

        if (this.curPos == this.lastPos)
        {
            this.animation.CrossFade("idle", 0.1f);
        }

        if (Player.fired && Player.primActive)
        {
            this.animation.Play("fire");
        }

        // The attack clip starts once waitSec reaches the rateOfFire of the Projectile on Player's
        // secAtt. Melee values 3 to 5 are the same indices that chooseMelee uses, and any other
        // value plays nothing.
        if (Player.secActive && Player.waitSec >= ((Projectile)((Player)this.transform.GetComponent(typeof(Player))).secAtt.GetComponent(typeof(Projectile))).rateOfFire)
        {
            switch (PlayerStatus.melee)
            {
                case 3:
                    this.animation.Play("sword_attk");
                    break;
                case 4:
                    this.animation.Play("mace_attk");
                    break;
                case 5:
                    this.animation.Play("lance_attk");
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the sign of up · (fwd × targetDir): +1 for a target turned to fwd's right about up,
    /// as in the Update example, -1 for one turned left, and 0 when the two vectors are parallel or
    /// opposite.
    /// </summary>
    public virtual float angleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);
        if (dir > 0.0f)
        {
            return 1.0f;
        }
        else if (dir < 0.0f)
        {
            return -1.0f;
        }
        else
        {
            return 0.0f;
        }
    }
}
