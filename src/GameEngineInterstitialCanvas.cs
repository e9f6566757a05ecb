/*
 * Shows a debug interstitial screen. Awake saves the UI selection, mutes audio, tells the ads
 * singleton an interstitial will show and makes the current menu non-interactive. A click reverses
 * these steps, reports the interstitial hidden and then shown, and destroys the object.
 */
using UnityEngine;

public class GameEngineInterstitialCanvas : MonoBehaviour
{
    GameObject lastSelectedGameObject=null;
    bool wasInteractable;
    public void Awake()
    {
        // Save input selection before switching to debug ad canvas
        lastSelectedGameObject = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;

        Debug.Log("GameEngineInterstitialCanvas: Show debug interstitial");
        // Mute audio output
        AudioListener.volume = 0;

        GameEngineSingleton<GameEngineAds>.Instance.WillShowInterstitial();

        if (GameEngineMenuManager.menuManager != null)
        {
            if (GameEngineMenuManager.menuManager.CurrentMenu!=null)
            {
                if (GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>()!=null)
                {
                    // Disable canvas group as well
                    wasInteractable = GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>().interactable;
                    // Only the current menu's CanvasGroup is blocked. Its earlier interactable
                    // value goes into wasInteractable, and OnClick sets the group to true.
                    GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>().interactable = false;
                }
            }
        }
    }

    public void OnClick()
    {
        // Restore input selection after switching back to standard menu
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = lastSelectedGameObject;

        if (GameEngineMenuManager.menuManager != null)
        {
            if (GameEngineMenuManager.menuManager.CurrentMenu!=null)
            {
                if (GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>()!=null)
                {
                    // Re-enable canvas group as well
                    GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>().interactable = true;
                }
            }
        }

        // Un-mute audio output
        AudioListener.volume = 1;

        // Hide is reported before completion, after audio and menu input are restored; the object
        // is destroyed last.
        GameEngineSingleton<GameEngineAds>.Instance.WillHideInterstitial();
        GameEngineSingleton<GameEngineAds>.Instance.DidShowInterstitial();

        Destroy(gameObject);
    }
}
