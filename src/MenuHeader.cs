using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar at the top of the menus (tag "MenuHeader"): the player's name, coins and cash, and the
/// message center button with its unread count. Menus that name it in menuHeader show it while
/// they are open; it stays visible while any of them is open. The fades run on the CanvasGroup;
/// a new fade replaces the one still running. Fades and the pulse run on unscaled time, so they
/// also play while the game is paused.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class MenuHeader : MonoBehaviour
{
    public Text labelPlayerName;
    public Text labelCoins;
    public Text labelCash;

    [Header("Message Center")]
    public RectTransform panelMessageCenter;
    public Text labelMessageCenterCount;
    public float messageCenterPulseScale = 1.3f;
    public float messageCenterPulseTime = 0.5f;

    [Header("Fading")]
    public float fadeTime = 0.2f;

    private CanvasGroup _canvasGroup;
    private Coroutine fade;
    private Coroutine pulse;
    private int openMenus;

    // Fetched on first use, since a header that starts inactive may be hidden before it wakes.
    CanvasGroup canvasGroup
    {
        get
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }
            return _canvasGroup;
        }
    }

    public void UpdateHeader()
    {
        PlayerAccount playerAccount = GameEngineSingleton<PlayerAccount>.Instance;

        if (labelPlayerName != null && playerAccount.userProfile != null)
        {
            labelPlayerName.text = playerAccount.userProfile.userDisplayName;
        }
        if (labelCoins != null)
        {
            labelCoins.text = playerAccount.GetVirtualCurrencyBalance("CN").ToString("N0");
        }
        if (labelCash != null)
        {
            labelCash.text = playerAccount.GetVirtualCurrencyBalance("CA").ToString("N0");
        }

        UpdateMessageCenter();
    }

    void UpdateMessageCenter()
    {
        if (labelMessageCenterCount == null)
        {
            return;
        }

        int unread = 0;
        List<GameEnginePlayerAccountNotification> notifications = GameEngineSingleton<PlayerAccount>.Instance.GetMessageCenterNotifications();
        if (notifications != null)
        {
            foreach (GameEnginePlayerAccountNotification notification in notifications)
            {
                if (!notification.IsRead())
                {
                    unread++;
                }
            }
        }

        labelMessageCenterCount.text = unread.ToString();
        labelMessageCenterCount.gameObject.SetActive(unread > 0);
    }

    /// <summary>
    /// A notification went to the message center: the count is refreshed and the button pulses.
    /// </summary>
    public void AnimateAddMessageCenter()
    {
        UpdateMessageCenter();

        if (panelMessageCenter == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (pulse != null)
        {
            StopCoroutine(pulse);
        }
        pulse = StartCoroutine(Pulse(panelMessageCenter));
    }

    IEnumerator Pulse(RectTransform target)
    {
        float t = 0;
        while (t < messageCenterPulseTime)
        {
            t += Time.unscaledDeltaTime;
            // Up to the pulse scale at half time, and back to 1.
            float f = 1 - Mathf.Abs(2 * Mathf.Clamp01(t / messageCenterPulseTime) - 1);
            float scale = Mathf.Lerp(1, messageCenterPulseScale, f);
            target.localScale = new Vector3(scale, scale, 1);
            yield return null;
        }
        target.localScale = Vector3.one;
        pulse = null;
    }

    public void OnMenuOpen()
    {
        openMenus++;
        FadeInPanel(fadeTime);
    }

    public void OnMenuClose()
    {
        openMenus = Mathf.Max(0, openMenus - 1);
        if (openMenus == 0)
        {
            FadeOutPanel(fadeTime);
        }
    }

    public void FadeInPanel(float t)
    {
        gameObject.SetActive(true);
        StartFade(1, t, false);
    }

    /// <summary>
    /// Fades to invisible; the header stays active (and found by its tag).
    /// </summary>
    public void FadeOutPanel(float t)
    {
        StartFade(0, t, false);
    }

    /// <summary>
    /// Fades to invisible and then deactivates the header.
    /// </summary>
    public void HidePanel(float t)
    {
        StartFade(0, t, true);
    }

    void StartFade(float alpha, float t, bool deactivate)
    {
        if (fade != null)
        {
            StopCoroutine(fade);
            fade = null;
        }

        canvasGroup.interactable = canvasGroup.blocksRaycasts = alpha > 0;

        if (t <= 0 || !gameObject.activeInHierarchy)
        {
            canvasGroup.alpha = alpha;
            if (deactivate)
            {
                gameObject.SetActive(false);
            }
            return;
        }
        fade = StartCoroutine(Fade(alpha, t, deactivate));
    }

    IEnumerator Fade(float alpha, float t, bool deactivate)
    {
        float from = canvasGroup.alpha;
        float elapsed = 0;
        while (elapsed < t)
        {
            elapsed += Time.unscaledDeltaTime;
            canvasGroup.alpha = Mathf.Lerp(from, alpha, elapsed / t);
            yield return null;
        }
        canvasGroup.alpha = alpha;
        fade = null;
        if (deactivate)
        {
            gameObject.SetActive(false);
        }
    }
}
