/*
 * Forwards the baby zombie's animation parameters to the Animator: velocity eases in through a
 * DOTween tween, attack index is set directly, and the attack, die and lighting setters fire
 * triggers.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyBabyZombieDataBinding : MonoBehaviour
{
    Tween twn;
    private float vel;
    public float Velocity
    {
        get { return vel; }
        set
        {
            // Killing the previous tween leaves one tween writing vel, so quick changes do not
            // fight.
            if (twn != null)
            {
                twn.Kill();
            }
            // Velocity eases to the new value over 0.25 seconds and is pushed to the animator
            // every tween update while the animator lives (OnDestroy's DOKill misses this tween).
            twn = DOTween.To(() => vel, x => vel = x, value, 0.25f).OnUpdate(() =>
            {
                if (animator)
                    animator.SetFloat(AnimVelocity, vel);
            });
        }
    }

    /// <summary>
    /// Only true fires the trigger; false does nothing, and these setter-only properties cannot be
    /// read.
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

    /// <summary>
    /// Sent to the Animator at once, with no easing.
    /// </summary>
    public int AttackIndex { set { animator.SetInteger(AnimAttackIndex, value); } }

    public bool Die { set {if (value) { animator.SetTrigger(AnimDie); } } }
    public bool Lighting { set { if (value) { animator.SetTrigger(AnimLighting); } } }
    public bool EndLighting { set { if (value) { animator.SetTrigger(AnimEndLighting); } } }

    Animator animator;
    int AnimVelocity, AnimAttack, AnimAttackIndex, AnimLighting, AnimEndLighting, AnimDie;
    /// <summary>
    /// Must run before any setter, since they all read the animator and these parameter hashes.
    /// </summary>
    public void Setup(Animator _animator)
    {
        animator = _animator;

        AnimVelocity = Animator.StringToHash("Velocity");
        AnimAttack = Animator.StringToHash("Attack");
        AnimLighting = Animator.StringToHash("Lighting");
        AnimEndLighting = Animator.StringToHash("EndLighting");
        AnimDie = Animator.StringToHash("Die");
        AnimAttackIndex = Animator.StringToHash("AttackIndex");
    }

    private void OnDestroy()
    {
        animator.DOKill();
        transform.DOKill();
    }
}
