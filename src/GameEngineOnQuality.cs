/*
 * Reads the current quality level once in Awake and passes it to OnQuality, which subclasses
 * override.
 */
using UnityEngine;

public class GameEngineOnQuality : MonoBehaviour {
	public void Awake() {
		GameEngineQuality.QualityLevel qualityLevel = GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum();
		OnQuality(qualityLevel);
	}

	public virtual void OnQuality(GameEngineQuality.QualityLevel qualityLevel) {
	}
}
