/*
 * Generic singleton base for an autoplay mode that only debug builds can switch on. It also
 * answers whether autoplay code may use a given menu.
 */
using UnityEngine;

[Prefab("GameEngineAutoplay")]
public class GameEngineAutoplay<T> : GameEngineSingleton<T> where T : GameEngineSingleton<T> {
	public bool isAutoplayActive;
	public bool canAutoplayBeEnabled;
	public bool showIsMenuInteractableDebugLog;
	public bool allowLeaveGame = true;
	/// <summary>
	/// Autoplay starts off on every Awake.
	/// </summary>
	public void Awake() {
		isAutoplayActive = false;
		if (!GameProfile.Instance.isDebugBuild) {
			canAutoplayBeEnabled = false;
		} else {
			canAutoplayBeEnabled = true;
		}
	}

	public bool EnableAutoplay() {
		if (!GameProfile.Instance.isDebugBuild) {
			return false;
		}
		isAutoplayActive = true;
		return true;
	}
		            
	/// <summary>
	/// When autoplay is off, this returns the caller's default. When it is on, the menu must be
	/// non-null, open and interactable, and must not show an active spinner.
	/// </summary>
	public bool IsMenuInteractable(GameEngineMenu menu, bool allowedIfAutoplayDisabled = true) {
		if (!isAutoplayActive) {
			return allowedIfAutoplayDisabled;
		}
		if (showIsMenuInteractableDebugLog && menu != null) {
			Debug.Log("GameEngineAutoplay: IsMenuInteractable, menu: " + menu + ", isOpen: " + menu.IsOpen + ", IsInteractable: " + menu.IsInteractable() + ", NotificationIsShown: " + menu.NotificationIsShown() + ", IsSpinnerActive: " + menu.IsSpinnerActive());
		}
		if (menu == null) {
			return false;
		}
		if (!menu.IsOpen) {
			return false;
		}
		if (!menu.IsInteractable()) {
			return false;
		}
		if (menu.IsSpinnerActive()) {
			return false;
		}
		return true;
	}
}
