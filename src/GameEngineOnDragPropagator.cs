/*
 * Forwards Unity drag callbacks to every component in targets, but only once the pointer has moved
 * far enough from where it was pressed. Begin is put off until the first drag event that passes
 * the thresholds, and end is forwarded only if a begin was. beginCalled carries that state from
 * one event to the next.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class GameEngineOnDragPropagator : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public Component[] targets;

	public float threshold = 0;
	public float thresholdHorizonal = 0;
	public float thresholdVertical = 0;

	private bool beginCalled = false;

	/// <summary>
	/// Every threshold above zero must be met. With thresholdHorizonal 20, a 15-pixel sideways move
	/// returns false whatever the other axes did.
	/// </summary>
	private bool IsThresholdReached(PointerEventData eventData)
	{
		if (thresholdHorizonal > 0) 
		{
			if(Math.Abs(eventData.pressPosition.x - eventData.position.x) < thresholdHorizonal) {
				return false;
			}
		}

		if (thresholdVertical > 0) 
		{
			if(Math.Abs(eventData.pressPosition.y - eventData.position.y) < thresholdVertical) {
				return false;
			}
		}

		if (threshold > 0) 
		{
			if(Vector3.Distance(eventData.pressPosition, eventData.position) < threshold) {
				return false;
			}
		}

		return true;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if(IsThresholdReached(eventData) == false) {
			return;
		}

		beginCalled = true;
		foreach (IBeginDragHandler target in targets)
		{
			target.OnBeginDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (beginCalled) {
			foreach (IEndDragHandler target in targets)
			{
				target.OnEndDrag(eventData);
			}
		}
		beginCalled = false;
	}

	public void OnDrag (PointerEventData eventData)
	{
		if(IsThresholdReached(eventData) == false) {
			return;
		}

		if(beginCalled == false) {
			OnBeginDrag(eventData);
		}

		foreach (IDragHandler target in targets) 
		{
			target.OnDrag (eventData);
		}
	}

}
