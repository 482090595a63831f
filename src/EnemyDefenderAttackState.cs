/*
 * On entry fires the Attack trigger and resets the owner's attack timer to zero.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyDefenderAttackState : FSMState
{
    [NonSerialized]
    public EnemyDefenderControl parent;
    public override void OnEnter()
    {
        parent.dataBinding.Attack = true;
        parent.timeAttack = 0f;
    }
}
