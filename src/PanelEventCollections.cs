using UnityEngine;

/// <summary>
/// The event collections of the title data as buttons; one is selected at a time, and the online
/// challenges menu shows the events of the selected one.
/// </summary>
public class PanelEventCollections : MonoBehaviour
{
    public MenuOnlineChallenges menuOnlineChallenges;

    public EventCollectionButton prefabEventCollectionButton;

    public RectTransform content;

    public void Rebuild()
    {
        GameEngineMisc.DestroyChildGameObjects(content, true, true, true);

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections != null)
        {
            foreach (EventCollection eventCollection in GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections)
            {
                EventCollectionButton button = Instantiate(prefabEventCollectionButton.gameObject, content, false).GetComponent<EventCollectionButton>();
                button.panelEventCollections = this;
                button.SetEventCollection(eventCollection);
            }
        }

        UpdateEventCollections();
        OnEventCollectionSelectFirstSelectable();
    }

    /// <summary>
    /// Refreshes the time left, the locks and the badges of every button.
    /// </summary>
    public void UpdateEventCollections()
    {
        foreach (Transform child in content)
        {
            child.GetComponent<EventCollectionButton>().UpdateEventCollection();
        }
    }

    public void OnEventCollectionSelect(EventCollectionButton button)
    {
        foreach (Transform child in content)
        {
            EventCollectionButton other = child.GetComponent<EventCollectionButton>();
            other.Select(other == button);
        }

        // Once chosen, a collection is no longer new.
        button.eventCollection.SetNew(false);
        menuOnlineChallenges.ShowEvents(button.eventCollection);
    }

    /// <summary>
    /// Selects the first button that is not locked; with none, no events are shown.
    /// </summary>
    public void OnEventCollectionSelectFirstSelectable()
    {
        foreach (Transform child in content)
        {
            EventCollectionButton button = child.GetComponent<EventCollectionButton>();
            if (button.IsSelectable())
            {
                OnEventCollectionSelect(button);
                return;
            }
        }

        menuOnlineChallenges.ShowEvents(null);
    }
}
