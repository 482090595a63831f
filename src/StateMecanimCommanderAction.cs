/*
 * Animator state behaviour for the commander's attack state: entry sets isProcessAnimAttack and
 * calls StateMecanimStartShooting, and exit calls StateMecanimEndShooting and clears the flag.
 * While the state runs, a timer started at entry fires StateMecanimMiddleShoot once after
 * timeMiddle seconds. The CommanderControl is found once in the animator's parents and cached.
 */
using UnityEngine;

public class StateMecanimCommanderAction : StateMachineBehaviour
{
    private CommanderControl commanderControl;

    [SerializeField] float timeMiddle;

    float timeCount;

    bool isMiddle;

    [SerializeField] string weaponWithoutBulletAttachmentName; //name attachment when commander change Attachment when shoot

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (commanderControl == null)
        {
            commanderControl = animator.GetComponentInParent<CommanderControl>();
        }

        commanderControl.isProcessAnimAttack = true;

        timeCount = 0;

        isMiddle = false;

        commanderControl.StateMecanimStartShooting();

        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timeCount += Time.deltaTime;

        // isMiddle limits the mid-shot call to once per state entry; if the state exits before
        // timeMiddle, no mid-shot happens for that pass.
        if (timeCount >= timeMiddle && !isMiddle)
        {
            isMiddle = true;

            commanderControl.StateMecanimMiddleShoot();

            // An empty name leaves the current attachment in place.
            if (!string.IsNullOrEmpty(weaponWithoutBulletAttachmentName))
            {
                commanderControl.ChangeWeaponAttachment(weaponWithoutBulletAttachmentName);
            }
        }

        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        commanderControl.StateMecanimEndShooting();

        commanderControl.isProcessAnimAttack = false;

        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
