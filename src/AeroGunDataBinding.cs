/*
 * Caches the hashes of the Attack and Dead animator triggers; setting either property to true
 * fires its trigger, and false does nothing. Setup must run first.
 */
using UnityEngine;

public class AeroGunDataBinding : MonoBehaviour {

	Animator anim;

	int animAttack;
	int animDead;

	public bool Attack{
		set {
			if(value)
				anim.SetTrigger(animAttack); 
		}
	}

	public bool Dead{
		set {
			if(value)
				anim.SetTrigger(animDead);
		}
	}

	public void Setup(Animator _anim){
		anim = _anim;

		animAttack = Animator.StringToHash("Attack");
		animDead = Animator.StringToHash("Dead");
	}

}
