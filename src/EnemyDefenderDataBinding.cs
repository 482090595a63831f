/*
 * Wraps the defender's Animator. Setup stores it, hashes the parameter names and sets IsShield
 * true. The bool setters fire their trigger only when given true, so assigning false does nothing.
 * Setup must run before any setter, since every setter reads the stored animator.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyDefenderDataBinding : MonoBehaviour
{
    Tween twn;
    float vel;
    public float Velocity
    {
        get { return vel; }
        set
        {
            // Each write kills the previous tween and eases from the current value to the new one
            // over 0.25 s, so rapid writes never stack.
            if (twn != null) twn.Kill();
            twn = DOTween.To(() => vel, x => vel = x, value, 0.25f).OnUpdate(delegate
            {
                if (animator) animator.SetFloat(AnimVelocity, vel);
            });
        }
    }




    Animator animator;


    int AnimVelocity;
    int AnimAttack;
    int AnimLighting;
    int AnimEndLighting;
    int AnimDie;
    int AnimIsShield;
    int AnimDropShield;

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
            if (value) animator.SetTrigger(AnimLighting);
        }
    }

    public bool EndLighting
    {
        set
        {
            if (value) animator.SetTrigger(AnimEndLighting);
        }
    }

    public bool DropShield
    {
        set
        {
            if (value)
            {
                // The trigger plays the drop, and the bool records the lost shield after the
                // trigger is consumed.
                animator.SetTrigger(AnimDropShield);
                animator.SetBool(AnimIsShield, false);
            }
        }
    }

    public void Setup(Animator _animator)
    {
        animator = _animator;
        AnimVelocity = Animator.StringToHash("Velocity");
        AnimAttack = Animator.StringToHash("Attack");
        AnimLighting = Animator.StringToHash("Lighting");
        AnimEndLighting = Animator.StringToHash("EndLighting");
        AnimDie = Animator.StringToHash("Die");
        AnimIsShield = Animator.StringToHash("IsShield");
        AnimDropShield = Animator.StringToHash("DropShield");
        animator.SetBool(AnimIsShield, true);
    }

    private void OnDestroy()
    {
        // Kills tweens targeting the animator or transform. The Velocity tween was made without a
        // target, so these calls don't kill it.
        animator.DOKill();
        transform.DOKill();
    }
}
