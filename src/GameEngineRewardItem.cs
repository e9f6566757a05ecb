using UnityEngine;

/// <summary>
/// Item definition that can come as a reward; the reward popup lets it adjust its texts and
/// buttons and tells it when the reward was consumed.
/// </summary>
[System.Serializable]
public class GameEngineRewardItem : GameEngineItemDefinition
{
    public virtual void SetMetadata(GameEngineRewardPopup popup)
    {
    }

    public virtual void OnConsumedReward(GameEngineRewardPopup popup, GameEnginePlayerAccountReward reward)
    {
    }
}
