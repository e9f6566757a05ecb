/*
 * Item shop menu: a list of category nodes, each opening a shop panel filtered to its categories
 * and store. Awake connects the items panel and each node's button. UpdateCategories sets the
 * badge on each node that has something available. The menu adds and removes its account, re-login
 * and offerwall handlers in pairs across the open and close steps. Purchases and low funds call it
 * back through GameEngineShopItemInterface: a purchase opens the reward popup with text for its
 * category, and too little money opens the out-of-coins popup, which can then jump to the Coins or
 * Cash category.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MenuShop : Menu, GameEngineShopItemInterface
{

    public ShopCategoryOverview shopCategoryOverview;
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
    public GameEngineShopPanel showPanelItems;
    public Menu menuGameModeSelect;
    public Menu menuMain;
    public Text labelHeader;
    public Text labelHeaderSmall;
    public Button buttonBack;
    public GameEngineShopCategoryPanel prefabCategoryItem;
    public ShopCategoryNode selectedCategoryNode;
    public Dialog prefabDialog;

    public float fadeNodesDelay = 0.03f;
    public float fadeNodesTime = 0.2f;

    public override void Awake()
    {
        base.Awake();

        // The items panel reports purchases and funds problems back to this menu through its
        // interface.
        showPanelItems.menuManager = menuManager;
        showPanelItems.menuShopInterface = this;

        showPanelItems.onItemsChanged = OnItemsChanged;

        foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
        {
            Button button = node.GetComponent<Button>();
            // Each listener keeps its own node, so a click opens the category of that button.
            button.onClick.AddListener(() =>
            {
                GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
                ShowCategoryFromNode(node);
            });
        }
    }

    /// <summary>
    /// Badges are hidden first and shown again if the player can buy something in the node's store
    /// with cash virtual currency, or if any listed item has availableInSeconds of 0.
    /// </summary>
    public void UpdateCategories()
    {
        foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
        {
            if (node.panelItemsAvailable != null)
            {
                node.panelItemsAvailable.gameObject.SetActive(false);

                // A list with one store ID is built because the account check takes a list.
                List<string> storeIDs = new List<string>();

                storeIDs.Add(node.storeID);
                if (GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency(storeIDs))
                {
                    node.panelItemsAvailable.gameObject.SetActive(true);
                }

                if (node.itemsForAvailableSign != null)
                {
                    foreach (GameEngineItemDefinition item in node.itemsForAvailableSign)
                    {
                        if (item.availableInSeconds == 0)
                        {
                            node.panelItemsAvailable.gameObject.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// The header is set from the node before the panel is rebuilt. UpdateCategories runs last so
    /// the badges show the state after the rebuild.
    /// </summary>
    public void ShowCategoryFromNode(ShopCategoryNode node)
    {
        node.shopPanel.gameObject.SetActive(true);

        labelHeader.text = node.headerText;
        labelHeaderSmall.text = node.headerTextSmall;

        selectedCategoryNode = node;

        node.shopPanel.SelectStore(node.storeID);
        node.shopPanel.Rebuild(node.categories, true);

        UpdateCategories();
    }

    public void ShowCategoryFor(string category)
    {
        // Check if we have a shopPanel for this cat, if yes then show it
        foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
        {
            // Uses the first node whose comma-separated categories include the one asked for. If
            // none match, nothing opens.
            if (GameEngineMisc.CommaSeparatedStringMatches(node.categories, category))
            {
                ShowCategoryFromNode(node);
                return;
            }
        }
    }

    public void ShowCurrency(string currency, string subHeaderText = null)
    {
        // "CN" opens Coins and "CA" opens Cash. Any other code changes no category, but the
        // subheader is still set.
        if (currency == "CN")
        {
            ShowCategoryFor("Coins");
        }
        else if (currency == "CA")
        {
            ShowCategoryFor("Cash");
        }

        // The subheader is set after ShowCategoryFor, because that call writes the node's own
        // small header first.
        if (subHeaderText != null)
        {
            labelHeaderSmall.text = subHeaderText;
        }
    }

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();
        // The shop always opens on the CharacterPack category.
        ShowCategoryFor("CharacterPack");
    }

    public override void OnMenuOpen()
    {
        GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.OpenedRewardMenu, null);

        base.OnMenuOpen();


        // The offerwall handler is added here and removed in OnMenuClose. The account handler is
        // added in OnMenuOpened and also removed in OnMenuClose. The re-login handler is added in
        // OnMenuOpened and removed in OnMenuClosing.
        GameEngineAds.OnHideOfferwall += OnWillHideOfferwall;
    }

    public override void OnMenuClose()
    {
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= OnAccountInfoUpdated;
        GameEngineAds.OnHideOfferwall -= OnWillHideOfferwall;

        base.OnMenuClose();
    }

    public override void OnMenuClosed()
    {
        showPanelItems.Clean();
        base.OnMenuClosed();
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();

        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    public void OnReLoginRequired()
    {
        // Only logs in again while this shop is the menu on top and no spinner is showing.
        if (IsOpen && menuManager.CurrentMenu == this && !spinnerActive)
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuMain);
        }
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += OnAccountInfoUpdated;
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;

        notificationsEnabled = true;

    }

    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();

        // Range with ints returns 0 to 99, so 5 of the 100 values go back: 5 percent per call.
        if (UnityEngine.Random.Range(0, 100) < 5)
        {
            OnBackClicked();
        }
    }
    public void OnAccountInfoUpdated()
    {
        showPanelItems.UpdateItems();
        UpdateCategories();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void SimulateReward(int type)
    {
    }

    public void OnItemsChanged()
    {
        // When the items panel is hidden, navigation and badges are left as they are.
        if (!showPanelItems.isActiveAndEnabled)
        {
            return;
        }

        showPanelItems.RebuildNavigation();


        // Pressing down from any category node goes to item 0.
        foreach (Transform t in shopCategoryOverview.transform)
        {
            ShopCategoryNode node = t.GetComponent<ShopCategoryNode>();

            if (node != null)
            {
                showPanelItems.scrollView.SetNavigationDown(node.transform, 0);
            }
        }

        if (selectedCategoryNode != null)
        {
            // Math.Min allows for fewer than three items. With 2 items, only those 2 get an up
            // link to the selected category.
            for (int i = 0; i < Math.Min(3, showPanelItems.scrollView.content.childCount); ++i)
            {
                showPanelItems.scrollView.SetNavigationUp(showPanelItems.scrollView.content.GetChild(i).transform, selectedCategoryNode.GetComponent<Selectable>());
            }
        }

        UpdateCategories();
    }

    public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
    {
        // The variable is declared before PushMenu, so the callback reads it when it runs. It then
        // finds the button set later in the CharacterPack case, and for other categories it leaves
        // the selection alone.
        RewardButton rewardButton = null;
        menuManager.PushMenu(menuManager.menuRewardPopup, null, () =>
        {
            if (rewardButton != null)
            {
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = rewardButton.gameObject;
            }

        }, null, null);

        switch (item.storeItem.itemDefinition.itemCategory)
        {
            case "Coins":
            case "Cash":
                {
                    menuManager.menuRewardPopup.labelTitle.text = "BALANCE PIMPED!";
                    menuManager.menuRewardPopup.labelDescription.text = "Let's get awesome stuff in the item shop now!";
                    break;
                }
            case "CharacterPack":
                {
                    menuManager.menuRewardPopup.labelTitle.text = "YOU GOT NEW PLAYERS";
                    menuManager.menuRewardPopup.labelDescription.text = "Let's rock the next games!";
                    // The button closes the popup and then opens the team editor on the players
                    // tab.
                    rewardButton = menuManager.menuRewardPopup.AddButton("OPEN TEAM MANAGER", () =>
                    {
                        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
                        menuManager.PopMenu(false);
                        menuManager.ShowMenu(menuManager.menuTeamEditor);
                        menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
                    });
                    break;
                }
            default:
                {

                    menuManager.menuRewardPopup.labelTitle.text = "YOU GOT IT";
                    menuManager.menuRewardPopup.labelDescription.text = "Let's rock the next games!";
                    break;
                }
        }

        // Set before ShowPurchasedItem, which shows the bought item's definition.
        menuManager.menuRewardPopup.enableAnimation = false;
        menuManager.menuRewardPopup.ShowPurchasedItem(item.storeItem.itemDefinition);
    }

    public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
    {
        menuManager.PushMenu(menuOutOfCoinsPopup);
        // Passes the amount still missing. An item costing 500 with a balance of 320 gives 180.
        menuOutOfCoinsPopup.Show(currency, amount - GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(currency), () =>
        {
            // The popup's callback opens the matching currency category with a subheader that says
            // funds were too low.
            if (currency == "CN")
            {
                ShowCurrency(currency, "INSUFFICIENT COINS");
            }
            else if (currency == "CA")
            {
                ShowCurrency(currency, "INSUFFICIENT CASH");
            }
        });
    }

    public Menu ShopItemInterfaceGetShopHostingMenu()
    {
        return this;
    }

    public void OnWillHideOfferwall()
    {
        if (!IsOpen)
        {
            return;
        }

        // The free-offers notice only appears while the global menu manager's current menu is
        // menuItems.
        if (GameEngineMenuManager.menuManager.CurrentMenu != GameEngineMenuManager.menuManager.menuItems)
        {
            return;
        }

        // A dialog with only the left "GOT IT" button, which is also selected first and used as
        // the close action.
        Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text = "FREE OFFERS";
        dialog.labelButtonLeft.text = "GOT IT";
        dialog.labelTitle.text = "It might take up to 15 minutes to receive your reward when completing a free offer. You will get notified once your reward is ready";
        dialog.panelButtonRight.gameObject.SetActive(false);
        dialog.onRightButton = null;
        dialog.initialSelectedGameObject = dialog.panelButtonLeft;
        dialog.onCloseIsLeft = true;

        if (GameEngineMenuManager.menuManager.CurrentMenu == GameEngineMenuManager.menuManager.menuItems && GameEngineMenuManager.menuManager.menuItems.IsOpen)
        {
            GameEngineMenuManager.menuManager.PushMenu(dialog);
        }
    }
}
