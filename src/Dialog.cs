using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal message with up to three buttons. Callers instantiate it from a prefab, set the texts and
/// callbacks and push it with the menu manager. A button closes the dialog first and then runs its
/// callback, so a callback may push another dialog or change the menu. The back key counts as the
/// left or right button when onCloseIsLeft or onCloseIsRight is set. A closed dialog destroys
/// itself.
/// </summary>
public class Dialog : Menu
{
    [Header("Dialog")]
    public Text labelHeader;
    public Text labelTitle;
    public Text labelText;
    public Text labelButtonLeft;
    public Text labelButtonMiddle;
    public Text labelButtonRight;
    public GameObject panelButtonLeft;
    public GameObject panelButtonMiddle;
    public GameObject panelButtonRight;
    public ScrollRect scrollRect;

    public Action<Dialog> onLeftButton;
    public Action<Dialog> onMiddleButton;
    public Action<Dialog> onRightButton;

    public bool onCloseIsLeft;
    public bool onCloseIsRight;

    public bool dontCloseOnButtonClick;
    public bool dontCloseOnLeftClick;
    public bool dontCloseOnMiddleClick;
    public bool dontCloseOnRightClick;

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        // A button whose label was left empty is not offered. Panels the caller hid stay hidden.
        HideButtonWithoutLabel(panelButtonLeft, labelButtonLeft);
        HideButtonWithoutLabel(panelButtonMiddle, labelButtonMiddle);
        HideButtonWithoutLabel(panelButtonRight, labelButtonRight);
    }

    void HideButtonWithoutLabel(GameObject panel, Text label)
    {
        if (panel != null && (label == null || string.IsNullOrEmpty(label.text)))
        {
            panel.SetActive(false);
        }
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();

        // Drops a press still queued with Invoke (autoplay), which would reach a closed dialog.
        CancelInvoke();
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();

        Destroy(gameObject);
    }

    public void OnLeftButtonClicked()
    {
        ButtonClicked(onLeftButton, dontCloseOnLeftClick);
    }

    public void OnMiddleButtonClicked()
    {
        ButtonClicked(onMiddleButton, dontCloseOnMiddleClick);
    }

    public void OnRightButtonClicked()
    {
        ButtonClicked(onRightButton, dontCloseOnRightClick);
    }

    public void OnCloseClicked()
    {
        if (onCloseIsLeft)
        {
            OnLeftButtonClicked();
        }
        else if (onCloseIsRight)
        {
            OnRightButtonClicked();
        }
        else
        {
            ButtonClicked(null, false);
        }
    }

    void ButtonClicked(Action<Dialog> callback, bool dontClose)
    {
        // Only the front dialog reacts, so a second press while it closes does nothing.
        if (menuManager.CurrentMenu != this)
        {
            return;
        }

        if (!dontClose && !dontCloseOnButtonClick)
        {
            menuManager.PopMenu();
        }

        if (callback != null)
        {
            callback(this);
        }
    }
}
