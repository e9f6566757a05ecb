/*
 * Fills one news row from a player-account notification and hands clicks to whatever callback the
 * owner set. SetNotification prefers the message-center fields over the general ones for its text.
 * It takes an image from the popup's named sprites, lets a downloaded texture override it, and
 * shows the unread marker from the read state.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsEntry : MonoBehaviour
{
	/// <summary>
	/// Invoked after the click sound; if it is left null, a click only plays the sound.
	/// </summary>
	public System.Action onClicked;

	public Text labelTitle;
	public Text labelMessage;
	public Image image;
	public Image imageNew;
	
	public GameEnginePlayerAccountNotification notification;

	public void OnClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		if (onClicked != null)
		{
			onClicked();
		}
	}
	
	public void SetNotification(GameEnginePlayerAccountNotification _notification, MenuNotificationPopup popup)
	{
		notification = _notification;

		string title = string.Empty;
		string header = string.Empty;
		
		header = notification.MessageCenterHeader;
		if (string.IsNullOrEmpty(header))
		{
			header = notification.TopHeader;
		}
		
		title = notification.MessageCenterTitle;
		if (string.IsNullOrEmpty(title))
		{
			title = notification.Title;
		}		
		
		if (!string.IsNullOrEmpty(header) && !string.IsNullOrEmpty(title))
		{
			// When both parts are present, header "EVENT" and title "Double coins" give "EVENT -
			// Double coins".
			labelTitle.text = string.Empty + header + " - " + title;
		}
		else if (!string.IsNullOrEmpty(header))
		{
			labelTitle.text = string.Empty + header;
		}
		else if (!string.IsNullOrEmpty(title))
		{
			labelTitle.text = string.Empty + title;
		}	
		else
		{
			labelTitle.text = "NEWS";
		}
		
		labelMessage.text = notification.MessageCenterText;
		if (string.IsNullOrEmpty(labelMessage.text))
		{
			labelMessage.text = notification.Message;
		}
		
		if (string.IsNullOrEmpty(labelMessage.text))
		{
			labelMessage.gameObject.SetActive(false);
		}
		else
		{
			labelMessage.gameObject.SetActive(true);
		}
		
		// Reset to a transparent blank so a later call on the same row keeps no picture from an
		// earlier notification when nothing matches.
		image.sprite = null;
		image.color = new Color32(0, 0, 0, 0);
		
		foreach(MenuTitleNewsImages imageEntry in popup.images)
		{
			if (imageEntry.name == notification.Image)
			{
				image.sprite = imageEntry.sprite;	
				image.color = new Color32(255, 255, 255, 255);
				break;
			}
		}	
		
		// A texture overrides any popup sprite chosen above; if Sprite.Create throws, the earlier
		// sprite or the blank stays.
		if (notification.texture != null)
		{
			// texture to sprite
			try 
			{
				image.sprite = Sprite.Create(notification.texture, new Rect(0, 0, notification.texture.width, notification.texture.height), new Vector2(0.5f, 0.5f));
			}
			catch (System.Exception)
			{
			}
			
			if (image.sprite != null)
			{		
				image.color = new Color32(255, 255, 255, 255);
			}
		}
		
		imageNew.gameObject.SetActive(notification.IsRead() == false);
	}
}
