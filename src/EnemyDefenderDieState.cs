/*
 * On entry fires the Die trigger, then calls the owner's OnDead before the base entry.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyDefenderDieState : FSMState
{
    [NonSerialized]
    public EnemyDefenderControl parent;

    public override void OnEnter()
    {
        parent.dataBinding.Die = true;
        parent.OnDead();
        base.OnEnter();
    }
}
