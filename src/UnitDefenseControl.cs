/*
 * A unit that drops in from above and then takes hits. Awake registers the init and die states.
 * Setup places the unit at y 4 above its spawn point and enters the init state, which tweens it
 * down and deals the landing AOE. Hits are passed to a UnitNetworkBehaviour, HP falls in
 * OnTakeDamage, and reaching zero enters the die state.
 */
using System;
using UnityEngine;

public class UnitDefenseControl : UnitControl {
    
    public FSM_UnitDefenseInitState initState;
    public FSM_UnitDefenseDieState dieState;

    public GameObject goShadow;
    [NonSerialized]
    public UnitNetworkBehaviour networkBehaviour;

    protected override void Awake() {
		base.Awake ();
		AddState (initState);
		initState.parent = this;
		AddState (dieState);
		dieState.parent = this;
	}

	public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn) {
		base.Setup (_dataCreateUnit, posSpawn);
		networkBehaviour = GetComponent<UnitNetworkBehaviour> ();
		goShadow.SetActive (false);
		trans.position = new Vector2(posSpawn.x, 4f);
		GoToState (initState, posSpawn);
	}

	public override void OnHit(int damageTaken, UnitControl unitAttack = null) {
		base.OnHit (damageTaken, unitAttack);
		if (isDie) {
			return;
		}
		networkBehaviour.OnTakeDamage(damageTaken);
	}

	public override void OnTakeDamage(int damage)
	{
		currentHp -= damage;
		// The health bar gets the remaining fraction, so 30 of 100 HP shows 0.3.
		hpControl.UpdateHp((float)currentHp / HP);
		if (currentHp <= 0)
		{
			GoToState(dieState);
		}
	}

	/// <summary>
	/// Hands destruction to the network behaviour instead of destroying the object here.
	/// </summary>
	public override void OnDestroyImmediately() {
		networkBehaviour.OnDestroyImmediately ();
	}
}
