/*
 * Wires directional navigation between the active children of a content panel. RebuildNavigation
 * first refreshes focusableNodes from the content's direct children. It then links them as a grid
 * using the GameEngineFlowLayoutGroup column count, or as a vertical list when there is no flow
 * layout. Index-based setters resolve indices through focusableNodes and GetFocusable, then hand
 * off to the Transform overloads, which push the target to each GameEngineFocusable under a node.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameEngineNavigatableContent : MonoBehaviour {

	public RectTransform content;
	/// <summary>
	/// Filled by RebuildFocusableNodesList; the int overloads take positions in this list, which
	/// count active children only, not sibling indices.
	/// </summary>
	[HideInInspector] public List<Transform> focusableNodes; 

	public virtual void Awake () {
		// This only logs, so the component keeps running and RebuildNavigation still reads content
		// later.
		if(content == null) {
			Debug.LogError("Warning: content of GameEngineNavigatableContent not set");
		}
	}
	
	/// <summary>
	/// A GameEngineFocusableSelect on the node takes priority; otherwise the node's own Selectable
	/// is used, or null if it has neither.
	/// </summary>
	public Selectable GetFocusable(Transform rect) {
		GameEngineFocusableSelect focusableSelect = rect.GetComponent<GameEngineFocusableSelect>();
		if (focusableSelect) {
			return focusableSelect.GetFocusable (false);
		}

		return rect.GetComponent<Selectable> ();
	}

	/// <summary>
	/// An out-of-range from or to makes this a silent no-op, and the list branch of
	/// RebuildNavigation relies on that at both ends.
	/// </summary>
	public virtual void SetNavigationDown(int from, int to) {
		if (from < 0 || from >= focusableNodes.Count) {
			return;
		}
		if (to < 0 || to >= focusableNodes.Count) {
			return;
		}
		
		Transform a = focusableNodes[from];
		Transform b = focusableNodes[to];
		
		SetNavigationDown (a, GetFocusable (b));
	}
	
	public virtual void SetNavigationDown(int from, Selectable selectable) {
		if (from < 0 || from >= focusableNodes.Count) {
			return;
		}
		
		Transform a = focusableNodes[from];

		SetNavigationDown (a, selectable);
	}
	
	public virtual void SetNavigationDown(Transform selectable, int to) {
		// The check only accepts a GameEngineFocusable on this very transform, but the call below
		// still updates every one in its children.
		GameEngineFocusable focusable = selectable.GetComponent<GameEngineFocusable>();
		if (focusable == null) {
			return;
		}
		if (to < 0 || to >= focusableNodes.Count) {
			return;
		}

		Transform b = focusableNodes[to];

		SetNavigationDown(focusable.GetComponent<Transform>(), GetFocusable(b));
	}
	
	
	public virtual void SetNavigationUp(int from, int to) {
		if (from < 0 || from >= focusableNodes.Count) {
			return;
		}
		if (to < 0 || to >= focusableNodes.Count) {
			return;
		}
		
		Transform a = focusableNodes[from];
		Transform b = focusableNodes[to];
		
		SetNavigationUp (a, GetFocusable (b));
	}
	
	public virtual void SetNavigationUp(int from, Selectable selectable) {
		if (from < 0 || from >= focusableNodes.Count) {
			return;
		}

		Transform a = focusableNodes[from];

		SetNavigationUp (a, selectable);
	}
	
	public virtual void SetNavigationUp(Selectable selectable, int to) {
		GameEngineFocusable focusable = selectable.GetComponent<GameEngineFocusable>();
		if (focusable == null) {
			return;
		}
		if (to < 0 || to >= focusableNodes.Count) {
			return;
		}
		
		Transform b = focusableNodes[to];
		
		SetNavigationUp(focusable.GetComponent<RectTransform>(), GetFocusable (b));
	}
	
	/// <summary>
	/// GetComponentsInChildren includes rect itself, so a focusable node and its focusable children
	/// all get next.
	/// </summary>
	public virtual void SetNavigationUp(Transform rect, Selectable next) {
		// find focusables
		GameEngineFocusable[] childFocuseables = rect.GetComponentsInChildren<GameEngineFocusable>();
		foreach( GameEngineFocusable child in childFocuseables) {
			child.SetNavigationUp(next);
		}
	}
	
	public virtual void SetNavigationDown(Transform rect, Selectable next) {
		// find focusables
		GameEngineFocusable[] childFocuseables = rect.GetComponentsInChildren<GameEngineFocusable>();
		foreach( GameEngineFocusable child in childFocuseables) {
			child.SetNavigationDown(next);
		}
	}
	
	public virtual void SetNavigationLeft(Transform rect, Selectable next) {
		// find focusables
		GameEngineFocusable[] childFocuseables = rect.GetComponentsInChildren<GameEngineFocusable>();
		foreach( GameEngineFocusable child in childFocuseables) {
			child.SetNavigationLeft(next);
		}
	}
	
	public virtual void SetNavigationRight(Transform rect, Selectable next) {
		// find focusables
		GameEngineFocusable[] childFocuseables = rect.GetComponentsInChildren<GameEngineFocusable>();
		foreach( GameEngineFocusable child in childFocuseables) {
			child.SetNavigationRight(next);
		}
	}
	
	public virtual void RebuildFocusableNodesList() {
		
		focusableNodes = new List<Transform>();

		// Iterating a Transform yields direct children in sibling order; inactive ones are left
		// out and get no navigation links.
		foreach (Transform child in content) {
			if(child.gameObject.activeSelf){
				focusableNodes.Add(child);
			}
		}


	}
	

	public virtual void RebuildNavigation () {
		RebuildFocusableNodesList();

		GameEngineFlowLayoutGroup flowLayout = content.GetComponent<GameEngineFlowLayoutGroup>();

		if (flowLayout != null) {
			int columns = flowLayout.columnCount;
			if (columns > 0) {
				for (int i = 0; i < focusableNodes.Count; i++) {
					// Clamping sends the first row Up to node 0 and the last row Down to the last
					// node: with 7 nodes and 3 columns, node 5 goes Down to 6 and node 2 goes Up
					// to 0.
					SetNavigationUp (focusableNodes[i].transform, GetFocusable (focusableNodes [System.Math.Max (0, i - columns)]));
					SetNavigationDown (focusableNodes[i].transform, GetFocusable (focusableNodes [System.Math.Min (focusableNodes.Count - 1, i + columns)]));

					// With 3 columns, entry 4 has column 1, nextColumn 2 and previousColumn 0, so it
					// links both ways.
					int column = i % columns;
					int nextColumn = (i + 1) % columns;
					int previousColumn = (i - 1) % columns; 

					// nextColumn wraps to 0 at the last column, so Right never jumps to the next row.
					if (nextColumn > column) {
						SetNavigationRight (focusableNodes [i].transform, GetFocusable (focusableNodes [System.Math.Min(focusableNodes.Count-1, i + 1)]));
					}

					if (previousColumn < column) {
						SetNavigationLeft (focusableNodes [i].transform, GetFocusable (focusableNodes [System.Math.Max(0, i - 1)]));
					}
				}
			}
		} else {
			// In a list layout, node 0 gets no Up and the last node gets no Down, because indices
			// -1 and Count fail the range checks.
			for (int i = 0; i < focusableNodes.Count; i++) {
				SetNavigationDown(i, i+1);
				SetNavigationUp(i, i-1);
			}
		}
	}
}
