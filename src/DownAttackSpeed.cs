/*
 * Gives each enemy this unit targets one chance to have its attack time raised, and removes every
 * applied raise when this unit dies.
 */
using System.Collections.Generic;
using UnityEngine;

public class DownAttackSpeed : MonoBehaviour
{
    private UnitControl unitControl;

    [SerializeField]
    private float percentActive = 0.3f;

    [SerializeField]
    private float amountDown = 0.5f;

    private List<UnitControl> listUnitSlow = new List<UnitControl>();
    private List<UnitControl> listUnitChecked = new List<UnitControl>();

    private void Awake()
    {
        unitControl = GetComponent<UnitControl>();
        unitControl.unitDieEvent       += UnitDie;
        unitControl.detectUnitTargetEvent += DetectUnit;
    }

    private void DetectUnit(UnitControl unit)
    {
        // Each enemy is rolled only once: a slowed one is kept in listUnitSlow, and a failed roll
        // goes to listUnitChecked.
        if (listUnitSlow.Contains(unit) || listUnitChecked.Contains(unit)) return;

        // With percentActive at 0.3, a roll above 0.3 fails, so about 30 percent of enemies get
        // amountDown added.
        if (Random.value > percentActive)
        {
            listUnitChecked.Add(unit);
            return;
        }
        listUnitSlow.Add(unit);
        unit.ChangeIncreaseAttackTime(amountDown);

    }
    private void UnitDie()
    {
        // Passing the negative amount undoes each raise, and unsubscribing stops further rolls
        // after death.
        foreach (var unit in listUnitSlow)
        {
            unit.ChangeIncreaseAttackTime(-amountDown);
        }
        unitControl.unitDieEvent       -= UnitDie;
        unitControl.detectUnitTargetEvent -= DetectUnit;
    }

}
