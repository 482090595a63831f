/*
 * Resets the attack timer and picks the attack animation: plain entry gives index 2 about one time
 * in five, else 1; entry with data always gives 3.
 */
using UnityEngine;
using System;

[Serializable]
public class DaddyZombieAttackState : FSMState
{
    [NonSerialized]
    public DaddyZombieControl parent;

    public override void OnEnter()
    {
        parent.timeAttack = 0f;
        parent.isSpecialAttack = UnityEngine.Random.value < 0.2f;
        parent.dataBinding.AttackIndex = parent.isSpecialAttack ? 2 : 1;
    }

    public override void OnEnter(object userData)
    {
        parent.timeAttack = 0f;
        parent.dataBinding.AttackIndex = 3;
    }
}
