/*
 * A debuff that on setup adds 1 to the target's attack-time modifier and subtracts 0.3 from its
 * damage modifier; DestroyEffect reverses both after timeEffect seconds.
 */
using System.Collections;
using UnityEngine;

public class BabyZombieEffectOverTime : EffectOverTime
{
    public override void Setup(UnitControl _target, int _damage, float _timeOver, float _timeEffect)
    {
        base.Setup(_target, _damage, _timeOver, _timeEffect);
        target.ChangeIncreaseAttackTime(1f);
        target.ChangeIncreaseAttackDamage(-0.3f);
    }

    public override void ContinueEffect()
    {
       StopCoroutine("DestroyEffect");
        StartCoroutine("DestroyEffect");
    }

    IEnumerator DestroyEffect()
    {
        yield return new WaitForSeconds(timeEffect);
        // Only an effect still in the target's list is reversed, and it removes itself here, so a
        // later run changes nothing.
        if(target && target.listEffectOverTime.Contains(this))
        {
            target.ChangeIncreaseAttackTime(-1f);
            target.ChangeIncreaseAttackDamage(0.3f);
            target.listEffectOverTime.Remove(this);
            Destroy(gameObject);
        }
    }
}
