using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the image and label for one purchased offer entry.
/// </summary>
public class OfferPurchasedNode : MonoBehaviour {

	public Image image;

	public Text label;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
