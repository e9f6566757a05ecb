/*
 * Holds one shop button's hint label and price display, and on Awake caches its own Image and
 * CanvasGroup for fading.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemPurchasableButton : MonoBehaviour
{
	[HideInInspector]
	public Image image;
	
	public Text labelHint;
	
	public GameEnginePlayerAccountCurrencyLabelRepresentation price;
	
	[HideInInspector]
	public CanvasGroup canvasGroup;

	public void Awake()
	{
		image = GetComponent<Image>();
		canvasGroup = GetComponent<CanvasGroup>();
	}
}
