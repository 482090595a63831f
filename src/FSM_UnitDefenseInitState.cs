/*
 * Init state that tweens the defense unit to the drop point passed as user data over 0.5 seconds,
 * then deals AOE there and shows its shadow.
 */
using UnityEngine;
using System;
using DG.Tweening;

[Serializable]
public class FSM_UnitDefenseInitState : FSMState
{
	[NonSerialized]
    public UnitDefenseControl parent;
	private Vector2 posFall;

	public override void OnEnter(object userData)
	{
		posFall = (Vector2)userData;
		parent.trans.DOMove (posFall, 0.5f).SetEase (Ease.InQuad).OnComplete (delegate() {
			parent.MakeDamageAOE(posFall);
			parent.goShadow.SetActive(true);
		});
	}
}
