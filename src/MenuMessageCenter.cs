/*
 * Lists the player account's message-center notifications as clickable entries in a scroll view
 * each time the menu opens, and links controller navigation between the back button and the first
 * entry. Clicking an entry pushes the notification popup and shows that notification there. When a
 * menu is popped, each entry gets its stored notification again so its display can refresh.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class MenuMessageCenter : Menu
{
	public NewsEntry prefabNewsEntry;
	public GameEngineScrollView scrollView;
	public ScrollRect scrollRect;
	public Button buttonBack;
	public Text labelNoNews;

	public MenuMessageCenter()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();

		Rebuild();
	}

	public virtual void Rebuild()
	{
		labelNoNews.gameObject.SetActive(true);

		buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(null);

		// Old entries are removed first, so reopening the menu does not stack a second copy of the
		// list.
		GameEngineMisc.DestroyChildGameObjects(scrollRect.content.transform, true, true, true);

		List<GameEnginePlayerAccountNotification> notifications = GameEngineSingleton<PlayerAccount>.Instance.GetMessageCenterNotifications();

		foreach (GameEnginePlayerAccountNotification notification in notifications)
		{
			NewsEntry newsEntry = Instantiate(prefabNewsEntry.gameObject, Vector3.zero, Quaternion.identity).GetComponent<NewsEntry>();

			newsEntry.SetNotification(notification, menuManager.menuNotificationPopup);

			newsEntry.transform.SetParent(scrollRect.content, false);

			// The foreach variable is fresh on each pass, so each entry's handler opens its own
			// notification.
			newsEntry.onClicked += delegate()
			{
				menuManager.PushMenu(menuManager.menuNotificationPopup);

				this.menuManager.menuNotificationPopup.ShowNotification(notification);
			};
		}

		this.scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, true);

		// With entries, down from back reaches the first entry and up returns; with none, back's
		// down link stays cleared and the empty label shows.
		if (scrollRect.content.childCount > 0)
		{
			buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(scrollRect.content.GetChild(0).GetComponent<Selectable>());

			scrollRect.content.GetChild(0).GetComponent<GameEngineFocusable>().SetNavigationUp(buttonBack);

			labelNoNews.gameObject.SetActive(false);
		}
		else
		{
			labelNoNews.gameObject.SetActive(true);
		}
	}

	public override void OnMenuClose()
	{
		base.OnMenuClose();
	}

	public override void Update()
	{
	}

	public override void OnMenuPoped(GameEngineMenu menu)
	{
		base.OnMenuPoped(menu);

		// Reapplies each entry's stored notification alongside the popup.
		foreach(Transform child in scrollRect.content)
		{
			NewsEntry newsEntry = child.GetComponent<NewsEntry>();

			newsEntry.SetNotification(newsEntry.notification, menuManager.menuNotificationPopup);
		}
	}

	/// <summary>
	/// Back and home differ only in the click flag and the target: the previous menu or the
	/// game-mode menu.
	/// </summary>
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

		menuManager.BackMenu();
	}

	public void OnHomeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

		menuManager.ShowMenu(menuManager.menuGameMode);
	}
}
