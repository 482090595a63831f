/*
 * Three FSM states for the steel doll unit, each driving its UnitSteelDollControl parent. Attack
 * picks a knock-back or a normal attack. Die forwards to OnDead. Light plays the lighting
 * animation for a duration passed as userData. parent must be assigned before any state runs.
 */
using System;
using UnityEngine;

[Serializable]
public class SteelDollAttackState : FSMState
{
	[NonSerialized]
	public UnitSteelDollControl parent;

	public override void OnEnter()
	{
		parent.timeAttack = 0f;
		// percentKnockBack is a percentage: 25 becomes 0.25, and Random.value lies in [0, 1], so
		// about a quarter of attacks knock back.
		if (UnityEngine.Random.value < parent.percentKnockBack / 100f)
		{
			parent.isAttackKnockBack = true;
			parent.dataBinding.AttackIndex = parent.indexAttackKnockBack;
		}
		else
		{
			parent.isAttackKnockBack = false;
			parent.dataBinding.AttackIndex = 1;
		}
	}
}
[Serializable]
public class SteelDollDieState : FSMState
{
	[NonSerialized]
	public UnitSteelDollControl parent;

	public override void OnEnter()
	{
		parent.OnDead();
		base.OnEnter();
	}
}
[Serializable]
public class SteelDollLightState : FSMState
{
	[SerializeField]
	public UnitSteelDollControl parent;

	private float timeLightState;

	private bool isLightState;

	public override void OnEnter(object userData)
	{
		parent.dataBinding.Lighting = true;
		parent.isStart = true;
		// userData must be a boxed float; unboxing any other type, a boxed int included, throws
		// InvalidCastException.
		timeLightState = (float)userData;
		isLightState = true;
		base.OnEnter(userData);
	}

	public override void OnUpdate()
	{
		timeLightState -= Time.deltaTime;
		// isLightState makes CheckActionEnd run only once, even if the state keeps updating after
		// time runs out.
		if (timeLightState <= 0f && isLightState)
		{
			isLightState = false;
			parent.CheckActionEnd();
		}
	}

	public override void OnExit()
	{
		parent.isStart = false;
		// A dead unit skips the EndLighting trigger and the base exit.
		if (!parent.isDie)
		{
			parent.dataBinding.EndLighting = true;
			base.OnExit();
		}
	}
}
