/// <summary>
/// The game's shop node for a purchasable store item; the behaviour is the engine node's.
/// </summary>
public class ShopItemPurchasable : GameEngineShopItemPurchasable
{
}
