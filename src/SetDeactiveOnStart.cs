/*
 * Deactivates its GameObject in Start, after its own Awake has already run.
 */
using UnityEngine;

public class SetDeactiveOnStart : MonoBehaviour {


    private void Start() {

        this.gameObject.SetActive(false);
    }

}
