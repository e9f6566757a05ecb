/*
 * Keeps the game's item definitions in a list and each rewardable item's progress count in the
 * storage plist under "RewardValue_" plus the item id. It also tracks attribute ranges per item
 * class. Awake must run before AddItem, since it creates the list and the dictionary.
 * AccountForReward raises the counts of matching locked items and saves storage once per call. An
 * item that reaches its requirement goes to UnlockByReward, which marks it, caches the unlock,
 * requests a server grant when the player is logged in, and raises onItemUnlockedByReward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of every item definition of the game: lookups by id and instance id, reward
/// conditions and the min/max range of each item attribute.
/// </summary>
public class GameEngineItems<T> : GameEngineSingleton<T> where T : GameEngineSingleton<T>
{
    public List<GameEngineItemDefinition> items;
    public bool isNewRewardAvailable;

    public event Action<GameEngineItemDefinition> onItemUnlockedByReward;

    /// <summary>
    /// Keyed by runtime class name and attribute name, as built by MinMaxKey.
    /// </summary>
    Dictionary<string, GameEngineItemAttributeMinMax> minMax;

    /// <summary>
    /// An override that skips this base call leaves items and minMax null, so AddItem and
    /// UpdateMinMax would throw.
    /// </summary>
    public virtual void Awake()
    {
        items = new List<GameEngineItemDefinition>();
        minMax = new Dictionary<string, GameEngineItemAttributeMinMax>();
    }

    public void AddItem(GameEngineItemDefinition item)
    {
        items.Add(item);
        // The stored count, or 0 when none was saved, goes to Sync after InitItem.
        item.InitItem();

        // Reward progress is kept in the local storage between sessions.
        item.Sync(GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(RewardValueKey(item), 0));
    }

    /// <summary>
    /// A linear search, so the first of duplicate ids wins. Returns null when nothing matches.
    /// </summary>
    public GameEngineItemDefinition GetItemDefinitionByID(string id)
    {
        foreach (GameEngineItemDefinition item in items)
        {
            if (item.itemID == id)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the list passed in rather than items, and returns the definition owning the first
    /// instance with that id.
    /// </summary>
    public GameEngineItemDefinition GetItemDefinitionByInstanceID(string instanceId, List<GameEngineItemDefinition> list)
    {
        foreach (GameEngineItemDefinition item in list)
        {
            foreach (GameEngineItemInstance instance in item.instances)
            {
                if (instance.instanceId == instanceId)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Counts one event of the given type for every rewardable item that is still locked; an item
    /// whose count reaches the required value is unlocked.
    /// </summary>
    public void AccountForReward(RewardConditionType type, object arg)
    {
        GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;

        foreach (GameEngineItemDefinition item in items)
        {
            if (item.itemType != GameEngineItemDefinition.ItemType.Rewardable || item.rewardCondition.rewardConditionType != type)
            {
                continue;
            }

            // An item that is already unlocked, or was unlocked earlier this session, stops
            // counting.
            if (item.unlockedOrOfflineCacheUnlocked || item.rewardUnlockedInThisSession)
            {
                continue;
            }

            item.rewardCondition.valueCurrent++;
            // The count is written before the unlock check. Example: required 3, stored 2. This
            // event makes 3, which is saved, and the item unlocks.
            plist.setInt(RewardValueKey(item), item.rewardCondition.valueCurrent);

            if (item.rewardCondition.valueCurrent >= item.rewardCondition.valueRequired)
            {
                UnlockByReward(item);
            }
        }

        // Runs even when no item matched the type.
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    void UnlockByReward(GameEngineItemDefinition item)
    {
        Debug.Log("GameEngineItems: reward unlocked " + item.itemID);

        // Blocks further counting this session whether or not the grant below succeeds.
        item.rewardUnlockedInThisSession = true;
        item.SetCacheUnlockForOffline();
        isNewRewardAvailable = true;

        // The server grants the instance; a player who is not logged in gets it on the next count.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            // The success result is ignored; a failure is only logged.
            GameEngineSingleton<PlayerAccount>.Instance.GrantItem(item,
                (GameEnginePlayerAccountGrantItemResult result) => { },
                (GameEnginePlayerAccountError error) => Debug.LogError("GameEngineItems: grant of reward " + item.itemID + " failed"));
        }

        if (onItemUnlockedByReward != null)
        {
            onItemUnlockedByReward(item);
        }
    }

    public string GetUnlockTextForItem(GameEngineItemDefinition item)
    {
        RewardCondition condition = item.rewardCondition;

        // Min caps the shown progress. Example: required 5 and current 7 gives "(5/5)". A
        // requirement of 1 shows the text alone.
        if (condition.valueRequired > 1)
        {
            return condition.unlockDescriptionText + " (" + Mathf.Min(condition.valueCurrent, condition.valueRequired) + "/" + condition.valueRequired + ")";
        }

        return condition.unlockDescriptionText;
    }

    /// <summary>
    /// Widens the range of the attribute over all items of the same class.
    /// </summary>
    public void UpdateMinMax(GameEngineItemDefinition item, GameEngineItemAttribute attribute)
    {
        string key = MinMaxKey(item, attribute);
        GameEngineItemAttributeMinMax range;

        if (!minMax.TryGetValue(key, out range))
        {
            range = new GameEngineItemAttributeMinMax();
            minMax[key] = range;
        }

        // Each call can only widen the range from what a new GameEngineItemAttributeMinMax starts
        // with.
        range.min = Mathf.Min(range.min, attribute.value);
        range.max = Mathf.Max(range.max, attribute.value);
    }

    public void GetMinMaxForItemAndAttribute(GameEngineItemDefinition item, GameEngineItemAttribute attribute, out float min, out float max)
    {
        GameEngineItemAttributeMinMax range;

        if (minMax.TryGetValue(MinMaxKey(item, attribute), out range))
        {
            min = range.min;
            max = range.max;
        }
        else
        {
            // An unrecorded attribute falls back to zero up to its own value. Example: value 8
            // gives 0 to 8.
            min = 0;
            max = attribute.value;
        }
    }

    string MinMaxKey(GameEngineItemDefinition item, GameEngineItemAttribute attribute)
    {
        // Items of the same class share one range, while subclasses get separate ones.
        return item.GetType().Name + "." + attribute.name;
    }

    string RewardValueKey(GameEngineItemDefinition item)
    {
        return "RewardValue_" + item.itemID;
    }
}
