/*
 * Lets the player pick a kit from teamDefinition.materialDresses with buttons or horizontal
 * swipes. Each pick applies the material to the preview character and moves the page indicator.
 * SetSelectedDress starts from a given material and falls back to index 0. NextDress and PrevDress
 * step from the current selection with wraparound. SetColor separately tints the shirt, pants and
 * socks materials of any character.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class ChangeDress : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
	public GameEngineAnimatedCharacter character;
	[HideInInspector]
	public TeamDefinition teamDefinition;
	public GameEngineScrollIndicators scrollIndicators;	
	protected bool fastSwipeTimer;
	protected int fastSwipeCounter;
	protected int fastSwipeTarget = 10;
	public int fastSwipeThreshold = 10;
	protected bool fastSwipe;
	
	protected bool startDrag = true;
	protected Vector3 positionOnDragStart = new Vector3();
	protected int pageOnDragStart;
	
	public bool didDrag = false;
	public Material selectedDress;
	
	public void SetDress(int index) {
		scrollIndicators.SetPage(index, teamDefinition.materialDresses.Length);
		character.meshRenderer.material = teamDefinition.materialDresses[index];
		selectedDress = teamDefinition.materialDresses[index];		
	}

	public static void SetColor(GameEngineAnimatedCharacter animatedCharacter, Color colPants, Color colShirt, Color colSocks, bool isGoalie) {
		// Goalies with at least five materials use slots 2..4, others slots 1..3, in shirt, pants,
		// socks order.
		int materialOffset = isGoalie && (animatedCharacter.meshRenderer.materials.GetUpperBound(0) >= 4) ? 2 : 1;
		
		// Pure black is replaced with dark grey for each part.
		if (colShirt == Color.black)
			colShirt = new Color(0.3f, 0.3f, 0.3f);
		
		if (colPants == Color.black)
			colPants = new Color(0.2f, 0.2f, 0.2f);
		
		if (colSocks == Color.black)
			colSocks = new Color(0.3f, 0.3f, 0.3f);
	
		animatedCharacter.meshRenderer.materials[materialOffset + 0].color = colShirt;
		animatedCharacter.meshRenderer.materials[materialOffset + 1].color = colPants;
		animatedCharacter.meshRenderer.materials[materialOffset + 2].color = colSocks;

	}

	public void Awake() {
		scrollIndicators.SetPage(0, 0);
	}
	
	public void SetSelectedDress(Material material) {
		selectedDress = material;
		for (int i = 0; i < teamDefinition.materialDresses.Length; ++i) {
			if (teamDefinition.materialDresses[i] == selectedDress) {
				SetDress(i);
				return;
			}
		}
		SetDress(0);
	}
	
	public void NextDress() {		
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		// If selectedDress is not in the list, nothing changes; PrevDress behaves the same.
		for (int i = 0; i < teamDefinition.materialDresses.Length; ++i) {
			if (teamDefinition.materialDresses[i] == selectedDress) {
				if (i == teamDefinition.materialDresses.Length - 1)
					SetDress(0);
				else
					SetDress(i + 1);
				return;
			}
		}
	}
	
	public void PrevDress() {		
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		for (int i = 0; i < teamDefinition.materialDresses.Length; ++i) {
			if (teamDefinition.materialDresses[i] == selectedDress) {
				if (i > 0)
					SetDress(i - 1);
				else
					SetDress(teamDefinition.materialDresses.Length - 1);
				return;
			}
		}
	}
	
	
	#region IBeginDragHandler implementation

	public void OnBeginDrag (PointerEventData eventData)
	{		
		fastSwipeCounter = 0;
		fastSwipeTimer = true;		
		
		positionOnDragStart = eventData.position;
	}

	#endregion
	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData eventData)
	{
		// Rearms OnDrag, so the next drag records a new start point.
		startDrag = true;
		float	drag = 0;
		// A positive value means the pointer moved left, which selects the next dress.
		drag = positionOnDragStart.x - eventData.position.x;
		
		fastSwipe = false;
		fastSwipeTimer = false;
		
        if(fastSwipeCounter <= this.fastSwipeTarget)
			if (System.Math.Abs(drag) > fastSwipeThreshold) {
				fastSwipe = true;
			}
		
		if (fastSwipe) {
			if (drag > 0) {
				NextDress();
			} else {
				PrevDress();
			}
		}
	}
	#endregion
	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		// OnBeginDrag also runs here on the first drag event after each release, so the start
		// point is recorded there.
		if (startDrag) {
			this.OnBeginDrag(eventData);
			startDrag = false;
		}
	}

	#endregion

}
