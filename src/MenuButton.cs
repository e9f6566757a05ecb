/*
 * Drives a menu button that opens a set menu on click, optionally storing its game mode definition
 * in the shared game profile first. Each OnUpdate call refreshes the promotion badge and the
 * login-dependent sliding text. It then locks the button if the player is offline and
 * lockIfOffline is set, or unlocks it otherwise. Locking either hides the object or leaves it
 * visible but non-interactable with an offline panel, and isEnabled records the result for
 * TryAutoplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour {

	// menu game mode for this button
	public MenuGameMode menuGameMode;
	// target menu
	public Menu menuToOpen;
	public GameModeDefinition gameModeDefinition;
	// hide if locked
	public bool hideIfLocked;
	// disable ifLock
	public bool disableIfLocked;
	// lock if offlnie
	public bool lockIfOffline;
	// sliding text control
	public RectTransform disablePanel;
	public string slidingTextOnline;
	public string slidingTextOffline;
	public Text labelSlidingText;
	// enabled
	public bool isEnabled;
	// offline
	public RectTransform panelOffline;
	private CanvasGroup canvasGroup;
	// game profile
	protected GameProfile gameProfile;
	// button
	protected Button button;
	// promotion badge
	public GameModeBadge promotionBadge;

	// AUTO PLAY configuration
	public int autoPlayWeight = 1; // relative priority for auto play.

	// start
	public virtual void Start() {
		gameProfile = GameEngineSingleton<GameProfile>.Instance;
		button = GetComponent<Button>();
		// Clicks route to the overridable OnClicked, so subclasses change behaviour without
		// rewiring the listener.
		button.onClick.AddListener(OnClicked);
		canvasGroup = GetComponent<CanvasGroup>();
		isEnabled = true;
	}

	// update sliding text
	public virtual void UpdateSlidingText() {
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
			if (labelSlidingText != null) {
				labelSlidingText.text = slidingTextOnline;
			}
		} else {
			if (labelSlidingText != null) {
				labelSlidingText.text = slidingTextOffline;
			}
		}
	}

	// clicked
	public virtual void OnClicked () {
		if (menuToOpen != null) {
			// Without a definition, the profile keeps whatever mode was selected before.
			if (gameModeDefinition != null) gameProfile.selectedGameModeDefinition = gameModeDefinition;
			GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
			GameEngineMenuManager.menuManager.ShowMenu(menuToOpen, null, null, null, null);
			return;
		}
	}

	// update
	public virtual void OnUpdate() {

		// promotion badge
		if (promotionBadge != null) {
			// Configure looks the mode up again each time, so changed title data shows on the next
			// update.
			promotionBadge.Configure();
		}

		// update sliding text
		UpdateSlidingText();

		// offline
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
			if (lockIfOffline) {
				DisableItem();
				return;
			}
		}

		// default
		EnableItem();

	}

	// disable
	public void DisableItem() {
		// hideIfLocked takes precedence; with neither flag set, only the panels and isEnabled
		// change.
		if (hideIfLocked) {
			// hide
			if (canvasGroup != null) {
				gameObject.SetActive(false);
				// Alpha and interactability are reset so the object is usable once shown again.
				canvasGroup.alpha = 1f;
				canvasGroup.interactable = true;
			}
		} else if (disableIfLocked) {
			// offline
			if (panelOffline != null) {
				panelOffline.gameObject.SetActive(true);
			}
			// interactable
			if (canvasGroup != null) {
				canvasGroup.interactable = false;
        gameObject.SetActive(true);
			}
		}
		// This panel is visible only in the unlocked state; EnableItem shows it again.
		if (disablePanel != null) {
			disablePanel.gameObject.SetActive(false);
		}
		isEnabled = false;
	}

	// enable
	public void EnableItem() {
		if (hideIfLocked) {
			// show
			gameObject.SetActive(true);
			if (canvasGroup != null) {
				canvasGroup.alpha = 1f;
				canvasGroup.interactable = true;
			}
		} else if (disableIfLocked) {
			// fade all
			if (canvasGroup != null) {
				canvasGroup.alpha = 1f;
				canvasGroup.interactable = true;
			}
			gameObject.SetActive(true);
		}
		// offline panel
		if (panelOffline != null) {
			panelOffline.gameObject.SetActive(false);
		}
		// disable panel
		if (disablePanel != null) {
			disablePanel.gameObject.SetActive(true);
		}
		isEnabled = true;
	}

	// try autoplay
	public void TryAutoplay() {
		// Only a button that is unlocked and active sends its click.
		if (isEnabled && gameObject.GetActive() == true) {
			OnClicked();
		}
	}

	// close
	public virtual void OnClose() {

	}

}
