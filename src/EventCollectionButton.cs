/*
 * UI button for one event collection in a list. SetEventCollection binds the data and fills the
 * fixed labels. UpdateEventCollection then works out what to show: expired and updating, locked by
 * rank or coins, new, or updated since last play. The active states of the panels double as the
 * button's own state, so IsLocked, HasExpired and IsSelected read them back. Clicks are routed to
 * the owning PanelEventCollections or to its challenges menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EventCollectionButton : MonoBehaviour
{
    public Text					labelEventName;
	public Text					labelEventDetail;    
	public Text					labelEventTime;    
	public Image				imageSelected;
    public EventCollection      eventCollection;
    public PanelEventCollections panelEventCollections;

    public RectTransform panelLocked;    
    public RectTransform panelLockedShutImage;
    public Text labelLockedRank;    
    public GameEnginePlayerAccountCurrencyLabelRepresentation labelLockedCurrency;
    public Image imageSpinner;

    public RectTransform panelNew;
    public RectTransform panelUpdated;
    public Image imageButton;
    public RectTransform panelUpdating;

    public RectTransform panelEventDetails;
    
    public int DEBUG_ForceExpireOffset;

    public void SetEventCollection(EventCollection eventCollection_)
    {
        eventCollection = eventCollection_;
        //editable by Event JSON Editor (availability):
        labelEventName.text = eventCollection.Name;
        labelEventDetail.text = eventCollection.Detail;
        
        imageSelected.gameObject.SetActive(false);
        // imageButton is taken from this object's own Image here, replacing any inspector value;
        // UpdateEventCollection tints it, so SetEventCollection must run first.
        imageButton = GetComponent<Image>();
    }
    public void UpdateEventCollection()
    {
        string timeText;
        // A non-positive time until the next reset, or an expired collection, shows the updating
        // panel and the locked panel without the shut image, so an expired event also counts as
        // locked.
        if (eventCollection.GetTimeUntilExpiration(eventCollection.ResetNext, out timeText) <= 0 || eventCollection.HasExpired() == true)
        {
            panelEventDetails.gameObject.SetActive(false);
            panelUpdating.gameObject.SetActive(true);
            panelLocked.gameObject.SetActive(true);
            panelLockedShutImage.gameObject.SetActive(false);
        }
        else
        {
            labelEventTime.text = timeText;
            panelEventDetails.gameObject.SetActive(true);
            panelUpdating.gameObject.SetActive(false);

            GameEnginePlayerAccountTitleDataEventCollection.LockRule lockRule;
            if (eventCollection.IsLocked(out lockRule))
            {
                panelLocked.gameObject.SetActive(true);
                panelLockedShutImage.gameObject.SetActive(true);
                labelLockedCurrency.gameObject.SetActive(false);
                labelLockedRank.gameObject.SetActive(false);
                // Any family other than Rank or Coins leaves both labels hidden and shows only the
                // shut image.
                switch (lockRule.Family)    //Rank/Currency supported
                {
                    case "Rank":
                        labelLockedRank.gameObject.SetActive(true);
                        labelLockedRank.text = "RANK " + lockRule.Value;
                        break;
                    case "Coins":
                        labelLockedCurrency.gameObject.SetActive(true);
                        labelLockedCurrency.SetVirtualCurrency("CN", lockRule.Value);
                        break;
                }
                labelEventTime.text = string.Empty;
            }
            else
            {
                panelLocked.gameObject.SetActive(false);
            }
        }

        //Dim background image if locked
        if (panelLocked.gameObject.activeSelf == true)
            imageButton.color = new Color(1, 1, 1, 0);
        else
            imageButton.color = new Color(1, 1, 1, 1);

        //if event selected and becomes locked, the select another event:
        if (IsLocked() == true && IsSelected() == true)
            panelEventCollections.OnEventCollectionSelectFirstSelectable();

        //event is new?
        panelNew.gameObject.SetActive(false);
        // IsLocked reads the locked panel set earlier in this same call, so these badges follow
        // the state just computed.
        if (IsLocked() == false && eventCollection.IsDisabled() == false)
        {
            panelNew.gameObject.SetActive(eventCollection.IsNew());
        }

        //Has event been updated (when last played)
        panelUpdated.gameObject.SetActive(false);
        // Updated is only shown when new is not, so the two badges never appear together.
        if(IsLocked() == false && eventCollection.IsDisabled() == false && panelNew.gameObject.activeSelf == false)
        {
            panelUpdated.gameObject.SetActive(eventCollection.IsNewerThanLastPlayedResetTime());
        }
    }
    /// <summary>
    /// Locked state is not stored separately; it is whatever the locked panel currently shows.
    /// </summary>
    public bool IsLocked()
    {
        return panelLocked.gameObject.activeSelf;
    }
    public bool HasExpired()
    {
        return panelUpdating.gameObject.activeSelf;
    }

    public void Update()
    {
        // Turns the spinner by -180 degrees per second about z, a full turn every two seconds,
        // independent of frame rate.
        if (IsLocked()) //spin when locked
            imageSpinner.transform.Rotate(new Vector3(0, 0, -360 * (Time.deltaTime / 2)));
    }
    public bool IsSelectable()
    {
        if (IsLocked())
            return false;
        return true;
    }
    public bool IsSelected()
    {
        return imageSelected.gameObject.activeSelf;
    }
    public void Select(bool select)
    {
        imageSelected.gameObject.SetActive(select);
    }
    public void OnSelect()  //When clicked
    {
        panelEventCollections.OnEventCollectionSelect(this);
    }
    /// <summary>
    /// A click on a locked button opens the collection's info instead of selecting it, and plays no
    /// click sound.
    /// </summary>
    public void OnClicked()
    {
        //when locked
        if (panelLocked.gameObject.activeSelf)
        {
            panelEventCollections.menuOnlineChallenges.OnEventCollectionInfoClicked(eventCollection);
            return;
        }
        //Otherwise select it
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);//of all calls from an event only press is fired! missing event
        OnSelect();
    }
    public void OnInfoClicked()
    {
        panelEventCollections.menuOnlineChallenges.OnEventCollectionInfoClicked(eventCollection);
    }
}
