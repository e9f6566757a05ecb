using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extra button that a reward adds to the reward popup, with its label and click action.
/// </summary>
public class RewardButton : MonoBehaviour
{
    public Button button;
    public Text labelText;

    public void SetButton(string label, Action onClick)
    {
        labelText.text = label;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            if (onClick != null)
            {
                onClick();
            }
        });
    }
}
