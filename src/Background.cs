using UnityEngine;

/// <summary>
/// The menu background: a blurred layer over the scene, the inlay frame and the main menu artwork,
/// each shown or hidden by the main menu.
/// </summary>
public class Background : MonoBehaviour
{
	public GameObject blurred;
	public GameObject inlay;
	public GameObject mainMenu;

	public void ShowBlurred(bool b)
	{
		blurred.SetActive(b);
	}

	public void ShowInlay(bool b)
	{
		inlay.SetActive(b);
	}

	public void ShowMainMenu(bool b)
	{
		mainMenu.SetActive(b);
	}
}
