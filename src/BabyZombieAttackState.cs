/*
 * On entry a bool userData picks attack index 1 (true) or 2, fires the attack trigger and restarts
 * the parent's attack timer at zero.
 */
using UnityEngine;

[System.Serializable]
public class BabyZombieAttackState : FSMState
{
    [System.NonSerialized]
    public EnemyBabyZombieControl parent;

    public override void OnEnter(object userData)
    {
        bool isMelee = (bool)userData;
        parent.dataBiding.AttackIndex = isMelee ? 1 : 2 ;
        parent.dataBiding.Attack = true;
        parent.timeAttack = 0;
    }
}
