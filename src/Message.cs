/*
 * One animated line in a message list. After the creator fills text, value, size and
 * parentMessage, Start applies them: it scales fonts and heights by size and collapses the reveal
 * panel. Update widens the panel over about a second, shrinks the score pop back to scale 1, then
 * counts down timeToLiveLeft. During the final closeTime seconds it fades and shrinks the height,
 * and at zero it destroys the object. A sub-message copies its reset lifetime into its parent, so
 * the parent stays up at least as long.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Message : MonoBehaviour
{
    // The text
    public Text             labelText;
    public Text             labelScore;

    public RectTransform    panelReveal;
    [HideInInspector]
    public int              value;

    [HideInInspector]
    public string           text            = string.Empty;
    [HideInInspector]
    public float            size            = 1;

    /// <summary>
    /// Runs from 0 to 1 and is capped there; it drives the panel reveal, and the lifetime countdown
    /// starts only once it reaches 1.
    /// </summary>
    private float           revealTime      = 0;
    private float           panelRevealWidth;
    private float           _timeToLive     = 2f;
    [HideInInspector]
    public Message          parentMessage;

    public float            timeToLiveLeft;
    public float            closeTime       = 0.5f;

    public Color            flashColor      = Color.clear;
    public float            flashTimer      = 0;

    private CanvasGroup             canvasGroup;
    private RectTransform           rectTransform;
    private LayoutElement           layoutElement;

    private float                   initialHeight;

    public float                    timeToLive
    {
        get
        {
            return _timeToLive;
        }
        set
        {
            _timeToLive                     = value;
        }
    }

    void Start()
    {
        labelText.text              = $"{text} ";

        // This value is the sentinel that Messages passes by default, meaning no score; the score
        // label is then left empty.
        if (value == -66666666)
        {
            labelScore.text         = string.Empty;
        }
        else
        {
            labelScore.text         = value.ToString();
        }

        // Sizes are truncated to int, so a 20-point font at size 0.95 becomes 19.
        labelText.fontSize          = (int)(labelText.fontSize * size);
        labelScore.fontSize         = (int)(labelScore.fontSize * size);

        canvasGroup                 = this.GetComponent<CanvasGroup>();
        layoutElement               = this.GetComponent<LayoutElement>();
        rectTransform               = this.GetComponent<RectTransform>();

        layoutElement.minHeight     = (int)(layoutElement.minHeight * size);
        layoutElement.preferredHeight = (int)(layoutElement.preferredHeight * size);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height * size);

        // The prefab's full panel width is stored before the panel is collapsed to 0, giving
        // Update its target.
        panelRevealWidth            = panelReveal.rect.width;

        revealTime                  = 0;
        panelReveal.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);

        labelScore.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        timeToLiveLeft              = timeToLive;

        // Taken after the size scaling above, so the closing shrink starts from the scaled height.
        initialHeight               = layoutElement.minHeight;

        // Restarts the parent's reveal and lifetime from this message's values.
        if (parentMessage != null)
        {
            parentMessage.revealTime        = revealTime;
            parentMessage.timeToLiveLeft    = timeToLive;
        }
    }

    void Update()
    {
        revealTime                  += Time.deltaTime;

        if (revealTime > 1f)
        {
            revealTime              = 1f;
        }

        Vector3     scale           = labelScore.transform.localScale;

        if (scale.x > 1f)
        {
            scale.x                 -= Time.deltaTime;

            if (scale.x < 1f)
            {
                scale.x             = 1f;
            }

            labelScore.transform.localScale = new Vector3(scale.x, scale.x, scale.x);
        }

        // The lerp starts from the current width each frame, so the panel eases in. With a target
        // of 200 at t 0.5 it reaches 100; at t 0.52 it reaches about 152.
        float       width           = Mathf.Lerp(panelReveal.rect.width, panelRevealWidth, revealTime);

        panelReveal.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);

        if (revealTime >= 1f)
        {
            timeToLiveLeft          -= Time.deltaTime;

            if (timeToLiveLeft <= closeTime)
            {
                // With closeTime 0.5 and 0.25 s left, height and alpha are both at half.
                float   height      = Mathf.Lerp(0, initialHeight, timeToLiveLeft / closeTime);

                layoutElement.minHeight = (int)height;
                layoutElement.preferredHeight = (int)height;
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

                canvasGroup.alpha       = Mathf.Lerp(0f, 1f, timeToLiveLeft / closeTime);
            }

            if (timeToLiveLeft <= 0)
            {
                Destroy(this.gameObject);
            }
        }

        // Flash color
        if (flashColor != Color.clear)
        {
            flashTimer                  += Time.deltaTime;

            // The sine swings the label between white and flashColor with a period of about 0.79 s
            // (2π / 8).
            labelText.color             = Color.Lerp(Color.white, flashColor, 0.5f + ((float)Math.Sin(flashTimer * 8) * 0.5f));
        }
    }

    public void SetText(string text_)
    {
        // Keeps the trailing space that Start adds.
        text            = text_ + " ";

        labelText.text  = text;
    }

    public void AddPoints(int points_)
    {
        SetPoints(value + points_);
    }

    /// <summary>
    /// Each change pops the score to 1.2 scale, restarts the lifetime, and pushes that lifetime to
    /// the parent.
    /// </summary>
    public void SetPoints(int points_)
    {
        value                           = points_;
        labelScore.text                 = value.ToString();
        labelScore.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        timeToLiveLeft                  = timeToLive;

        if (parentMessage != null)
        {
            parentMessage.timeToLiveLeft    = timeToLiveLeft;
        }
    }
}
