/*
 * Swaps the bow to its arrowless attachment while the reload state plays and back to the arrowed
 * attachment when it ends. The weapon seen on entry is remembered, so the arrow is restored only
 * if no weapon swap happened during the state.
 */
using UnityEngine;

public class StateMecanimBowGunReload : StateMachineBehaviour
{
    private CommanderControl commanderControl;

    [SerializeField] string weaponWithArrowName = "Guns/Bow";
    [SerializeField] string weaponWithoutArrowName = "Guns/Bow only";

    private WeaponObject currentWeapon;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (commanderControl == null)
        {
            commanderControl = animator.GetComponentInParent<CommanderControl>();
        }

        commanderControl.ChangeWeaponAttachment(weaponWithoutArrowName);

        currentWeapon = commanderControl.currentWeapon;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (currentWeapon == commanderControl.currentWeapon)
        {
            commanderControl.ChangeWeaponAttachment(weaponWithArrowName);
        }
    }
}
