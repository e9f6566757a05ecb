/*
 * Scrolls the attached ScrollRect vertically while the configured scroll-up or scroll-down input
 * buttons are held.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security;

public class ScrollRectController : MonoBehaviour
{
	public float speed;
	
	
	private ScrollRect scrollRect;
	public string scrollUp = "UIScrollUp";
	public string scrollDown = "UIScrollDown";
	
	void Start()
	{
		scrollRect = GetComponent<ScrollRect>();
	}
	
	void Update()
	{
		if (GameEngineSingleton<GameEngineInput>.Instance.GetButton(scrollUp, -1))
		{
			// Scaled by frame time, so speed is in normalized position per second; a speed of 1
			// covers the full length in one second.
			scrollRect.verticalNormalizedPosition += Time.deltaTime * speed;
		}

		if (GameEngineSingleton<GameEngineInput>.Instance.GetButton(scrollDown, -1))
		{
			scrollRect.verticalNormalizedPosition -= Time.deltaTime * speed;
		}
	}	
}//EOC
