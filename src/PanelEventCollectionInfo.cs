/*
 * Copies an event collection's name and info text into two labels and keeps the collection.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelEventCollectionInfo : MonoBehaviour
{
	public Text labelCollectionName;
	public Text labelCollectionInfo;
	
	public EventCollection eventCollection;

	public void SetEventCollection(EventCollection _eventCollection)
	{
		eventCollection = _eventCollection;
		
		labelCollectionName.text = eventCollection.Name;
		
		labelCollectionInfo.text = eventCollection.Info;
	}
}
