/*
 * Entering the attack resets the cooldown and rolls against percentKnockBack, a percentage, to
 * choose the knockback clip index or the regular index 1.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MommyZombieAttackState : FSMState {
    [NonSerialized] public MommyZombieControl parent;

    public override void OnEnter() {
        parent.timeAttack = 0;
        // With percentKnockBack 25, a Random.value below 0.25 picks knockback, about one attack in
        // four.
        if (Random.value < parent.percentKnockBack / 100f) {
            parent.isAttackKnockBack = true;
            parent.dataBinding.AttackIndex = parent.indexAttackKnockBack;
        }
        else {
            parent.isAttackKnockBack = false;
            parent.dataBinding.AttackIndex = 1;
        }
    }
}
