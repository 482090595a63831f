/*
 * Drives an enemy's Animator through property setters. Setup must run first: it stores the
 * animator and hashes the parameter names. After that, Velocity eases a float parameter toward the
 * new value, AttackIndex writes an integer and fires the Attack trigger, and the boolean
 * properties fire their triggers only when set to true.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyNormalDataBinding : MonoBehaviour
{
    Tween twn;
    float vel;

    Animator animator;

    private int AnimVelocity;
    private int AnimAttack;
    private int AnimAttackIndex;
    private int AnimLighting;
    private int AnimEndLighting;
    private int AnimDie;

    public float Velocity
    {
        set
        {  
            // Killing the running tween first means only one tween writes vel, so a new value
            // eases from wherever vel currently is over 0.25 seconds.
            if(twn != null) twn.Kill();
            twn = DOTween.To(()=> vel,x=> vel = x, value, 0.25f).OnUpdate(()=> 
            {
                // Unity's bool check on the animator skips the write when it is null or destroyed.
                if(animator)
                    animator.SetFloat(AnimVelocity, vel);
            });
        }

        get => vel;
    }

    public int AttackIndex
    {
        set
        {
            animator.SetInteger(AnimAttackIndex, value);
            // This trigger fires on every set, even when the index is unchanged.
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
            if(value)
                animator.SetTrigger(AnimLighting);
        }
    }

    public bool EndLighting
    {
        set
        {
            if(value) 
                animator.SetTrigger(AnimEndLighting);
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

    private void OnDestroy() {
        // Both DOKill calls stop any tweens targeting the animator or this transform.
        animator.DOKill(); 
        transform.DOKill();
    }

}
