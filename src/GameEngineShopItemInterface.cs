/// <summary>
/// The menu that hosts shop items: items ask it for the menu that shows spinners and tell it about
/// purchases and missing funds.
/// </summary>
public interface GameEngineShopItemInterface
{
    Menu ShopItemInterfaceGetShopHostingMenu();
    void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item);
    void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currencyId, int price);
}
