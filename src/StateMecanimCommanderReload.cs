/*
 * Animator state hook that tells the commander a reload began, passing timeReload, and ends the
 * reload on exit only if the commander's weapon was not swapped meanwhile.
 */
using UnityEngine;

public class StateMecanimCommanderReload : StateMachineBehaviour
{
    [SerializeField] private float timeReload;

    private CommanderControl commanderControl;
    private WeaponObject currentWeapon;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (commanderControl == null)
        {
            // The commander is looked up on first entry and cached for later ones.
            commanderControl = animator.GetComponentInParent<CommanderControl>();
        }
        commanderControl.StateMecanimEnterReload(timeReload);
        currentWeapon = commanderControl.currentWeapon;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (currentWeapon == commanderControl.currentWeapon)
        {
            commanderControl.StateMecanimEndReload();
        }
    }
}
