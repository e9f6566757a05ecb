/// <summary>
/// Shop node for a currency pack. The out-of-coins popup passes null when no pack qualifies, and
/// then the node hides.
/// </summary>
public class ShopItemPurchasableCurrency : ShopItemPurchasable
{
    public override void SetStoreItem(GameEngineStoreItem storeItem_)
    {
        if (storeItem_ == null)
        {
            storeItem = null;
            gameObject.SetActive(false);
            return;
        }

        base.SetStoreItem(storeItem_);
    }
}
