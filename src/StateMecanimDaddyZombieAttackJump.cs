/*
 * Animator behaviour for the zombie's jump attack. Entry finds the control in the parents once and
 * reports a special attack. The update reports the attack's middle once after timeMiddle seconds
 * in the state, and exit reports the end.
 */
using UnityEngine;

public class StateMecanimDaddyZombieAttackJump : StateMachineBehaviour
{
    private DaddyZombieControl daddyZombie;


    [SerializeField]
    private float timeMiddle = 0.5f;
    private float timeAfterScale;

    private float timeCount;

    private bool isGetMiddle = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // These resets run on every entry because the behaviour instance is reused across plays;
        // without them later jumps would never reach the middle.
        timeCount =0f;
        isGetMiddle = false;
        if(daddyZombie == null){
            daddyZombie = animator.GetComponentInParent<DaddyZombieControl>();
        }
        daddyZombie.AttackStateSpecialAttackEnter();
        timeAfterScale = timeMiddle;
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        timeCount += Time.deltaTime;
        if(timeCount >= timeAfterScale && !isGetMiddle){
            daddyZombie.AttackStateMecanimOnMiddle();
            isGetMiddle = true;
        }


        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        daddyZombie.AttackStateMecanimOnExit();
        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
