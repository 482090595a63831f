/*
 * Translates biker state changes into Animator parameters: a velocity float eased over 0.25
 * seconds, plus triggers for attack, stun, stun end, death and head up. Setup must run before any
 * setter, as it stores the animator and hashes the parameter names.
 */
using DG.Tweening;
using UnityEngine;

public class UnitBikerDataBiding : MonoBehaviour
{
    private Tween    twn;
    private float    vel;
    private Animator animator;
    private int      AnimVelocity;
    private int      AnimAttack;
    private int      AnimLighting;
    private int      AnimEndLighting;
    private int      AnimDie;
    private int      AnimHeadUp;
    private int      AnimIsHeadUp;

    public float Velocity
    {
        get { return vel; }
        set
        {
            // Killing the previous tween leaves only the newest value driving vel, starting from
            // its current eased level.
            if (twn != null)
            {
                twn.Kill();
            }

            // As in the defender binding, the callback writes only to an animator that still
            // exists, since OnDestroy's DOKill misses this tween.
            twn = DOTween.To(() => vel, x => { vel = x; }, value, 0.25f).OnUpdate(() => { if (animator) animator.SetFloat(AnimVelocity, vel); });
        }
    }

    /// <summary>
    /// Each trigger setter acts only on true; false is ignored.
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

    public bool HeadUp
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimHeadUp);
            }
        }
    }

    public bool IsHeadingUp
    {
        set
        {
        }
    }

    /// <summary>
    /// Hashing once here lets the setters pass integer IDs instead of strings on each call.
    /// </summary>
    public void Setup(Animator _animator)
    {
        animator = _animator;

        AnimVelocity    = Animator.StringToHash("Velocity");
        AnimAttack      = Animator.StringToHash("Attack");
        AnimLighting    = Animator.StringToHash("Lighting");
        AnimEndLighting = Animator.StringToHash("EndLighting");
        AnimDie         = Animator.StringToHash("Die");
        AnimHeadUp      = Animator.StringToHash("HeadUp");
        AnimIsHeadUp    = Animator.StringToHash("IsHeadUp");
    }

    private void OnDestroy()
    {
        // Stops tweens that target the animator or this transform.
        animator.DOKill();
        transform.DOKill();
    }
}
