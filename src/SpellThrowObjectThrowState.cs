/*
 * Tweens the thrown object along a single arc of height 1 to the target, passed in as a boxed
 * Vector2, then enters the explode state.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class SpellThrowObjectThrowState : FSMState {

	//Component

	[NonSerialized]
	public SpellThrowObjectControl parent;

	public override void OnEnter(object userData)
	{
		Vector2 pos = (Vector2)userData;

		// The jump takes distance over SpeedMove seconds.
		float distance = Vector2.Distance(pos, parent.trans.position);
		float timeJump = distance / parent.SpeedMove;

		parent.trans.DOJump(pos, 1, 1, timeJump).OnUpdate(() => {

			// The thrown sprite is hidden once it is within 0.5 units of landing.
			if(Vector2.Distance(parent.trans.position, pos) <= 0.5f)
				parent.goThrow.SetActive(false);

		})
		.OnComplete(() => {
			parent.GoToState(parent.explodeState);
		});
	}

}
