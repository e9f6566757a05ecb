/*
 * Hides its own GameObject as soon as Unity wakes this component.
 */
using UnityEngine;

public class SetDeactiveOnAwake : MonoBehaviour {


    private void Awake() {

        this.gameObject.SetActive(false);
    }

}
