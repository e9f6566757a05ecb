/*
 * Fills a reward popup from an item definition and responds to animation callbacks: Show writes
 * the name, unlock text and sprite, OnFullyVisible plays a sound, and OnAnimationDone removes the
 * bubble.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardBubble : MonoBehaviour
{
	public Text 					rewardText;
	public Text 					rewardCondition;

	public Image 					rewardImage;
	public GameEngineItemDefinition rewardItem;
	
	public Text 					labelImageText;

	public void Show()
	{
		rewardText.text 		= rewardItem.itemName;
		rewardCondition.text 	= GameEngineSingleton<Items>.Instance.GetUnlockTextForItem(rewardItem);
		rewardImage.sprite 		= rewardItem.itemSprite;

		// The overlay text is hidden first and shown only when the item defines sprite text.
		labelImageText.gameObject.SetActive(false);
		if (!string.IsNullOrEmpty(rewardItem.itemSpriteText))
		{
			labelImageText.text		= rewardItem.itemSpriteText;
			labelImageText.color 	= rewardItem.itemSpriteTextColor;
			labelImageText.gameObject.SetActive(true);
		}
	}
	
	public void OnFullyVisible()
	{
		// Expects an AudioSource on the same GameObject.
		GetComponent<AudioSource>().Play();
	}

	public void OnAnimationDone()
	{
		Destroy(gameObject, 0.1f);
	}
}//EOC
