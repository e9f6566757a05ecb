/*
 * Animator state behaviours that turn state entry, exit and completion into calls on the Menu
 * component's lifecycle helpers. The close state calls _OnMenuClose on enter and _OnMenuClosed on
 * exit. The open state calls _OnMenuOpen on enter and _OnMenuOpened once its first pass ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineMenuAnimationBehaviourClose : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Menu menu = animator.GetComponent<Menu>();
        menu._OnMenuClose();
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Menu menu = animator.GetComponent<Menu>();
        menu._OnMenuClosed();
    }
}

public class GameEngineMenuAnimationBehaviourOpen : StateMachineBehaviour {
    private bool didOpen = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Menu menu = animator.GetComponent<Menu>();
        menu._OnMenuOpen();

        didOpen = false;
        animator.SetBool("DidOpen", false);
    }
    // note from previous design: this is required to trigger once we deviate from total animation control as before
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // normalizedTime reaches 1 when the state's first pass ends; didOpen makes the opened call
        // fire once per entry, and the "DidOpen" bool mirrors it into the animator.
        if(stateInfo.normalizedTime >= 1 && !didOpen) {
            Menu menu = animator.GetComponent<Menu>();
            menu._OnMenuOpened();
            didOpen = true;
            animator.SetBool("DidOpen", true);
        }
    }
}
