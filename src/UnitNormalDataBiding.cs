/*
 * Drives a unit's Animator from property setters. Setup caches the parameter hashes and must run
 * before any setter. Velocity eases the blend value, and the other properties fire triggers.
 * Destroying the object kills the tweens that target the animator and the transform.
 */
using UnityEngine;
using DG.Tweening;

public class UnitNormalDataBiding : MonoBehaviour 
{
    Tween twn;

    private float vel;
    /// <summary>
    /// Each set kills the running tween and eases from the current value to the new one over 0.25
    /// s, writing to the animator on every update. If set again during the ease, the new ease
    /// starts from the value reached so far.
    /// </summary>
    public float Velocity
    {
        get { return vel; }
        set
        {
            if(twn != null)
            {
                twn.Kill();
                twn = null;
            }

            twn = DOTween
                .To(() => vel , (x) => vel = x, value, 0.25f)
                .OnUpdate(() => {
                    if (animator)
                    {
                        animator.SetFloat(AnimVelocity, vel);
                    }
                })
                ;
        }
    }

    /// <summary>
    /// Sets the index before firing the trigger, so the transition reads the new index.
    /// </summary>
    public int AttackIndex
    {
        set
        {
            animator.SetInteger(AnimAttackIndex, value);
            animator.SetTrigger(AnimAttack);
        }
    }

    public bool Die
    {
        set
        {
            if(value)
                animator.SetTrigger(AnimDie);
        }
    }

    public bool Lighting
    {
        set
        {
            if (value)
                animator.SetTrigger(AnimLighting);
        }
    }

    public bool EndLighting
    {
        set
        {
            if (value)
                animator.SetTrigger(AnimEndLighting);
        }
    }

    Animator animator;
    int AnimVelocity;
    int AnimAttack;
    int AnimAttackIndex;
    int AnimLighting;
    int AnimEndLighting;
    int AnimDie;

    public void Setup(Animator _animator)
    {
        animator = _animator;
        AnimVelocity = Animator.StringToHash("Velocity");
        AnimAttack = Animator.StringToHash("Attack");
        AnimAttackIndex = Animator.StringToHash("AttackIndex");
        AnimLighting = Animator.StringToHash("Lighting");
        AnimEndLighting = Animator.StringToHash("EndLighting");
        AnimDie = Animator.StringToHash("Die");
    }

    /// <summary>
    /// Kills any tweens still targeting the animator or the transform when the object is destroyed.
    /// </summary>
    private void OnDestroy ()
    {
        animator.DOKill();
        transform.DOKill();
    }
}
