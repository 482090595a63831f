/*
 * Drops the bomb sprite to local y 0 over 0.5 s, then swaps it for the impact object, applies area
 * damage at the spell's position and ends the spell.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class SpellB52BombInitState : FSMState {

	[NonSerialized]
	public SpellB52BombControl parent;

	public override void OnEnter()
	{
		base.OnEnter();

		parent.transBomb.DOLocalMoveY(0f, 0.5f).OnComplete(() => {
			parent.transBomb.gameObject.SetActive(false);
			parent.transImpact.gameObject.SetActive(true);

			parent.MakeDamageAOE(parent.trans.position);

			parent.OnDead();
		});
	}

}
