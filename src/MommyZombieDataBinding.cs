/*
 * Turns control-side values into Animator parameters for the Mommy Zombie. Setup must run first,
 * because it stores the Animator and parameter hashes that the setters use. Velocity eases over
 * 0.25 s through a DOTween tween; the other properties set triggers.
 */
using DG.Tweening;
using UnityEngine;

public class MommyZombieDataBinding : MonoBehaviour {
    private Tween twn;
    private float vel;
    
    private Animator animator;
    private int AnimVelocity;
    private int AnimAttack;
    private int AnimAttackIndex;
    private int AnimLighting;
    private int AnimEndLighting;
    private int AnimDie;
    private int AnimEndEnergy;

    /// <summary>
    /// Each assignment kills the running tween, so the newest value wins. For example, setting 1
    /// while vel is 0 ramps it to 1 over 0.25 s, writing the parameter on every update.
    /// </summary>
    public float Velocity {
        get => vel;
        set {
            twn?.Kill();
            twn = DOTween.To(() => vel, x => vel = x, value, 0.25f)
                .OnUpdate(() => {
                        if (animator)
                        {
                            animator.SetFloat(AnimVelocity, vel);
                        }
                    }
                );
        }
    }

    public int AttackIndex {
        set {
            // The index is set before the trigger so the transition fired by Attack reads the new
            // index.
            animator.SetInteger(AnimAttackIndex, value);
            animator.SetTrigger(AnimAttack);
        }
    }

    public bool EndBuildUpEnergy {
        // The trigger fires whatever value is assigned, even false.
        set => animator.SetTrigger(AnimEndEnergy);
    }

    public bool Die {
        set {
            if (value) {
                animator.SetTrigger(AnimDie);
            }
        }
    }
    
    public bool Lighting {
        set {
            if (value) {
                animator.SetTrigger(AnimLighting);
            }
        }
    }

    public bool EndLighting {
        set {
            if (value) {
                animator.SetTrigger(AnimEndLighting);
            }
        }
    }

    public void Setup(Animator _animator) {
        animator = _animator;
        AnimVelocity = Animator.StringToHash("Velocity");
        AnimAttack = Animator.StringToHash("Attack");
        AnimAttackIndex = Animator.StringToHash("AttackIndex");
        AnimLighting = Animator.StringToHash("Lighting");
        AnimEndLighting = Animator.StringToHash("EndLighting");
        AnimDie = Animator.StringToHash("Die");
        AnimEndEnergy = Animator.StringToHash("EndBuildingUpEnergy");
    }

    /// <summary>
    /// Stops DOTween tweens that target the animator or this transform when the object is
    /// destroyed.
    /// </summary>
    void OnDestroy() {
        animator.DOKill();
        transform.DOKill();
    }
}
