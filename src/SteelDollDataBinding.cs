/*
 * Wraps the steel doll's Animator parameters behind setter properties. Velocity is tweened with
 * DOTween over 0.25 seconds and pushed to the animator on each tween update. The other setters set
 * triggers or an integer. Setup must be called with the Animator before any setter, since it
 * stores the animator and hashes the parameter names.
 */
using DG.Tweening;
using UnityEngine;

public class SteelDollDataBinding : MonoBehaviour
{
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

	public float Velocity
	{
		get
		{
			return vel;
		}
		set
		{
			// Killing the previous tween lets a new value start from the current vel, so two
			// tweens never write to it at once.
			if (twn != null)
			{
				twn.Kill();
			}
			twn = DOTween.To(() => vel, delegate(float x)
			{
				vel = x;
			}, value, 0.25f).OnUpdate(delegate
			{
				// This check lets Velocity be set before Setup without touching a null animator.
				if (animator)
				{
					animator.SetFloat(AnimVelocity, vel);
				}
			});
		}
	}

	public int AttackIndex
	{
		set
		{
			// The index is set before the trigger so that the transition it fires reads the new
			// index.
			animator.SetInteger(AnimAttackIndex, value);
			animator.SetTrigger(AnimAttack);
		}
	}

	public bool EndBuildUpEnergy
	{
		// The trigger fires for either true or false.
		set
		{
			animator.SetTrigger(AnimEndEnergy);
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

	public void Setup(Animator _animator)
	{
		animator = _animator;
		AnimVelocity = Animator.StringToHash("Velocity");
		AnimAttack = Animator.StringToHash("Attack");
		AnimAttackIndex = Animator.StringToHash("AttackIndex");
		AnimLighting = Animator.StringToHash("Lighting");
		AnimEndLighting = Animator.StringToHash("EndLighting");
		AnimDie = Animator.StringToHash("Die");
		AnimEndEnergy = Animator.StringToHash("EndBuildingUpEnergy");
	}

	private void OnDestroy()
	{
		// Stops any tweens targeting the animator or this transform when the object is destroyed.
		animator.DOKill();
		base.transform.DOKill();
	}
}
