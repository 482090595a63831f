/*
 * Translates defender state changes into Animator parameters: a smoothed velocity float, one-shot
 * triggers for attack, stun, stun end and death, and a shield flag with its drop trigger. Setup
 * must run first, since it stores the animator and hashes every parameter name that the setters
 * use.
 */
using DG.Tweening;
using UnityEngine;

public class DefenderDataBiding : MonoBehaviour
{
    private Tween    twn;
    private float    vel;
    private Animator animator;
    private int      AnimVelocity;
    private int      AnimAttack;
    private int      AnimLighting;
    private int      AnimEndLighting;
    private int      AnimDie;
    private int      AnimIsShield;
    private int      AnimDropShield;

    /// <summary>
    /// The getter returns the eased value, which lags behind the last value set during its 0.25
    /// second tween.
    /// </summary>
    public float Velocity
    {
        get { return vel; }
        set
        {
            // Killing the running tween lets a new value take over from the current eased level,
            // instead of two tweens writing at once.
            if (twn != null)
            {
                twn.Kill();
            }

            twn = DOTween.To(() => vel, x => { vel = x; }, value, 0.25f).OnUpdate(() =>
            {
                if(animator)
                    animator.SetFloat(AnimVelocity, vel);
            });
        }
    }

    /// <summary>
    /// Like the other trigger setters, only true fires the trigger; setting false does nothing.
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

    public bool DropShield
    {
        set
        {
            if (value)
            {
                // The drop animation is triggered while IsShield is cleared, so the bool matches
                // the lost shield.
                animator.SetTrigger(AnimDropShield);
                animator.SetBool(AnimIsShield, false);
            }        }
    }

    public void Setup(Animator _animator)
    {
        animator = _animator;

        AnimVelocity    = Animator.StringToHash("Velocity");
        AnimAttack      = Animator.StringToHash("Attack");
        AnimLighting    = Animator.StringToHash("Lighting");
        AnimEndLighting = Animator.StringToHash("EndLighting");
        AnimDie         = Animator.StringToHash("Die");

        AnimIsShield    = Animator.StringToHash("IsShield");
        AnimDropShield  = Animator.StringToHash("DropShield");

        // IsShield starts true, matching the controller's isShield at Awake.
        animator.SetBool(AnimIsShield, true);
    }

    private void OnDestroy()
    {
        // Kills tweens that target the animator or this transform.
        animator.DOKill();
        transform.DOKill();
    }
}
