using System;
using UnityEngine;

// Player definitions.
[Serializable]
public class PlayerDefinition
{
    // Team-level definition.
    [NonSerialized] public TeamDefinition teamDefinition;

    // Player name.
    [NonSerialized] public string playerName_;

    // Player number.
    [NonSerialized] public int no_;

    // Definition list index.
    [NonSerialized] public int index;

    // Instance ID of purchased character.
    [NonSerialized] public string instanceID_;

    // Default number.
    public int defaultNo;

    // Default character size factor.
    public float defaultCharacterSizeFactor;

    // Default character definition.
    public CharacterDefinition defaultCharacterDefinition;

    // Purchased character definition.
    public CharacterDefinition purchasedCharacterDefinition;

    // Initiate a new instance of this class.
    public PlayerDefinition()
    {
    }

    // Get character size factor.
    public float characterSizeFactor
    {
        // A purchased character always gets the fixed factor 1.075; defaultCharacterSizeFactor
        // applies only when no purchase is set.
        get
        {
            // Check for optional purchased character.
            if (purchasedCharacterDefinition)
            {
                // Return purchased character size factor.
                return 1.075f;
            }
            else
                // Return default character size factor.
                return defaultCharacterSizeFactor;
        }
    }

    // Get character definition managing the character in use.
    public CharacterDefinition characterDefinition
    {
        get
        {
            // Check for optional purchased character.
            if (purchasedCharacterDefinition)
                // Return purchased character definition.
                return purchasedCharacterDefinition;
            else
                // Return default character definition.
                return defaultCharacterDefinition;
        }
    }

    // Get player name.
    public string playerName
    {
        // Precedence is an explicit name, then the purchased character's item name, then "Stickman
        // " plus the team's short name. teamDefinition is not serialized, so it must be assigned
        // before this last fallback is reached.
        get
        {
            // Check for blank name.
            if (string.IsNullOrEmpty(playerName_))
                // Check for optional purchased character.
                if (purchasedCharacterDefinition)
                    // Return purchased character name.
                    return purchasedCharacterDefinition.itemName;
                else
                    // Return team-based name.
                    return "Stickman " + teamDefinition.nameShort;
            else
                // Return instance name.
                return playerName_;
        }

        set
        {
            playerName_ = value;
        }
    }
    
    // Get player number.
    public int no
    {
        // Zero means unset, so 0 can never be kept as an explicit number; assigning 0 makes the
        // getter return defaultNo.
        get
        {
            // Check for explicit number.
            if (no_ == 0)
                // Return default number.
                return defaultNo;
            else
                // Return instance number.
                return no_;
        }

        set
        {
            no_ = value;
        }
    }

    // Get assigned item instance ID.
    public string instanceID
    {
        // Null is normalized to an empty string, so callers never see null.
        get
        {
            // Check for blank name.
            if (string.IsNullOrEmpty(instanceID_))
                // Return blank name.
                return string.Empty;
            else
                // Return instance ID.
                return instanceID_;
        }

        // Setting the ID also resolves purchasedCharacterDefinition from the character items, and
        // null or empty clears it. deployedInstances is left unchanged here; Assign and Revoke
        // adjust it.
        set
        {
            instanceID_ = value;

            if (!string.IsNullOrEmpty(instanceID_))
                // Set purchased character definition.
                purchasedCharacterDefinition = (CharacterDefinition)GameEngineSingleton<Items>.Instance.GetItemDefinitionByInstanceID(instanceID_,
                    GameEngineSingleton<Items>.Instance.characterItems);
            else
                // Unset purchased character definition.
                purchasedCharacterDefinition = null;
        }
    }

    // Get a value indicating whether team player is using purchased character.
    public bool IsPurchased()
    {
        // Check for optional purchased character.
        if (purchasedCharacterDefinition)
            // Return true.
            return true;

        // Return false.
        return false;
    }

    // Revoke purchase.
    public void Revoke()
    {
        // Check for purchase.
        if (IsPurchased())
        {
            // Update deployed instances.
            purchasedCharacterDefinition.deployedInstances--;

            // Consume item.
            string itemName = purchasedCharacterDefinition.itemName;
            GameEngineSingleton<PlayerAccount>.Instance.ConsumeItem(purchasedCharacterDefinition.instances[0],
                null, (GameEnginePlayerAccountError error) => Debug.LogError("Failed to revoke character " + itemName));

            // Clear player character assignment.
            instanceID = null;
        }
    }

    // Assign to player.
    public void Assign(string assignInstanceID)
    {
        // Set instance ID.
        instanceID = assignInstanceID;

        // Update deployed instances.
        if (purchasedCharacterDefinition)
            purchasedCharacterDefinition.deployedInstances++;
    }

    // Set name and number to defaults.
    public void SetNameDefaults()
    {
        // Set.
        playerName_ = string.Empty;
        // An empty name and a zero number make the getters fall back to the purchased or default
        // values.
        no_ = 0;
    }
}
