/*
 * Runs a UI menu's lifecycle from the Animator's "IsOpen" bool. Animation state behaviours call
 * the underscore-prefixed helpers, which run the virtual open, opened, close and closed hooks and
 * then the matching public Action callbacks. Opening blocks input, asks the ads singleton whether
 * to show an interstitial and subscribes to player-account events. Once opened, the animator is
 * switched off, the canvas becomes interactive and focus moves to the first usable selectable.
 * Each subscribed event calls NotificationShow, which pushes at most one popup, and only while
 * notifications are enabled, the menu is open and it is the MenuManager's current menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineMenu : MonoBehaviour
{
    /// <summary>
    /// Taken from the same GameObject in Awake; its "IsOpen" bool is what the IsOpen property reads
    /// and writes.
    /// </summary>
    protected Animator _animator;
    [HideInInspector]
    public CanvasGroup _canvasGroup;
    [Header("Open Parameters")]
    public float openDelayTime;
    /// <summary>
    /// When true, setting IsOpen skips the transition and calls OnMenuOpen and OnMenuOpened
    /// directly, without firing the onMenuOpen/onMenuOpened actions.
    /// </summary>
    public bool openImmediateAndSkipAnimation;
    /// <summary>
    /// Applied when opening starts and again after close, so every open begins from the same alpha.
    /// </summary>
    public float initialCanvasAlpha;
    public AudioClip audioClipOpen;

    [Header("Menu Properties")]
    public bool dontShowNewsFeed;
    // decide who to serve this menu to
    public string location;
    /// <summary>
    /// Optional; refreshed and notified on open, notified on close.
    /// </summary>
    public MenuHeader menuHeader;

    [Header("Focus")]
    public List<Selectable> initialSelectables;
    public GameObject initialSelectedGameObject;

    /// <summary>
    /// Flag mask that NotificationIsTypeAllowed ANDs with a notification type; a type with no bit
    /// set here is never shown by this menu.
    /// </summary>
    [Header("Notifications")]
    [EnumFlag("Notifications Allowed")]
    public GameEnginePlayerAccountNotification.NotificationType notificationsAllowed;

    [HideInInspector]
    public GameEngineMenu previousMenu;
    [HideInInspector]
    public GameObject lastSelectedGameObject;
    [HideInInspector]
    public bool navigationJustEnabled;
    [HideInInspector]
    public bool menuDidOpen;

    [HideInInspector]
    public bool spinnerActive;
    [HideInInspector]
    public GameEnginePanelSpinner panelSpinner;
    /// <summary>
    /// Seconds left before Update hides the spinner; zero or negative means no timeout, and
    /// ShowSpinner defaults it to -1.
    /// </summary>
    private float spinnerTimeout;

    /// <summary>
    /// Each action runs after its virtual hook inside the matching helper, e.g. _OnMenuOpen runs
    /// OnMenuOpen and then onMenuOpen.
    /// </summary>
    public Action onMenuOpen;
    public Action onMenuOpened;
    public Action onMenuClose;
    public Action onMenuClosed;

    /// <summary>
    /// Cleared in _OnMenuClosed; the ads callback in OnMenuOpen checks it before showing anything.
    /// </summary>
    [HideInInspector]
    public bool IsClosing;

    /// <summary>
    /// Set by _OnMenuClose and _OnMenuClosed, and reset when an animated open starts, so each cycle
    /// starts unmarked.
    /// </summary>
    [HideInInspector]
    public bool onMenuCloseCalled;
    [HideInInspector]
    public bool onMenuClosedCalled;

    /// <summary>
    /// Backing field, shown read-only in the Inspector and written through notificationsEnabled.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private bool _notificationsEnabled;

    /// <summary>
    /// Found by GameObject name in Awake; the notification checks return false while it is null.
    /// </summary>
    public MenuManager menuManager;

    private bool showCloudInterstitial;
    /// <summary>
    /// Reset in OnMenuOpening and increased each Update, so it counts seconds since that hook ran.
    /// </summary>
    [HideInInspector]
    public float timeSinceOpenMenu;

    /// <summary>
    /// Reads a static flag that all menus share; ShowSpinner on any menu sets it and HideSpinner on
    /// any menu clears it.
    /// </summary>
    public static bool IsAnySpinnerActive() {
        return anySpinnerActive;
    }

    /// <summary>
    /// Returns false until the animator exists and is initialized, instead of reading the bool.
    /// </summary>
    public bool IsOpen {
        get {
            if(_animator == null)
                return false;
            if(!_animator.isInitialized)
                return false;
            return _animator.GetBool("IsOpen");
        }
        set {
            // Immediate path: the animator is disabled so no transition plays. Opening calls the
            // hooks directly and jumps alpha to 1, while closing re-enables the animator and jumps
            // to the "Closed" state.
            if(openImmediateAndSkipAnimation) {
                _animator.enabled = false;
                _animator.SetBool("IsOpen", value);
                if(value) {
                    OnMenuOpen();
                    _canvasGroup.alpha = 1;
                    OnMenuOpened();
                } else {
                    _animator.enabled = true;
                    _animator.Play("Closed");
                }
            } else {
                // Only on a real change: the animator is re-enabled because OnMenuOpened turns it
                // off, and a pending DisableMenuAnimator is cancelled so it cannot stop the new
                // transition partway.
                if(value != _animator.GetBool("IsOpen")) {
                    // make sure that if the menu was disabled we turn on the
                    // animator ActiateOnDisable defaults to TRUE
                    _animator.enabled = true;
                    CancelInvoke("DisableMenuAnimator");
                    if(value) {
                        // Reopening clears the close markers for the new cycle.
                        onMenuClosedCalled = false;
                        onMenuCloseCalled = false;
                    }
                }
                _animator.SetBool("IsOpen", value);
            }
        }
    }

    // forward notification enable changes to the animation
    public bool notificationsEnabled {
        get {
            return _notificationsEnabled;
        }
        // Enabling is refused while the menu is not open. When accepted, it asks PlayerAccount to
        // check notifications and then tries to show one at once; disabling only stores false.
        set {
            _notificationsEnabled = value;
            if(_notificationsEnabled) {
                if(!IsOpen)
                    _notificationsEnabled = false;
                else {
                    NotificationsUpdate();
                    NotificationShow();
                }
            }
        }
    }

	#region Updates
    /// <summary>
    /// Caches components and deactivates the GameObject, so the menu starts hidden, transparent and
    /// non-interactive until it is opened.
    /// </summary>
    public virtual void Awake() {
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SetActive(false);

        _canvasGroup.alpha = 0;
        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;

        // ensure rect transform is set up pretty
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Zero offsets plus anchorMax (1,1) stretch the rect over its parent; anchorMin is left as
        // authored.
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.offsetMax = new Vector2(0, 0);
        rectTransform.anchoredPosition = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(1, 1);

        // Needs a GameObject named "MenuManager" with a MenuManager component in the scene when
        // Awake runs.
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
    }

    public virtual void Start() {
    }

    /// <summary>
    /// The timeout counts down only while a spinner exists and a positive timeout was given;
    /// ShowSpinner(null, 5) hides it after about five seconds.
    /// </summary>
    public virtual void Update() {
        timeSinceOpenMenu += Time.deltaTime;
        if(panelSpinner != null && spinnerTimeout > 0) {
            spinnerTimeout -= Time.deltaTime;
            if(spinnerTimeout <= 0) {
                HideSpinner();
            }
        }
    }

    public virtual void UpdateAutoplay() {
    }

    /// <summary>
    /// Runs the UpdateAutoplay hook only while autoplay is active and reports this menu as
    /// interactable, then clears the one-frame navigation flag.
    /// </summary>
    public virtual void LateUpdate() {
        if(GameEngineSingleton<Autoplay>.Instance.isAutoplayActive &&
           GameEngineSingleton<Autoplay>.Instance.IsMenuInteractable(this, true)) {
            UpdateAutoplay();
        }
        if(navigationJustEnabled)
            navigationJustEnabled = false;
    }

    /// <summary>
    /// Turns notifications off and resets the open timer; they come back only through
    /// notificationsEnabled, which requires IsOpen.
    /// </summary>
    public virtual void OnMenuOpening() {
        notificationsEnabled = false;
        timeSinceOpenMenu = 0;
    }

    /// <summary>
    /// Mirrors the five subscriptions made in OnMenuOpen, so both lists must change together.
    /// </summary>
    public virtual void OnMenuClosing() {
        // remove notification listeners on complete close
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated -= OnInventoryUpdated;
        GameEnginePlayerAccount<PlayerAccount>.onOfferReceived -= OnOfferReceived;
        GameEnginePlayerAccount<PlayerAccount>.onRewardReceived -= OnRewardReceived;
        GameEnginePlayerAccount<PlayerAccount>.onNotificationReceived -= OnNotificationReceived;
        PlayerAccount.onSpinWheelConfigurationReceived -= OnSpinWheelConfigurationReceived;
        notificationsEnabled = false;
    }

    /// <summary>
    /// Runs when the open state is entered, or directly in immediate mode. Input stays blocked
    /// until OnMenuOpened, and alpha starts at initialCanvasAlpha.
    /// </summary>
    public virtual void OnMenuOpen() {
        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;

        System.GC.Collect();

        _canvasGroup.alpha = initialCanvasAlpha;

        // The ads answer arrives through a callback, so it rechecks that the menu is still active,
        // open and not closing. A rewarded answer falls back to a normal interstitial when no
        // rewarded video is available.
        GameEngineSingleton<GameEngineAds>.Instance.ShouldShowInterstitial(location, (bool rewarded) => {
            // don't bother if we're already closing
            if(isActiveAndEnabled && IsOpen && !IsClosing) {
                // check if we should be showing the interstitial
                if(rewarded && GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable()) {
                    GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo();
                } else {
                    // pass through to regular intersitial
                    GameEngineSingleton<GameEngineAds>.Instance.ShowInterstitial(location);
                }
            }
        });

        if(menuHeader != null) {
            menuHeader.UpdateHeader();
            menuHeader.OnMenuOpen();
        }

        // add notification listeners
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated += OnInventoryUpdated;
        GameEnginePlayerAccount<PlayerAccount>.onOfferReceived += OnOfferReceived;
        GameEnginePlayerAccount<PlayerAccount>.onRewardReceived += OnRewardReceived;
        GameEnginePlayerAccount<PlayerAccount>.onNotificationReceived += OnNotificationReceived;
        PlayerAccount.onSpinWheelConfigurationReceived += OnSpinWheelConfigurationReceived;
    }

    public virtual void OnMenuOpened() {
        // A zero-delay Invoke runs DisableMenuAnimator outside the current animator callback; the
        // IsOpen setter cancels it if the menu is toggled first.
        Invoke("DisableMenuAnimator", 0);

        // Set the location
        if(!String.IsNullOrEmpty(location)) {
            GameEngineSingleton<GameEngine>.Instance.location = location;
        }

        // Input is unblocked only here, after the open animation, so clicks during the transition
        // are ignored.
        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;

        if(!dontShowNewsFeed) {
            GameEngineSingleton<GameEngineNewsfeed>.Instance.OnShowNewsfeed();
        }
        FocusInitialSelectable();
    }

    /// <summary>
    /// Called on entering the close state; input is blocked immediately.
    /// </summary>
    public virtual void OnMenuClose() {
        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        if(menuHeader != null) {
            menuHeader.OnMenuClose();
        }
    }

    /// <summary>
    /// Deactivating the GameObject stops this menu's Update and LateUpdate; alpha is reset for the
    /// next open.
    /// </summary>
    public virtual void OnMenuClosed() {
        gameObject.SetActive(false);
        _canvasGroup.alpha = initialCanvasAlpha;
    }

    /// <summary>
    /// Selects the first non-null entry that GameEngineFocusable accepts and returns. With [null,
    /// disabledButton, okButton], okButton gets focus if disabledButton is rejected; an empty list
    /// selects initialSelectedGameObject.
    /// </summary>
    public void FocusInitialSelectable() {
        if(initialSelectables == null || initialSelectables.Count == 0) {
            GameEngineSingleton<GameEngineInput>.Instance.Select(initialSelectedGameObject);
        } else {
            foreach(Selectable selectable in initialSelectables) {
                if(selectable != null && GameEngineFocusable.IsSelectable(selectable)) {
                    GameEngineSingleton<GameEngineInput>.Instance.Select(selectable.gameObject);
                    return;
                }
            }
        }
        // all selectables were unavailable, so choose the init one
        GameEngineSingleton<GameEngineInput>.Instance.Select(initialSelectedGameObject);
    }


    /// <summary>
    /// A disabled Animator stops updating, so the opened menu is no longer animated each frame; the
    /// IsOpen setter re-enables it before the next transition.
    /// </summary>
    private void DisableMenuAnimator() {
        _animator.enabled = false;
    }
    #endregion

    #region Settings
    /// <summary>
    /// Affects only children that have both a GameEngineFocusable and a Button. Each button's
    /// navigation mode is saved on its focusable and set to None, which EnableNavigation later
    /// restores.
    /// </summary>
    public virtual void DisableNavigation() {
        lastSelectedGameObject = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;

        GameEngineFocusable[] focusables = GetComponentsInChildren<GameEngineFocusable>();
        if(focusables != null) {
            foreach(GameEngineFocusable focusable in focusables) {
                Button button = focusable.GetComponent<Button>();
                if(button != null) {
                    focusable.savedNavigation = button.navigation.mode;
                    Navigation navigation = button.navigation;
                    navigation.mode = Navigation.Mode.None;
                    button.navigation = navigation;
                    focusable.disableNavigation = true;
                }
            }
        }
    }

    /// <summary>
    /// Writes back each focusable's savedNavigation, reselects the object saved by
    /// DisableNavigation, and raises navigationJustEnabled until the next LateUpdate.
    /// </summary>
    public virtual void EnableNavigation() {
        GameEngineFocusable[] focusables = GetComponentsInChildren<GameEngineFocusable>();
        if(focusables != null) {
            foreach(GameEngineFocusable focusable in focusables) {
                Button button = focusable.GetComponent<Button>();
                if(button != null) {
                    Navigation navigation = button.navigation;
                    navigation.mode = focusable.savedNavigation;
                    button.navigation = navigation;
                    focusable.disableNavigation = false;
                }
            }
        }

        if(lastSelectedGameObject != null) {
            GameEngineSingleton<GameEngineInput>.Instance.Select(lastSelectedGameObject);
        }

        navigationJustEnabled = true;
    }

    public virtual void OnMenuPop(GameEngineMenu popedMenu=null) {
    }

    /// <summary>
    /// When the popped menu is one of the four notification popups, this tries to show the next
    /// pending notification, so queued ones appear one after another.
    /// </summary>
    public virtual void OnMenuPoped(GameEngineMenu popedMenu=null) {
        if(NotificationIsMenu(popedMenu))
        {
            NotificationShow();
        }
    }

    public virtual void OnMenuPush() {
    }

    public virtual void OnMenuPushed() {
    }

    public virtual void SkipOpenAnimation() {
    }

    // Helpers
    public void _OnMenuOpen() {
        OnMenuOpen();
        if(onMenuOpen != null) {
            onMenuOpen();
        }
    }

    /// <summary>
    /// IsClosing and the closed marker are set before the hook runs, so OnMenuClosed overrides see
    /// the finished state.
    /// </summary>
    public void _OnMenuClosed() {
        IsClosing = false;
        onMenuClosedCalled = true;
        OnMenuClosed();
        if(onMenuClosed != null) {
            onMenuClosed();
        }
    }

    /// <summary>
    /// Called from the close state's enter, so the marker shows that closing has begun.
    /// </summary>
    public void _OnMenuClose() {
        onMenuCloseCalled = true;
        OnMenuClose();
        if(onMenuClose != null) {
            onMenuClose();
        }
    }

    public void _OnMenuOpened() {
        OnMenuOpened();
        if(onMenuOpened != null) {
            onMenuOpened();
        }
    }


    /// <summary>
    /// Null is ignored, the list is created on first use, and duplicates are allowed.
    /// </summary>
    public void AddInitialSelectable(Selectable selectable) {
        if(selectable == null)
            return;
        if(initialSelectables == null)
            initialSelectables = new List<Selectable>();
        initialSelectables.Add(selectable);
    }

    /// <summary>
    /// List.Remove drops only the first match, so an entry added twice needs two removals.
    /// </summary>
    public void RemoveInitialSelectable(Selectable selectable) {
        if(selectable == null)
            return;
        if(initialSelectables == null)
            return;
        if(initialSelectables.Contains(selectable))
            initialSelectables.Remove(selectable);
    }

    /// <summary>
    /// Blocks input and re-arms the timeout. If a spinner exists, only its label changes; otherwise
    /// the prefab is loaded and made a child of this menu.
    /// </summary>
    public virtual void ShowSpinner(string text = null, float timeout = -1) {
        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        spinnerTimeout = timeout;
        if(panelSpinner != null) {
            if(text != null)
                panelSpinner.labelText.text = text;
            return;
        }
        // Resources.Load needs a prefab at this path under a Resources folder, and the cast
        // requires it to be a GameObject.
        GameObject gob = (GameObject)Instantiate(Resources.Load("GameEnginePanelSpinner"), transform, false);
        panelSpinner = gob.GetComponent<GameEnginePanelSpinner>();
        if(text != null)
            panelSpinner.labelText.text = text;
        anySpinnerActive = true;
    }

    public virtual void ShowPurchasingSpinner(string text=null) {
        ShowSpinner("PROCESSING...");
    }

    /// <summary>
    /// Does nothing without a spinner; otherwise restores input, destroys the panel and clears the
    /// shared flag.
    /// </summary>
    public virtual void HideSpinner() {
        if(panelSpinner == null)
            return;
        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
        Destroy(panelSpinner.gameObject);
        panelSpinner = null;
        anySpinnerActive = false;
    }

    // no input if menu is not open
    public bool IsInteractable() {
        // Needs the object active in the hierarchy, an interactable canvas (set in OnMenuOpened,
        // cleared on close and by ShowSpinner) and no spinner.
        return gameObject.activeInHierarchy && _canvasGroup.interactable && !IsSpinnerActive();
    }

    public virtual bool IsSpinnerActive() {
        return panelSpinner != null;
    }

    /// <summary>
    /// Static, so it is one value across every menu instance.
    /// </summary>
    public static bool anySpinnerActive = false;

    /// <summary>
    /// Plays the open clip only when one is assigned.
    /// </summary>
    public void OnMenuAudioAnimationEvent() {
        if(audioClipOpen != null) {
            GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipOpen);
        }
    }
    #endregion

    #region Network helpers
    /// <summary>
    /// Empty virtual hooks; the base menu ignores these network and chat callbacks.
    /// </summary>
    public virtual void OnNetworkConnected() {
    }

    public virtual void OnNetworkConnectedMaster() {
    }

    public virtual void OnNetworkDisconnected() {
    }

    public virtual void OnNetworkConnectFailed(DisconnectCause cause) {
    }

    public virtual void OnNetworkLobbyJoined(string name) {
    }

    public virtual void OnNetworkLobbyStatisticsUpdated() {
    }

    public virtual void OnNetworkRoomJoinRandomFailed(int errorCode) {
    }

    public virtual void OnNetworkRoomJoinFailed(int errorCode) {
    }

    public virtual void OnNetworkRoomJoined() {
    }

    public virtual void OnNetworkPlayerJoined(NetworkPlayer player) {
    }

    public virtual void OnNetworkPlayerDisconnected(NetworkPlayer player) {
    }

    public virtual void OnChatGetMessages(string channelName, string[] senders, object[] messages) {
    }

    public virtual void OnChatPrivateMessage(GameEngineChatMessage chatMessage) {
    }

    public virtual void OnChatConnected() {
    }

    public virtual void OnChatOnlineStatusChanged(GameEngineChatFriend friend) {
    }

    public virtual void OnNetworkRPC(string message, object param) {
    }

    public virtual void StartRevenge() {
    }

    public virtual void RequestedRevenge(NetworkPlayer player) {
    }
    #endregion

    #region Notifications
    /// <summary>
    /// True when any of the four notification popups is open; the challenge popup is the only one
    /// allowed to be null.
    /// </summary>
    public bool NotificationIsShown()
    {
        if(menuManager == null)
        {
            return false;
        }

        return (
            (menuManager.menuChallengeRequest != null && menuManager.menuChallengeRequest.IsOpen) ||
            (menuManager.menuNotificationPopup.IsOpen || menuManager.menuOfferPopup.IsOpen) ||
            menuManager.menuRewardPopup.IsOpen
        );
    }

    /// <summary>
    /// Identity check against the MenuManager's four popups.
    /// </summary>
    public bool NotificationIsMenu(GameEngineMenu menu)
    {
        if(menuManager == null)
        {
            return false;
        }

        if (menu == menuManager.menuNotificationPopup)
        {
            return true;
        }

        if (menu == menuManager.menuChallengeRequest)
        {
            return true;
        }

        if (menu == menuManager.menuOfferPopup)
        {
            return true;
        }

        if (menu == menuManager.menuRewardPopup)
        {
            return true;
        }

        return false;
    }

    public void NotificationsUpdate()
    {

        GameEngineSingleton<PlayerAccount>.Instance.CheckNotifications();
    }

    /// <summary>
    /// A type passes only if it shares a bit with notificationsAllowed and no notification popup is
    /// open, which keeps these popups to one at a time.
    /// </summary>
    public bool NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType notificationType) {
        if(menuManager == null)
            return false;
        if((notificationsAllowed & notificationType) == 0)
            return false;
        if(menuManager.menuChallengeRequest != null && menuManager.menuChallengeRequest.IsOpen)
            return false;
        if(menuManager.menuNotificationPopup.IsOpen)
            return false;
        if(menuManager.menuOfferPopup.IsOpen)
            return false;
        if(menuManager.menuRewardPopup.IsOpen)
            return false;
        return true;
    }

    /// <summary>
    /// The base version ignores the type and checks only notificationsEnabled.
    /// </summary>
    public virtual bool NotificationCanShow(GameEnginePlayerAccountNotification.NotificationType notificationType) {
        if(!notificationsEnabled)
            return false;
        return true;
    }

    /// <summary>
    /// Needs a pending request from NetworkManager and a challenge popup on the MenuManager; the
    /// popup is pushed only when it accepts the request.
    /// </summary>
    public virtual bool NotificationShowChallengeRequest() {
        if(!NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType.Challenge))
            return false;
        GameEngineChallengeRequest _challengeRequest = GameEngineSingleton<NetworkManager>.Instance.GetChallengeRequest();
        if(_challengeRequest != null && menuManager.menuChallengeRequest != null) {
            // handle situation where popup was already open by only responding if we accept the challenge request type
            if(menuManager.menuChallengeRequest.SetChallengeRequest(_challengeRequest)) {
                menuManager.PushMenu(menuManager.menuChallengeRequest);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The notification is chosen by the allowed mask, then rechecked by its own type; the popup is
    /// pushed before ShowNotification fills it.
    /// </summary>
    public virtual bool NotificationShowNotification() {
        // notification
        GameEnginePlayerAccountNotification notification = GameEngineSingleton<PlayerAccount>.Instance.GetNotificationForTypes(notificationsAllowed);
        if(notification == null)
            return false;
        if(!NotificationIsTypeAllowed(notification.Type))
            return false;
        menuManager.PushMenu(menuManager.menuNotificationPopup);
        menuManager.menuNotificationPopup.ShowNotification(notification);
        return true;
    }

    /// <summary>
    /// Same pattern as rewards: type check, fetch a popupable offer, push the popup, then fill it.
    /// </summary>
    public virtual bool NotificationShowOffer() {
        if(!NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType.Offer))
            return false;
        GameEngineOfferItem _offer = GameEngineSingleton<PlayerAccount>.Instance.GetPopupableOffer();
        if(_offer == null)
            return false;
        menuManager.PushMenu(menuManager.menuOfferPopup);
        menuManager.menuOfferPopup.ShowOffer(_offer, false);
        return true;
    }

    public virtual bool NotificationShowReward() {
        if(!NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType.Reward))
            return false;
        GameEnginePlayerAccountReward _reward = GameEngineSingleton<PlayerAccount>.Instance.GetPopupableReward();
        if(_reward == null) {
            return false;
        }
        menuManager.PushMenu(menuManager.menuRewardPopup);
        menuManager.menuRewardPopup.ShowReward(_reward);
        return true;
    }

    /// <summary>
    /// Checks SpinCanSpin before the type and opens with ShowMenu rather than PushMenu. A
    /// configuration marked cancelled blocks it, while a null configuration still opens the wheel.
    /// </summary>
    public bool NotificationShowWheel() {
        int min, max;
        if(GameEngineSingleton<PlayerAccount>.Instance.SpinCanSpin(out min, out max)) {
            if(NotificationIsTypeAllowed(GameEnginePlayerAccountNotification.NotificationType.Wheel)) {
                PlayerAccountSpinConfiguration cfg = GameEngineSingleton<PlayerAccount>.Instance.SpinGetSpinnable();
                if(cfg != null && cfg.cancelled)
                    return false;
                menuManager.ShowMenu(menuManager.menuWheel);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Guards run in order: enabled, open, manager present, this menu in front. Sources are then
    /// tried by priority (notification, reward, offer, wheel, challenge), stopping at the first
    /// that shows.
    /// </summary>
    public bool NotificationShow() {
        if(!notificationsEnabled)
            return false;
        // don't bother if we're not open
        if(!IsOpen)
            return false;
        if(menuManager == null)
            return false;
        // can't show notifications if we're don't have menu in front
        if(menuManager.CurrentMenu != this)
            return false;

        // show notification alert
        if(NotificationShowNotification())
            return true;

        if(NotificationShowReward())
            return true;

        if(NotificationShowOffer())
            return true;

        if(NotificationShowWheel())
            return true;

        if(NotificationShowChallengeRequest())
            return true;
            
        return false;
    }

    /// <summary>
    /// Each account event leads to NotificationShow, whose guards decide whether anything appears.
    /// </summary>
    public virtual void OnInventoryUpdated() {
        NotificationShow();
    }

    public virtual void OnOfferReceived() {
        NotificationShow();
    }

    public virtual void OnRewardReceived() {
        NotificationShow();
    }

    public virtual void OnNotificationReceived(GameEnginePlayerAccountNotification notification) {
        NotificationShow();
    }

    /// <summary>
    /// Not among the handlers that OnMenuOpen subscribes.
    /// </summary>
    public virtual void OnChallengeRequestReceived(GameEngineChallengeRequest challengeRequest_) {
        NotificationShow();
    }

    public virtual void OnChallengeRequestAborted(GameEngineChallengeRequest challengeRequest_) {
    }

    public virtual void OnChallengeRequestRejected(GameEngineChallengeRequest challengeRequest_, string reason) {
    }

    public virtual void OnSpinWheelConfigurationReceived() {
        NotificationShow();
    }

    public virtual void OnMatchPropertiesReceived() {
    }
    #endregion


}
