/*
 * On Awake, destroys every listed component when the current quality level falls outside the
 * inclusive range from minimumQualityLevel to maximumQualityLevel, comparing the enum values as
 * integers.
 */
using UnityEngine;

public class GameEngineDestroyComponentsOnQuality : MonoBehaviour
{
    public GameEngineQuality.QualityLevel minimumQualityLevel;
    public GameEngineQuality.QualityLevel maximumQualityLevel = GameEngineQuality.QualityLevel.High;
    public Component[] components;

    public void Awake() {
        int qualityLevel = GameEngineQuality.Instance.GetQualityLevel();
        // With a minimum of 1 and a maximum of 2, level 0 or 3 destroys the components, while 1 or
        // 2 keeps them.
        if((int)minimumQualityLevel > qualityLevel) {
            foreach(Component component in components) {
                Object.Destroy(component);
            }
            return;
        }
        if((int)maximumQualityLevel < qualityLevel) {
            foreach(Component component in components) {
                Object.Destroy(component);
            }
            return;
        }
    }
}
