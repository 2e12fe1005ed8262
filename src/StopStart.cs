/*
 * Clears the animator's Start bool each time its attached state exits.
 */
using UnityEngine;

public class StopStart : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool ("Start",false);
	}
}
