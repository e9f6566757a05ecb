/*
 * Holds inspector references for the board and skater selectors: next and previous buttons,
 * labels, and two attribute panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelConfigure : MonoBehaviour {
	public Button buttonBoardNext;
	public Button buttonBoardPrev;

	public Button buttonSkaterNext;
	public Button buttonSkaterPrev;

	public Text labelSkater;
	public Text labelBoard;

	public RectTransform panelAttributesGolfer;
	public RectTransform panelAttributesBag;
}
