/*
 * Applies damage over time to a target unit. Setup registers the effect once in the target's
 * listEffectOverTime, plays the particle and starts the lifetime countdown. Each frame, the effect
 * follows the target's hit point and calls OnHit every timerOver seconds. It destroys itself when
 * the target dies or is gone, or when timeEffect ends while still registered.
 */
using UnityEngine;
using System.Collections;

public class EffectOverTime : MonoBehaviour {
	public EffectOverTimeType effectType;
	[SerializeField]
	protected ParticleSystem particle;
	protected int damage;//lượng máu mỗi lần gây ra
	protected float timerOver;//thời gian sát thương
	[SerializeField]
	protected float timeEffect;//thời gian tồn tại 
	[SerializeField]
	protected Renderer render;
	protected UnitControl target;//target tác động
	protected UnitControl unitAttack;//unit gây sát thương
	protected Transform trans;
	protected float timer;

	protected void Awake(){
		trans = transform;
	}
	public virtual void Setup(UnitControl _target, UnitControl unitAttack, int _damage, float _timeOver, float _timeEffect){
		target = _target;
		this.unitAttack = unitAttack;
		damage = _damage;
		timerOver = _timeOver;
		timeEffect = _timeEffect;
        // Only this overload copies the target's scale.
        trans.localScale = target.trans.localScale;
        if (!target.listEffectOverTime.Contains(this))
        {
            target.listEffectOverTime.Add(this);
        }
        particle.Play();
		ContinueEffect ();
	}

    public virtual void Setup(UnitControl _target, int _damage, float _timeOver, float _timeEffect)
    {
        target = _target;
        unitAttack = null;
        damage = _damage;
        timerOver = _timeOver;
        timeEffect = _timeEffect;
        if (!target.listEffectOverTime.Contains(this))
        {
            target.listEffectOverTime.Add(this);
        }
        particle.Play();
        ContinueEffect();
    }

	public virtual void ContinueEffect(){
		// Stopping first makes a reapply restart the full timeEffect countdown instead of running
		// two.
		StopCoroutine ("DestroyEffect");
		StartCoroutine ("DestroyEffect");
	}
	//thời gian tồn tại hiệu ứng
	IEnumerator DestroyEffect(){
		yield return new WaitForSeconds (timeEffect);
		if (target && target.listEffectOverTime.Contains(this)) {
			target.listEffectOverTime.Remove (this);
			Destroy (gameObject);
		}
	}

	protected virtual void Update(){
        if (!target || target.isDie)
        {
            Destroy(gameObject);
            return;
        }

        if (!trans || !target || target.isDie)
            return;
        // One below the target, so it draws behind the unit.
        render.sortingOrder = target.GetSortingOrder - 1;
        trans.position = target.transHit.position;
        CheckMakeEffect();
	}

	void CheckMakeEffect(){
		if (target && !target.isDie) {
			timer += Time.deltaTime;
			if (timer >= timerOver) {
				// Resetting to zero drops any overshoot. For example, with timerOver 0.5 over a
				// timeEffect of 2, the target takes about four hits.
				timer = 0f;
                target.OnHit(damage, unitAttack);
			}
		}
	}
}
