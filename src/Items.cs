/*
 * Builds the item registry on Awake by passing every definition list of the GameProfile singleton
 * to AddItem, in this order: in-app items, rewards, game modes, trophies, seasons, characters,
 * character packs. Character definitions are also kept in characterItems for separate access.
 */
using System.Collections.Generic;
using UnityEngine;

public class Items : GameEngineItems<Items>
{
    public List<GameEngineItemDefinition> characterItems;

    public override void Awake()
    {
        // Base setup runs first, so it is in place before any AddItem call.
        base.Awake();

        // Made afresh on each Awake, so entries from earlier calls are dropped.
        characterItems = new List<GameEngineItemDefinition>();

        foreach (GameEngineItemDefinition inAppItemDefinition in GameEngineSingleton<GameProfile>.Instance.inappDefinitions)
        {
            AddItem(inAppItemDefinition);
        }

        foreach (GameEngineItemDefinition itemDefinition in GameEngineSingleton<GameProfile>.Instance.rewardDefinitions)
        {
            AddItem(itemDefinition);
        }

        // The typed loop variable casts each element, so an element of another type throws
        // InvalidCastException.
        foreach (GameModeDefinition itemDefinition in GameEngineSingleton<GameProfile>.Instance.gameModeDefinitions)
        {
            AddItem(itemDefinition);
        }

        foreach (TrophyDefinition trophyDefinition in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
        {
            AddItem(trophyDefinition);
        }

        foreach(DivisionDefinition seasonDefinition in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            AddItem(seasonDefinition);
        }

        foreach (CharacterDefinition itemDefinition in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
        {
            AddItem(itemDefinition);
            // Only characters also go into this list; character packs are registered but not
            // listed here.
            characterItems.Add(itemDefinition);
        }

        foreach (ItemDefinition characterPackDefinition in GameEngineSingleton<GameProfile>.Instance.characterPackDefinitions)
        {
            AddItem(characterPackDefinition);
        }
    }
}
