/*
 * On Awake, removes its own GameObject when the current quality level lies outside the inclusive
 * range from minimum to maximum. It deactivates the object when justDisable is set and destroys it
 * otherwise.
 */
using UnityEngine;

public class GameEngineDestroyObjectOnQuality : MonoBehaviour {
    public GameEngineQuality.QualityLevel minimumQualityLevel;
    public GameEngineQuality.QualityLevel maximumQualityLevel = GameEngineQuality.QualityLevel.High;
    public bool justDisable;

    public void Awake() {
        int qualityLevel = GameEngineQuality.Instance.GetQualityLevel();
        // With a minimum of 1 and a maximum of 2, level 0 or 3 removes the object, while 1 or 2
        // leaves it untouched.
        if((int)minimumQualityLevel > qualityLevel) {
            // Deactivating keeps the object in the scene, so it can be activated again later.
            if(justDisable) {
                gameObject.SetActive(false);
            } else {
                Object.Destroy(gameObject);
            }
            return;
        }
        if((int)maximumQualityLevel < qualityLevel) {
            if(justDisable) {
                gameObject.SetActive(false);
            } else {
                Object.Destroy(gameObject);
            }
            return;
        }
    }
}
