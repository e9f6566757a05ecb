/*
 * Loads a sprite from Resources asynchronously into this object's Image, spinning the image while
 * loading. Setting spritePath starts a load; completion assigns the sprite, resets rotation,
 * records the path and fires onCompleted. Assigning sprite directly clears that record, and
 * OnDestroy restores the sprite captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineSpriteResource : MonoBehaviour
{
	[HideInInspector]
	public Image image;
	Sprite originalSprite;
	public System.Action onCompleted;
	public string _spritePath;
	ResourceRequest resourceRequest;
	public bool isLoading;
    public bool animatedRotate = true;
    public float debugTime = 2.0f;
    string loadedSpriteName;
	
	public void Awake()
	{
		image = GetComponent<Image>();
		originalSprite = image.sprite;
	}

	public string spritePath
	{
		set
		{
			_spritePath = value;
			LoadSprite();
		}
	}

	public Sprite sprite
	{
		set
		{
			if(image==null)
			{
				image = GetComponent<Image>();
			}

			image.sprite = value;
			loadedSpriteName = null;
		}
	}


	public void LoadSprite()
    {
		if(image==null)
		{
			image = GetComponent<Image>();
		}

		// A repeat request for the path already shown is skipped.
		if(!string.IsNullOrEmpty(loadedSpriteName) && loadedSpriteName == _spritePath)
		{
			return;
		}
		
		isLoading = true;
		resourceRequest = Resources.LoadAsync<Sprite>(_spritePath);
		resourceRequest.completed+=Completed;
	}

	public void Update()
	{
		if(isLoading && animatedRotate)
		{
			// Turns one full revolution per second about z.
			image.transform.Rotate(new Vector3(0,0,-360 * Time.deltaTime));
		}
	}
	public void Completed(AsyncOperation asyncOperation)
	{
		// Only the newest request applies; an older one that finishes later no longer matches
		// resourceRequest.
		if(asyncOperation == resourceRequest && this != null)
		{
			GetComponent<Image>().sprite = resourceRequest.asset as Sprite;
			resourceRequest = null;
			isLoading = false;
			image.transform.rotation = Quaternion.identity;
			loadedSpriteName = _spritePath;
			onCompleted?.Invoke();
		}
	}

	public void OnDestroy()
    {
		image.sprite = originalSprite;
	}
}
