/*
 * Points the rocket at the target, passed in as a boxed Vector2, and tweens it there at SpeedMove,
 * then enters the explode state.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class SpellRocketInitState : FSMState {

	//Component

	[NonSerialized]
	public SpellRocketControl parent;

	//values

	Vector3 posTarget;

	[SerializeField]
	float timeExplode = 0.3f;

	public override void OnEnter(object userData)
	{
		posTarget = (Vector2)userData;

		parent.trans.right = parent.checkPosXLeftRight * (posTarget - parent.trans.position).normalized;

		// Time is distance over speed: 6 units at SpeedMove 12 takes 0.5 s.
		float timeMove = Vector2.Distance(posTarget, parent.trans.position) / parent.SpeedMove;
		parent.trans.DOMove(posTarget, timeMove).OnComplete(() => {

			parent.GoToState(parent.explodeState);
		});
	}

}
