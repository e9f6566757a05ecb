/// <summary>
/// Reward popup entry for a won division; RewardDivision reads its division's won text.
/// </summary>
public class RewardPopupDivision : GameEngineRewardPopupNode
{
}
