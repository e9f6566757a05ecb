/*
 * Binds one store item to a shop entry in the UI and keeps that entry's labels, images, sales
 * badges, visibility and focus in step with it. SetStoreItem is the entry point: it stores the
 * item, refreshes the visuals, shows or hides the entry, then refreshes the sales texts.
 * UpdateRepresentation and UpdateSalesText read storeItem without a null check, so they need
 * SetStoreItem to have run first. Focus is shared with other UI through the GameEngineInput
 * singleton's selectedGameObject. Several virtual methods are empty here so that subclasses can
 * fill them in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GameEngineShopItem : GameEngineFocusableSelect
{
    [HeaderAttribute("Representation")]
    public Image imagePreview;
    public Text labelName;
    public Text labelDescription;
    public Text labelImageText;
    public Image imageBackround;

    [HeaderAttribute("Sales representation")]
    public Text labelSalesText;
    public RectTransform panelSalesText;
    public Text labelSalesText2;
    public RectTransform panelSalesText2;

    [HeaderAttribute("Usable count")]
    public Text labelUsageLeft;
    public bool showEmptyUsage = false;

    [HeaderAttribute("Item info panel")]
    public RectTransform panelInfo;

    public Button buttonForFocusNavigation;
    public Button buttonAction;

    [HideInInspector]
    public GameEngineStoreItem storeItem;
    [HideInInspector]
    public GameEngineShopItemInterface shopInterface;

    public delegate void onUpdateDelegate();
    /// <summary>
    /// Invoked by UpdateAllItems only when something has subscribed.
    /// </summary>
    public onUpdateDelegate onUpdate;

    public virtual void Awake()
    {
        // The info panel starts hidden so that OnInfoClicked's first click opens it.
        if (panelInfo != null)
        {
            panelInfo.gameObject.SetActive(false);
        }
    }

    public virtual void UpdateRepresentation()
    {
        if (imageBackround != null)
        {
            // The colour is always replaced, but the sprite only when the definition supplies one,
            // so a null background sprite keeps whatever sprite the image already had.
            imageBackround.color = storeItem.itemDefinition.itemNodeColorOverride;

            if (storeItem.itemDefinition.itemSpriteBackground != null)
            {
                imageBackround.sprite = storeItem.itemDefinition.itemSpriteBackground;
            }
        }

        if (labelName != null)
        {
            labelName.text = storeItem.itemDefinition.itemName.ToUpper();
        }

        if (labelDescription != null)
        {
            labelDescription.text = storeItem.itemDefinition.itemDescription;
            // An empty description stays hidden even when showItemDescriptionInShop is true;
            // otherwise that flag alone decides.
            if(string.IsNullOrEmpty(labelDescription.text))
            {
                labelDescription.gameObject.SetActive(false);
            }
            else
            {
                labelDescription.gameObject.SetActive(storeItem.itemDefinition.showItemDescriptionInShop);
            }
        }

        if (labelImageText != null)
        {
            // The image text is hidden first and turned back on only when the item has both a
            // sprite and a non-empty itemSpriteText. For example, an item with a sprite but no
            // sprite text leaves the label hidden.
            labelImageText.gameObject.SetActive(false);
        }

        // Set the image
        if (storeItem.itemDefinition.itemSprite != null)
        {
            // With no itemSprite the preview keeps its previous sprite and the image-text label
            // stays hidden.
            if (imagePreview != null)
            {
                imagePreview.sprite = storeItem.itemDefinition.itemSprite;
            }

            // Set image text
            if (string.IsNullOrEmpty(storeItem.itemDefinition.itemSpriteText) == false && labelImageText != null)
            {
                labelImageText.text = storeItem.itemDefinition.itemSpriteText;
                labelImageText.color = storeItem.itemDefinition.itemSpriteTextColor;
                labelImageText.gameObject.SetActive(true);
            }
        }
    }

    // Update sales test (if this item has one)
    public virtual void UpdateSalesText()
    {
        if (panelSalesText == null)
        {
            return;
        }

        // The panel is hidden first and shown again only when some non-empty text is found, so an
        // item with no sales text clears the badge left by the previous item.
        panelSalesText.gameObject.SetActive(false);

        // Look where the sales text is stored
        string salesText = string.Empty;

        // Give choise to use the platform setting first
        if(storeItem.itemDefinition.itemCustomStoreData != null && storeItem.itemDefinition.itemCustomStoreData.ContainsKey("SalesText"))
        {
            salesText = storeItem.itemDefinition.itemCustomStoreData["SalesText"].ToString();
        }
        
		// Then override it server settings
        if(storeItem.customData != null && storeItem.customData.ContainsKey("SalesText"))
        {
            // Server customData is read second, so it wins. For example, "A" in the definition and
            // "B" in customData shows "B". An empty value from either source leaves the panel
            // hidden.
            salesText = storeItem.customData["SalesText"].ToString();
        } 

        if(string.IsNullOrEmpty(salesText) == false)
        {
            labelSalesText.text = salesText;
            panelSalesText.gameObject.SetActive(true);
        }

        // The second badge is optional and uses the same precedence, keyed on "SalesText2".
        if(panelSalesText2 != null)
        {
            panelSalesText2.gameObject.SetActive(false);

            // Look where the sales text is stored
            salesText = string.Empty;

            // Give choise to use the platform setting first
            if(storeItem.itemDefinition.itemCustomStoreData != null && storeItem.itemDefinition.itemCustomStoreData.ContainsKey("SalesText2"))
            {
                salesText = storeItem.itemDefinition.itemCustomStoreData["SalesText2"].ToString();
            }
			
			// Then override it server settings
			if(storeItem.customData != null && storeItem.customData.ContainsKey("SalesText2"))
			{
				salesText = storeItem.customData["SalesText2"].ToString();
			} 
			
			if(string.IsNullOrEmpty(salesText) == false)
			{
				labelSalesText2.text = salesText;
				panelSalesText2.gameObject.SetActive(true);
			}               
        }               
    }

    public virtual void SetStoreItem(GameEngineStoreItem storeItem_)
    {
        storeItem = storeItem_;

        // Visuals are refreshed before the visibility decision, so a hidden entry is already up to
        // date when it is later activated.
        UpdateRepresentation();

        // Check if it should be visible
        if(storeItem.itemDefinition.itemIsCloudEnabled && storeItem.itemDefinition.configurationReceived == false)
        {
            // Tell that it should be inactive
            this.gameObject.SetActive(false);
        }
        else
        {
            // Reached for items that are not cloud-enabled, or for cloud-enabled items whose
            // configuration has arrived; cloud-enabled items without it stay inactive.
            this.gameObject.SetActive(true);
        }

        // Update sales text
        UpdateSalesText();
    }

    public override Selectable GetFocusable(bool ifActiveOnly = false)
    {
        if (ifActiveOnly)
        {
            // With ifActiveOnly set, null is returned unless the input's currently selected object
            // is the action button's own object. Without it, the action button is returned as is.
            if (buttonAction == null || GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject != buttonAction.gameObject)
            {
                return null;
            }

            if (GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject != null && GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject.activeSelf)
            {
                return null;
            }
        }

        return buttonAction;
    }

    // Set the new selected UI element set with a device if there is one
    public virtual void UpdateFocusable()
    {
        // The selection is reassigned only when GetFocusable(true) yields a button.
        Selectable focusable = GetFocusable(true);

        if (focusable != null)
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = focusable.gameObject;
        }
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void UpdateActiveState()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void UpdateAllItems()
    {
        // Notifies every subscriber, so one entry can trigger a refresh of the other entries
        // registered on onUpdate.
        if (onUpdate != null)
        {
            onUpdate();
        }
    }

    #region ITEMINFO

    public virtual void OnInfoClicked()
    {
        if (panelInfo == null)
        {
            return;
        }

        // The click sound plays on both open and close, but not when there is no info panel.
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // Show or hide the info
        if (panelInfo.gameObject.activeSelf == false)
        {
            panelInfo.gameObject.SetActive(true);
            // ShowInfoPanel runs after activation and only on opening, so subclasses fill a panel
            // that is already visible.
            ShowInfoPanel();
        }
        else
        {
            panelInfo.gameObject.SetActive(false);
        }
    }

    public virtual void ShowInfoPanel()
    {
        
    }

    #endregion

    #region PURCHASE

    // This is just a handle to process a purchase some way a seperate type of amount is awarded to a player
    public virtual void PurchaseOverride(GameEngineStoreItem storeItem)
    {
    }
    #endregion
}
