/*
 * Turns write-only bools into animator triggers: setting true fires the trigger, and false does
 * nothing. Setup must run first to supply the animator and the hashes.
 */
using UnityEngine;

public class AIBazookaDataBinding : MonoBehaviour
{
	private Animator anim;

	private int animAttack;

	private int animDead;

	public bool Attack
	{
		set
		{
			if (value)
			{
				anim.SetTrigger(animAttack);
			}
		}
	}

	public bool Dead
	{
		set
		{
			if (value)
			{
				anim.SetTrigger(animDead);
			}
		}
	}

	public void Setup(Animator _anim)
	{
		anim = _anim;
		animAttack = Animator.StringToHash("Attack");
		animDead = Animator.StringToHash("Dead");
	}
}
