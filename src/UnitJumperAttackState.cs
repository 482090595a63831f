using System;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class UnitJumperAttackState : FSMState
{
	[NonSerialized]
    public UnitJumperControl parent;

    private float timeAttack;
    
    public override void OnEnter()
    {
        parent.timeAttack = 0f;
        // The timeout covers the 0.25 second delay too; its end sets the attack's own 0.3 seconds.
        timeAttack = 0.25f + 0.3f;
        float timeCount = 0;
        float beforeTimeAttack = 0.5f;
        // Acts as a 0.25 second delay before the attack starts; the tweened value itself goes
        // unused.
        DOTween.To(() => timeCount, x => timeCount = x, beforeTimeAttack, 0.25f).OnUpdate(() => {

        }).OnComplete(() => {
			parent.dataBinding.Attack = true;
			parent.timeAttack = 0;
			parent.isStart = true;
            // Gives 0.3 seconds to the attack once it begins.
            timeAttack = 0.3f;
		});
    }

	public override void OnUpdate()
	{
		timeAttack -= Time.deltaTime;

        // Ends the attack on timeout, when no target remains outside a base attack, or once the
        // jumper is within 1 unit of the target or past it in its facing direction.
        if (timeAttack <= 0 || (parent.currentUnitAttack && (parent.trans.position.x - parent.currentUnitAttack.trans.position.x + 1f) * parent.checkPosXLeftRight > 0) || !parent.currentUnitAttack && !parent.isAttackingBase)
        {
			parent.isStart = false;
			parent.dataBinding.EndAttack = true;
            
        }
	}
}
