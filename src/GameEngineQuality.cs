/*
 * Chooses, applies and saves the graphics quality tier. Awake reads the saved "GraphicsQuality"
 * index: with none saved it auto-chooses, and otherwise it applies the saved index.
 * SetQualityLevel is the single path for every change. It sets Unity's quality index, limits
 * shader LODs, raises OnQualityChanged and then saves the index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Prefab()]
public class GameEngineQuality : GameEngineSingleton<GameEngineQuality>
{
	/// <summary>
	/// Raised by SetQualityLevel after the shader LODs are set and before the level is saved.
	/// </summary>
	public static event Action OnQualityChanged;

	/// <summary>
	/// Values are cast directly to and from Unity quality indices, so Low is 0, Medium 1 and High
	/// 2.
	/// </summary>
	public enum QualityLevel
	{
		Low,
		Medium,
		High
	}


	public QualityLevel defaultQualityIPhone4;
	public QualityLevel defaultQualityIPad1;

	public QualityLevel defaultQualityIPad3;
	public QualityLevel defaultQualityIPhone4S;
	public QualityLevel defaultQualityIPadMini1;

	public QualityLevel defaultQualityUnknown = QualityLevel.High;
	public QualityLevel defaultQualityIPhoneUnknown = QualityLevel.High;
	public QualityLevel defaultQualityIPodUnknown = QualityLevel.High;
	public QualityLevel defaultQualityIPadUnknown = QualityLevel.High;

	public QualityLevel defaultQualityIPhone5 = QualityLevel.Medium;
	public QualityLevel defaultQualityIPhone5S = QualityLevel.Medium;
	public QualityLevel defaultQualityIPadMini2 = QualityLevel.High;
	public QualityLevel defaultQualityIPad4 = QualityLevel.High;
	public QualityLevel defaultQualityIPadPro = QualityLevel.High;
	public QualityLevel defaultQualityIPhone6 = QualityLevel.High;
	public QualityLevel defaultQualityIPhone6S = QualityLevel.High;
	public QualityLevel defaultQualityIPhone7 = QualityLevel.High;
	public QualityLevel defaultQualityIPhone8 = QualityLevel.High;
	public QualityLevel defaultQualityIPhoneX = QualityLevel.High;
	public QualityLevel defaultQualityIPadMini3 = QualityLevel.High;
	public QualityLevel defaultQualityIPadAir2 = QualityLevel.High;

	public QualityLevel defaultQualityAndroid = QualityLevel.Medium;
	public QualityLevel defaultQualityAndroidTV = QualityLevel.High;
	public QualityLevel defaultQualityMacOS = QualityLevel.High;
	public QualityLevel defaultQualityWindows = QualityLevel.Medium;
	public QualityLevel defaultQualityXboxOne = QualityLevel.High;

	public int useAntialiasingOnMacOSOnHigh = 4;
	public bool useVSyncOnMacOS = true;

	/// <summary>
	/// The highest index NextQualityLevel reaches before it wraps back to Low.
	/// </summary>
	public readonly int maxQualityLevel = 2;

	public int shaderGlobalMaximumgLOD = 200;
	public int shaderLightingMaximumgLOD_Low;
	public int shaderLightingMaximumgLOD_Medium = 200;
	public int shaderLightingMaximumgLOD_High = 200;

	public bool lightsOnLow = false;
	public bool lightsOnMedium = true;
	public bool lightsOnHigh = true;

	/// <summary>
	/// Maps the current Unity quality index to its lightsOn flag; an index outside 0 to 2 gives
	/// false.
	/// </summary>
	public bool lightsEnabled
	{
		get
		{
			int quality = GetQualityLevel();

			if(quality == (int)QualityLevel.Low)
				return lightsOnLow;
			if(quality == (int)QualityLevel.Medium)
				return lightsOnMedium;
			if(quality == (int)QualityLevel.High)
				return lightsOnHigh;

			return false;
		}
	}

	private void Awake()
	{
		// -1 marks that no level has been saved yet.
		int level = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("GraphicsQuality", -1);

		if(level == -1)
		{
			AutoChooseQualityLevel();
		}
		else
		{
			SetQualityLevel(level);
		}
	}

	public void NextQualityLevel()
	{
		int quality = GetQualityLevel();

		// Example: High (2) becomes 3, which exceeds maxQualityLevel (2), so it wraps to Low (0).
		quality++;

		if(quality > maxQualityLevel)
		{
			quality = (int)QualityLevel.Low;
		}

		SetQualityLevel(quality);
	}

	public void SetQualityLevel(int level)
	{
		// The level is not range-checked. A value outside the enum matches no case below, so the
		// lighting shader LOD is left unchanged, but the value is still saved.
		QualitySettings.SetQualityLevel(level);

		// limit Shader LOD
		Shader.globalMaximumLOD = shaderGlobalMaximumgLOD;

		// Each case checks for null before setting maximumLOD, since Shader.Find returns null when
		// the shader is not found.
		Shader lightingShader = Shader.Find("Zendator/Sprites/Lighting");
		switch ((QualityLevel)level)
		{
			case QualityLevel.Low:
			
			if(lightingShader != null)
			{
				lightingShader.maximumLOD = shaderLightingMaximumgLOD_Low;
			}
			
			break;
			
			case QualityLevel.Medium:
			
			if(lightingShader != null)
			{
				lightingShader.maximumLOD = shaderLightingMaximumgLOD_Medium;
			}
			
			break;
			
			case QualityLevel.High:
			
			if(lightingShader != null)
			{
				lightingShader.maximumLOD = shaderLightingMaximumgLOD_High;
			}
			
			break;
		}

		// The null check covers the case where nothing has subscribed.
		if(OnQualityChanged != null)
		{
			OnQualityChanged();
		}

		// Saving here also stores auto-chosen levels, so Awake auto-chooses only while nothing is
		// saved.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("GraphicsQuality", level);
	}

	public int GetQualityLevel()
	{
		return QualitySettings.GetQualityLevel();
	}

	public QualityLevel GetQualityLevelEnum()
	{
		return (QualityLevel)QualitySettings.GetQualityLevel();
	}

	public string GetQualityLevelName()
	{
		int qualityLevel = QualitySettings.GetQualityLevel();

		// Enum.ToString returns the number as text for an index that is not an enum member.
		return ((GameEngineQuality.QualityLevel)qualityLevel).ToString();
	}

	void AutoChooseQualityLevel()
	{
		// Only the Android and Android TV defaults are read here.
		if(GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
		{
			SetQualityLevel((int)defaultQualityAndroidTV);
		}
		else
		{
			SetQualityLevel((int)defaultQualityAndroid);
		}

		// Reads the index back from Unity so the log shows the level actually applied.
		int quality = GetQualityLevel();

		Debug.Log("GameEngineQuality: default auto quality set to " + quality);
	}
}
