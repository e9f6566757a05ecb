/*
 * Returns this object's Selectable as its focus target and ignores the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineFocusableSelect : MonoBehaviour {
    public virtual Selectable GetFocusable(bool ifActiveOnly = false) {
        return GetComponent<Selectable>();
    }
}
