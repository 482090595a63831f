/*
 * Write-only wrapper over the jumper's Animator parameters. Setup caches each parameter hash and
 * must run before any property is set, because the animator is null until then. IsFlying writes a
 * bool parameter. Every other property fires its trigger when set to true and ignores false.
 */
using UnityEngine;

public class UnitJumperDataBinding : MonoBehaviour
{
    private Animator animator;

    public bool IsFlying
    {
        set { animator.SetBool(AnimIsFlying, value); }
    }

    /// <summary>
    /// Assigning false does nothing; these properties never reset a trigger.
    /// </summary>
    public bool Attack
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimAttack);
            }
        }
    }

    public bool EndAttack
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimEndAttack);
            }
        }
    }

    public bool Die
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimDie);
            }
        }
    }

    public bool Lighting
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimLighting);
            }
        }
    }

    public bool EndLighting
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimEndLighting);
            }
        }
    }

    public bool Landing
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimLanding);
            }
        }
    }

    private int AnimIsFlying;
    private int AnimAttack;
    private int AnimEndAttack;
    private int AnimLighting;
    private int AnimEndLighting;
    private int AnimDie;
    private int AnimLanding;

    /// <summary>
    /// Hashing once here avoids a string lookup on every later parameter write.
    /// </summary>
    public void Setup(Animator _animator)
    {
        animator = _animator;
        AnimIsFlying = Animator.StringToHash("IsFlying");
        AnimAttack = Animator.StringToHash("Attack");
        AnimEndAttack = Animator.StringToHash("EndAttack");
        AnimLighting = Animator.StringToHash("Lighting");
        AnimEndLighting = Animator.StringToHash("EndLighting");
        AnimDie = Animator.StringToHash("Die");
        AnimLanding = Animator.StringToHash("Landing");

        // The animator starts in the flying state, matching a newly spawned unit.
        IsFlying = true;
    }
}
