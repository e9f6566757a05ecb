/*
 * Fills a popup from a player-account notification and handles its buttons. ShowNotification marks
 * the notification read, hides the optional parts, then fills the header, title, message and
 * image. Padding next to empty text is dropped, and padding next to filled text is restored from
 * values saved in Awake. The image can come from the item definition, a named sprite or a
 * downloaded texture, with later sources replacing earlier ones. Back on a reward notification
 * runs PerformAction like the action button; other types are completed and the popup is popped.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// ShowNotification matches notification.Image against name to pick the sprite.
/// </summary>
[Serializable]
public class MenuTitleNewsImages {
    public string name;
    public Sprite sprite;
}

/// <summary>
/// ShowNotification plays the clip whose name equals notification.Sound.
/// </summary>
[Serializable]
public class MenuTitleNewsSounds {
    public string name;
    public AudioClip audioClip;
}

public class MenuNotificationPopup : Menu {
    public Text labelAction;
    public Text labelTopHeader;
    public Text labelHeader;
    public Text labelDescription;
    public List<MenuTitleNewsImages> images;
    public List<MenuTitleNewsSounds> sounds;
    public Image image;
    public GameEnginePlayerAccountNotification notification;

    public RectTransform panelActionDesc;
    public Text labelActionDesc;
    public Image imageActionDescCoins;
    public Image imageActionDescCash;
    public Image imageActionDescStrikeThrough;

    public RectTransform panelBundle;
    public Text labelBundle;
    public Image imageBundleCoins;
    public Image imageBundleCash;

    public VerticalLayoutGroup layoutContent;
    /// <summary>
    /// Saved padding, used to restore the top or bottom padding that ShowNotification sets to zero
    /// when a text is empty.
    /// </summary>
    RectOffset layoutContentRectOffset;

    public RectTransform panelBack;
    public RectTransform panelAction;

    public override void Awake () {
		base.Awake();
		// A separate RectOffset is built because ShowNotification edits layoutContent.padding in
		// place, which would otherwise change the saved values too.
		layoutContentRectOffset = new RectOffset(layoutContent.padding.left, layoutContent.padding.right, layoutContent.padding.top, layoutContent.padding.bottom);
	}

    public void ShowNotification(GameEnginePlayerAccountNotification notification_) {
        notification = notification_;
        notification.MarkRead();

        panelBundle.gameObject.SetActive(false);

        panelActionDesc.gameObject.SetActive(false);
        imageActionDescStrikeThrough.gameObject.SetActive(false);

        imageActionDescCash.gameObject.SetActive(false);
        imageActionDescCoins.gameObject.SetActive(false);

        labelTopHeader.text = "NOTIFICATION";
        if (!string.IsNullOrEmpty(notification.TopHeader))
        {
            labelTopHeader.text = notification.TopHeader;
        }

        labelHeader.text = notification.Title;
        if (string.IsNullOrEmpty(labelHeader.text))
        {
            labelHeader.gameObject.SetActive(false);
            layoutContent.padding.top = 0;
        }
        else
        {
            labelHeader.gameObject.SetActive(true);
            layoutContent.padding.top = layoutContentRectOffset.top;
        }

        labelDescription.text = notification.Message;
        if (string.IsNullOrEmpty(labelDescription.text))
        {
            labelDescription.gameObject.SetActive(false);
            layoutContent.padding.bottom = 0;
        }
        else
        {
            labelDescription.gameObject.SetActive(true);
            layoutContent.padding.bottom = layoutContentRectOffset.bottom;
        }

        labelAction.text = notification.ActionLabel;
        image.gameObject.SetActive(false);
        
        if (notification.ItemDefinition != null) {
            image.sprite = notification.ItemDefinition.itemSprite;
            image.gameObject.SetActive(true);
        }

        // The first image entry with a matching name replaces any item sprite.
        if (!string.IsNullOrEmpty(notification.Image)) {
            foreach (MenuTitleNewsImages entryImages in images) {
                if (entryImages.name == notification.Image) {
                    image.sprite = entryImages.sprite;
                    image.gameObject.SetActive(true);
                    break;
                }
            }
        }

        // A texture replaces any sprite chosen above. Errors from Sprite.Create are caught, so
        // creation failure leaves the earlier sprite in place.
        if (notification.texture != null) {
            try {
                Texture2D texture = notification.texture;
                image.sprite = Sprite.Create(notification.texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            catch(System.Exception) {}

            if (image.sprite != null) {
                image.gameObject.SetActive(true);
            }
        }
        
        // Plays only the first sound entry whose name matches.
        if (!string.IsNullOrEmpty(notification.Sound)) {
            foreach (MenuTitleNewsSounds entrySounds in sounds) {
                if (entrySounds.name == notification.Sound) {
                    GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(entrySounds.audioClip);
                    break;
                }
            }
        }
        
        panelBack.gameObject.SetActive(true);
        panelAction.gameObject.SetActive(true);

        // The action button is hidden when it has no label, and the back button when the
        // notification sets HideBack.
        if (string.IsNullOrEmpty(labelAction.text)) {
            panelAction.gameObject.SetActive(false);
        }

        if (notification.HideBack) {
            panelBack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a struck-through earlier price with a coin icon for "CN" or a cash icon for "CA"; any
    /// other code shows no icon.
    /// </summary>
    void ShowOldPrice(string price, string currency) {
        panelActionDesc.gameObject.SetActive(true);
        labelActionDesc.text = price;
        if (currency == "CN") {
            imageActionDescCoins.gameObject.SetActive(true);
        }
        else if (currency == "CA") {
            imageActionDescCash.gameObject.SetActive(true);
        }
        imageActionDescStrikeThrough.gameObject.SetActive(true);
    }

	public override void OnMenuOpen () {
		base.OnMenuOpen();
	}

    public override void OnMenuOpened () {
        base.OnMenuOpened();
    }

    /// <summary>
    /// In autoplay, each update has a 2-in-100 chance of dismissing the popup, since Range(0, 100)
    /// returns 0 to 99.
    /// </summary>
    public override void UpdateAutoplay () {
        base.UpdateAutoplay();
        
        if (UnityEngine.Random.Range(0, 100) < 2) {
            OnBackClicked();
        }
    }
        
    public override void OnMenuClosed () {
        base.OnMenuClosed();
    }

    public void OnBackClicked () {
        // A reward is never just dismissed: Back runs the same action as the action button.
        if (notification.Type == GameEnginePlayerAccountNotification.NotificationType.Reward) {
            PerformAction();
        }
        else {
            if (notification.CanShowInMessageCenter()) {
                // The header is looked up by tag each time, and the message-center animation plays
                // only if the header exists and is active.
                GameObject gameObjectHeader = GameObject.FindGameObjectWithTag("MenuHeader");
                if (gameObjectHeader != null && gameObjectHeader.activeSelf) {
                    MenuHeader menuHeader = gameObjectHeader.GetComponent<MenuHeader>();
                    if (menuHeader != null) {
                        menuHeader.AnimateAddMessageCenter();
                    }
                }
            }

            GameEngineSingleton<GameEngineAudio>.Instance.Click();
            notification.MarkComplete();
            menuManager.PopMenu();
        }
    }

    public void PerformAction () {
        // Currency analytics are reported only when both a reward currency and an analytics name
        // are set.
        if (!string.IsNullOrEmpty(notification.RewardCurrency) && !string.IsNullOrEmpty(notification.AnalyticsName)) {
            GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged(notification.RewardCurrencyValue, notification.RewardCurrency, null, notification.Type.ToString(), notification.AnalyticsName);
        }

        // Each known action pops the popup and then moves on. An unknown action only completes the
        // notification and closes.
        if (notification.Action == "StoreCoin") {
            menuManager.PopMenu(true);
            menuManager.ShowMenu(menuManager.menuItems, null, null, null, null);
            menuManager.menuItems.ShowCurrency("CN");
            notification.MarkComplete(true);
        }
        else if (notification.Action == "StoreCash") {
            menuManager.PopMenu(true);
            menuManager.ShowMenu(menuManager.menuItems, null, null, null, null);
            menuManager.menuItems.ShowCurrency("CA");
            notification.MarkComplete(true);
        }
        else if (notification.Action == "StoreItems") {
            menuManager.PopMenu(true);
            menuManager.ShowMenu(menuManager.menuItems, null, null, null, null);
            menuManager.menuItems.ShowCategoryFor("CharacterPack");
            notification.MarkComplete(true);
        }
        else if (notification.Action == "OpenURL") {
            Application.OpenURL(GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(notification.ActionParam));
            menuManager.PopMenu(false);
            notification.MarkComplete(true);
        }
        else if (notification.Action == "WatchVideo") {
            // If ShowRewardedVideo returns false, the popup closes and the notification is
            // completed with false. When the video callback runs and there is no reward item, a
            // store item priced 0 is bought through PurchaseItem behind a spinner.
            if (!GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(() => {
                menuManager.PopMenu(true);
                notification.MarkComplete(true);
                if (notification.RewardItem == null && notification.StoreItem != null && notification.StoreItem.prices.purchasePrice == 0) {
                    ShowPurchasingSpinner(null);
                    GameEngineSingleton<PlayerAccount>.Instance.PurchaseItem(notification.StoreItem, (result) => {
                        HideSpinner();
                    }, (error) => {
                        HideSpinner();
                    });
                }
            })) {
                menuManager.PopMenu(true);
                notification.MarkComplete(false);
            }
        }
        else if (notification.Action == "LoginUser") {
            menuManager.PopMenu(true);
            menuManager.PushMenu(menuManager.menuLoginZendator, null, null, null, null);
            notification.MarkComplete(true);
        }
        else if (notification.Action == "LinkToFacebook") {
            menuManager.PopMenu(true);
            // Without Facebook SDK support the popup only closes. With it, the login menu is
            // pushed and OnLoginFacebook is called from a PushMenu callback.
            if (!GameEngine.buildConfiguration.isFacebookSDKSupported) {
            }
            else {
                menuManager.PushMenu(menuManager.menuLoginZendator, null, () => {
                    menuManager.menuLoginZendator.OnLoginFacebook();
                }, null, () => {
                });
            }
            notification.MarkComplete(true);
        }
        else {
            notification.MarkComplete(true);
            menuManager.PopMenu(false);
        }
    }

    /// <summary>
    /// Plays a click before PerformAction; the reward path of OnBackClicked plays none.
    /// </summary>
    public void OnActionClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        PerformAction();
    }
}
