/*
 * On entry, fires the die trigger, runs the parent's OnDead, then the base entry.
 */
using UnityEngine;

[System.Serializable]
public class BabyZombieDieState : FSMState
{
    [System.NonSerialized]
    public EnemyBabyZombieControl parent;

    public override void OnEnter()
    {
        parent.dataBiding.Die = true;
        parent.OnDead();
        base.OnEnter();
    }
}
