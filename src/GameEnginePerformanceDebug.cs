/*
 * Debug panel that shows the frame rate and lets buttons cycle Unity's global shadow and vsync
 * settings. Every click handler plays the click sound, steps one QualitySettings value to its next
 * option and rewrites that value's label from the setting as it now reads. Awake fills every label
 * from the current settings first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEnginePerformanceDebug : MonoBehaviour {

	/// <summary>
	/// Local copy of the vsync count, stepped by OnVSyncClicked and then written to
	/// QualitySettings.
	/// </summary>
	public int vsyncCount = 0;

	public Text labelFPS;
	public Text labelShadow;
	public Text labelShadowResolution;
	public Text labelShadowFit;
	public Text labelShadowCascades;

	public Text labelVSync;

	float deltaTime = 0.0f;

	public void Awake()
	{
		// The engine singleton is set up before the audio singleton is used by the click handlers.
		GameEngineSingleton<GameEngine>.Initialize ();

		labelShadow.text = string.Empty + QualitySettings.shadows;

		vsyncCount = QualitySettings.vSyncCount;
		labelVSync.text = "VSYNC " + QualitySettings.vSyncCount;

		labelShadowResolution.text = string.Empty + QualitySettings.shadowResolution;
		labelShadowCascades.text = "Cascades " + QualitySettings.shadowCascades;
		labelShadowFit.text = string.Empty + QualitySettings.shadowProjection;
	}


	public void OnShadowClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		// Any shadow mode other than Disable counts as on, so a soft-shadow setting goes to
		// Disable first.
		if (QualitySettings.shadows == ShadowQuality.Disable) {
			QualitySettings.shadows = ShadowQuality.HardOnly;
		} else {
			QualitySettings.shadows = ShadowQuality.Disable;
		}
		labelShadow.text = string.Empty + QualitySettings.shadows;
	}

	public void OnShadowResolutionClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		// Steps Low, Medium, High, VeryHigh and back to Low.
		switch (QualitySettings.shadowResolution) {
		case ShadowResolution.Low:
			QualitySettings.shadowResolution = ShadowResolution.Medium;
			break;
		case ShadowResolution.Medium:
			QualitySettings.shadowResolution = ShadowResolution.High;
			break;
		case ShadowResolution.High:
			QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
			break;
		case ShadowResolution.VeryHigh:
			QualitySettings.shadowResolution = ShadowResolution.Low;
			break;
		}

		labelShadowResolution.text = string.Empty + QualitySettings.shadowResolution;
	}

	public void OnShadowFitClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		switch (QualitySettings.shadowProjection) {
		case ShadowProjection.CloseFit:
			QualitySettings.shadowProjection = ShadowProjection.StableFit;
			break;
		case ShadowProjection.StableFit:
			QualitySettings.shadowProjection = ShadowProjection.CloseFit;
			break;
		}
		labelShadowFit.text = string.Empty + QualitySettings.shadowProjection;
	}

	public void OnShadowCascadesClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		// Cycles 0, 1, 2, 4 and back to 0. Any other count falls through unchanged and is just
		// shown again.
		switch (QualitySettings.shadowCascades) {
		case 0:
			QualitySettings.shadowCascades = 1;
			break;
		case 1:
			QualitySettings.shadowCascades = 2;
			break;
		case 2:
			QualitySettings.shadowCascades = 4;
			break;
		case 4:
			QualitySettings.shadowCascades = 0;
			break;
		}

		labelShadowCascades.text = "Cascades " + QualitySettings.shadowCascades;
	}


	public void OnVSyncClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		// Cycles 0, 1, 2 and back to 0.
		vsyncCount++;
		if (vsyncCount == 3) {
			vsyncCount = 0;
		}

		Debug.Log("set to : " + vsyncCount);
		QualitySettings.vSyncCount = vsyncCount;

		labelVSync.text = "VSYNC " + QualitySettings.vSyncCount;
	}

	void Update()
	{
		// Smoothed frame time: each frame moves the average a tenth of the way toward the latest
		// delta. With a steady 0.02 s frame it settles near 0.02, which shows 50.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		float fps = 1.0f / deltaTime;

		// Capped at 99, which also covers the first frames, where the average is still near zero.
		if (fps > 99) {
			fps = 99;
		}

		labelFPS.text = string.Empty + (int)fps;
	}

}
