/*
 * Clears the animator's Flashback flag whenever this behaviour's state is entered.
 */
using UnityEngine;

public class StopFlashback : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Flashback", false);
    }
}
