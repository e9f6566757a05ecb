/*
 * Holds one reward's display text, id, currency amounts, item ids, and its linked item instance
 * and definition.
 */
using System.Collections.Generic;

public class GameEnginePlayerAccountReward
{
    public string Title;
    public string Description;
    public string Button;
    public string Id;
    public Dictionary<string, uint> Currency;
    public List<string> Items;
    public GameEngineItemInstance itemInstance;
    public GameEngineRewardItem itemDefinition;
}
