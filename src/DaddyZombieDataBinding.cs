/*
 * Wraps the zombie's Animator. Setup stores it and hashes the parameter names, and the property
 * setters then fire triggers or set values through those hashes. Velocity is eased over 0.25 s by
 * a DOTween tween rather than set at once. Setup must run before any setter, because every setter
 * reads the stored animator.
 */
using UnityEngine;
using DG.Tweening;

public class DaddyZombieDataBinding : MonoBehaviour
{
    Tween twn;
    float vel;
    public float Velocity
    {
        get { return vel;}
        // Killing the running tween first keeps two eases from fighting over vel; the new tween
        // starts from the current, possibly half-eased, value.
        set { if(twn != null ) twn.Kill();
            twn = DOTween.To(() => vel, x => vel = x, value,0.25f).OnUpdate(delegate { 
                    if(animator) animator.SetFloat(AnimVelocity,vel);
        });
        }
    }


    Animator animator;

    int AnimVelocity;
    int AnimAttack;
    int AnimAttackIndex;
    int AnimLighting;
    int AnimEndLighting;
    int AnimDie;

    /// <summary>
    /// Write-only. The index is set before the trigger fires, so the transition the trigger starts
    /// reads the new index.
    /// </summary>
    public int AttackIndex{
        set{
            animator.SetInteger(AnimAttackIndex,value);
            animator.SetTrigger(AnimAttack);
        }
    }

    public bool Die
    {
        set{
            if(value){
                animator.SetTrigger(AnimDie);
            }
        }
    }

    public bool Lighting{
        set{
            if(value) animator.SetTrigger(AnimLighting);
        }
    }

    public bool EndLighting{
        set{
            if(value) animator.SetTrigger(AnimEndLighting);
        }
    }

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
    /// Stops tweens on the animator and transform so no callback runs after the object is gone;
    /// the untargeted Velocity tween may run out its 0.25 s, writing only to a live animator.
    /// </summary>
    private void OnDestroy() {
        animator.DOKill();
        transform.DOKill();
    }


}
