/*
 * Idle state for a defense unit; it holds only the owner reference and adds no behaviour.
 */
using UnityEngine;
using System;

[Serializable]
public class FSM_UnitDefenseIdleState : FSMState
{
	[NonSerialized]
    public UnitDefenseControl parent;
}
