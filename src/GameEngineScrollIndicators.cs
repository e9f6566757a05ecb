/*
 * Shows one page dot per page under a content transform. It clones the first child until there are
 * enough dots and tints the current page's dot with colorSelected. SetPage repeats the
 * null-content fallback because it can run before Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineScrollIndicators : MonoBehaviour {
	
	public Transform content;
	public Color colorSelected;
	public Color colorNotSelected;
	public int simulatePages = 4;

	public void Awake()
    {
		if (content == null) {
			content = transform;
		}
    }

	public void SetPage(int page, int count)
    {
		if (content == null) {
			content = transform;
		}


		int i = 0;

		// Cloning needs at least one existing child to copy. Surplus dots are hidden rather than
		// destroyed, and every dot is hidden when count is 1 or less.
		int diff = count - content.childCount;
		if (diff > 0) {
			Transform child = content.GetChild(0);
			for (; diff > 0; diff--) {
				var itemIndicator = Object.Instantiate(child);
				itemIndicator.SetParent(content,false);
				itemIndicator.localScale = child.localScale;
			}
		}

		foreach (Transform t in content) {
			if (count > i && count > 1) {
				t.gameObject.SetActive(true);
				Image image = t.GetComponent<Image>();
				image.color = (page == i) ? colorSelected : colorNotSelected;
			}
			else
			{
				t.gameObject.SetActive(false);
			}
			i++;
		}
	}
}
