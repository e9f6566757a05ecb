using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that shows what the player just got: a purchased item (with its bundle content) or a
/// reward from the server. Callers push it first and then fill it: texts set between the push and
/// the Show call stay, since opening resets the popup to its scene texts. The rewarded item may
/// change texts and add buttons through SetMetadata, and is told when the reward was consumed,
/// which is when the popup closes.
/// </summary>
public class GameEngineRewardPopup : Menu
{
    [Header("Reward Popup")]
    public Text labelTitle;
    public Text labelDescription;
    public RectTransform listContent;
    public Button buttonDefault;
    public Text labelButtonDefault;
    public RectTransform panelButtons;
    public RewardButton prefabRewardButton;
    public GameEngineRewardPopupNodeCurrency prefabNodeCurrency;

    [Header("Animation")]
    // Reveals the entries one after the other; callers turn it off for a single showing.
    public bool enableAnimation = true;
    public float nodeAnimationDelay = 0.3f;

    private GameEnginePlayerAccountReward reward;
    private List<RewardButton> addedButtons = new List<RewardButton>();
    private Coroutine revealRoutine;

    private string defaultTitle;
    private string defaultDescription;
    private string defaultButtonText;
    private bool defaultEnableAnimation;

    public override void Awake()
    {
        base.Awake();

        defaultTitle = labelTitle.text;
        defaultDescription = labelDescription.text;
        defaultButtonText = labelButtonDefault != null ? labelButtonDefault.text : null;
        defaultEnableAnimation = enableAnimation;
    }

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        Clear();
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();

        if (revealRoutine != null)
        {
            StopCoroutine(revealRoutine);
            revealRoutine = null;
        }

        // Taken before the call, so the item's handler sees the popup without a pending reward.
        GameEnginePlayerAccountReward consumed = reward;
        reward = null;
        if (consumed != null && consumed.itemDefinition != null)
        {
            consumed.itemDefinition.OnConsumedReward(this, consumed);
        }
    }

    void Clear()
    {
        reward = null;
        enableAnimation = defaultEnableAnimation;

        labelTitle.text = defaultTitle;
        labelDescription.text = defaultDescription;
        if (labelButtonDefault != null)
        {
            labelButtonDefault.text = defaultButtonText;
        }

        // Unlinked at once, so a SetMetadata that walks listContent sees only the new entries.
        GameEngineMisc.DestroyChildGameObjects(listContent, true);

        foreach (RewardButton rewardButton in addedButtons)
        {
            if (rewardButton != null)
            {
                Destroy(rewardButton.gameObject);
            }
        }
        addedButtons.Clear();

        buttonDefault.gameObject.SetActive(true);
        initialSelectedGameObject = buttonDefault.gameObject;
    }

    /// <summary>
    /// Shows a purchased item: its own entry, then the currencies and items its bundle holds.
    /// </summary>
    public void ShowPurchasedItem(GameEngineItemDefinition item)
    {
        AddItemNode(item);

        if (item.bundledVirtualCurrencies != null)
        {
            foreach (KeyValuePair<string, uint> currency in item.bundledVirtualCurrencies)
            {
                AddCurrencyNode(currency.Key, (int)currency.Value);
            }
        }

        if (item.bundledItems != null)
        {
            foreach (GameEngineItemDefinition bundledItem in item.bundledItems)
            {
                AddItemNode(bundledItem);
            }
        }

        if (item.audioClipPurchased != null)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(item.audioClipPurchased);
        }

        GameEngineRewardItem rewardItem = item as GameEngineRewardItem;
        if (rewardItem != null)
        {
            rewardItem.SetMetadata(this);
        }

        RevealNodes();
    }

    /// <summary>
    /// Shows a server reward: its texts where it has them, its currencies and its items.
    /// </summary>
    public void ShowReward(GameEnginePlayerAccountReward reward_)
    {
        reward = reward_;

        if (!string.IsNullOrEmpty(reward.Title))
        {
            labelTitle.text = reward.Title;
        }

        if (!string.IsNullOrEmpty(reward.Description))
        {
            labelDescription.text = reward.Description;
        }

        if (!string.IsNullOrEmpty(reward.Button) && labelButtonDefault != null)
        {
            labelButtonDefault.text = reward.Button;
        }

        if (reward.Currency != null)
        {
            foreach (KeyValuePair<string, uint> currency in reward.Currency)
            {
                AddCurrencyNode(currency.Key, (int)currency.Value);
            }
        }

        if (reward.Items != null)
        {
            foreach (string itemID in reward.Items)
            {
                // IDs without a local definition get no entry.
                GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemID);
                if (item != null)
                {
                    AddItemNode(item);
                }
            }
        }

        if (reward.itemDefinition != null)
        {
            reward.itemDefinition.SetMetadata(this);
        }

        RevealNodes();
    }

    public RewardButton AddButton(string label, Action onClick)
    {
        GameObject gob = (GameObject)Instantiate(prefabRewardButton.gameObject, panelButtons, false);
        gob.SetActive(true);

        RewardButton rewardButton = gob.GetComponent<RewardButton>();
        rewardButton.SetButton(label, onClick);
        addedButtons.Add(rewardButton);

        // With the default button hidden, controller focus starts on the added button.
        if (!buttonDefault.gameObject.activeSelf)
        {
            initialSelectedGameObject = rewardButton.button.gameObject;
        }

        return rewardButton;
    }

    // An item without a node prefab gets no entry of its own.
    void AddItemNode(GameEngineItemDefinition item)
    {
        if (item.rewardPopupNodePrefab == null)
        {
            return;
        }

        GameObject gob = (GameObject)Instantiate(item.rewardPopupNodePrefab.gameObject, listContent, false);
        gob.SetActive(true);
        gob.GetComponent<GameEngineRewardPopupNode>().SetItem(item);
    }

    void AddCurrencyNode(string currency, int amount)
    {
        if (amount <= 0)
        {
            return;
        }

        GameObject gob = (GameObject)Instantiate(prefabNodeCurrency.gameObject, listContent, false);
        gob.SetActive(true);
        gob.GetComponent<GameEngineRewardPopupNodeCurrency>().SetCurrency(currency, amount);
    }

    void RevealNodes()
    {
        if (revealRoutine != null)
        {
            StopCoroutine(revealRoutine);
            revealRoutine = null;
        }

        if (!enableAnimation || !gameObject.activeInHierarchy)
        {
            return;
        }

        List<GameObject> nodes = new List<GameObject>();
        foreach (Transform child in listContent)
        {
            child.gameObject.SetActive(false);
            nodes.Add(child.gameObject);
        }
        revealRoutine = StartCoroutine(RevealNodesDelayed(nodes));
    }

    IEnumerator RevealNodesDelayed(List<GameObject> nodes)
    {
        foreach (GameObject node in nodes)
        {
            float wait = nodeAnimationDelay;
            while (wait > 0)
            {
                wait -= Time.deltaTime;
                yield return null;
            }
            if (node != null)
            {
                node.SetActive(true);
            }
        }
        revealRoutine = null;
    }

    public void OnDefaultClicked()
    {
        // Only the front menu reacts, so a second press during the close does nothing.
        if (menuManager.CurrentMenu != this)
        {
            return;
        }
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.PopMenu();
    }

    public void OnBackClicked()
    {
        OnDefaultClicked();
    }
}
