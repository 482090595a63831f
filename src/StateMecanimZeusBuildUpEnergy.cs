/*
 * Animator state hook for the Zeus charge. On entry it flags the commander as mid-attack and shows
 * the muzzle particles. Once timeBuildUp seconds pass in the state, it asks the weapon to release
 * energy and hides them. SetWeaponObject must run before the state is entered, since entry uses
 * weaponZeus.
 */
using UnityEngine;

public class StateMecanimZeusBuildUpEnergy : StateMachineBehaviour
{
    private CommanderControl commanderControl;
    private float timer;
    /// <summary>
    /// This is 2 seconds until SetWeaponObject replaces it with the weapon's reloadTime.
    /// </summary>
    private float timeBuildUp = 2f;
    private bool isEndBuildingUp;
    private WeaponZeus weaponZeus;
    private bool isUnitDie;

    public void SetWeaponObject(WeaponZeus _weaponZeus)
    {
        weaponZeus = _weaponZeus;
        timeBuildUp = weaponZeus.dataCreateWeapon.reloadTime;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (commanderControl == null)
        {
            commanderControl = animator.GetComponentInParent<CommanderControl>();
        }
        timer = 0f;
        isEndBuildingUp = false;
        commanderControl.isProcessAnimAttack = true;
        isUnitDie = false;
        weaponZeus.ToggleParSysMuzzle(true);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timer += Time.deltaTime;
        // isEndBuildingUp limits the release to once per entry, and entry resets both it and the
        // timer.
        if (timer >= timeBuildUp && !isEndBuildingUp)
        {
            isEndBuildingUp = true;
            weaponZeus.ReleaseEnergy();
            weaponZeus.ToggleParSysMuzzle(false);
        }

        if (isUnitDie)
        {
            return;
        }    
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        commanderControl.isProcessAnimAttack = false;
        weaponZeus.ToggleParSysMuzzle(false);
    }
}
