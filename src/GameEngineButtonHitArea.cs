using UnityEngine;
using UnityEngine.UI;

/// When set transparent, this will capture input in UI where a button is inactive.

public class GameEngineButtonHitArea : Graphic {
	protected override void OnPopulateMesh(VertexHelper vh) {
		// Clearing the mesh draws nothing while the Graphic still receives raycasts.
		vh.Clear();
	}
}
