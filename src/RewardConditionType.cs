/// <summary>
/// Events that count towards a reward condition (Items.AccountForReward).
/// </summary>
public enum RewardConditionType
{
    GamesPlayed,
    OpenedRewardMenu,
    TutorialPlayed
}
