/*
 * Fires the Explode animator trigger whenever the property is set, whatever the value; Setup must
 * run first.
 */
using UnityEngine;

public class SpellRocketDataBinding : MonoBehaviour {

	Animator anim;
	int animExplode;

	public bool Explode{
		set { anim.SetTrigger(animExplode); }
	}

	public void Setup(Animator _animator){
		anim = _animator;

		animExplode = Animator.StringToHash("Explode");
	}
}
