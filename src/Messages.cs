/*
 * Creates Message instances from one prefab under this transform and places them by sibling index.
 * The fields are set right after Instantiate; Message.Start runs later, before the first Update,
 * so it sees them. Multiplier, normal and sub-messages differ only in size, lifetime, flashing and
 * position. Normal messages can also trigger a timed star burst.
 */
using UnityEngine;

// Content panel control
public class Messages : MonoBehaviour
{
    // Prefab to show the text on
    public GameObject           prefabMessage;

    public ParticleSystem       stars;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Placed first in the list, with a 9999 s lifetime and a label flashing toward the score
    /// colour, so it stays visible.
    /// </summary>
    public Message NewMultiplierMessage(string text, int points)
    {
        Message     message = Instantiate(prefabMessage, transform, false).GetComponent<Message>();

        message.transform.SetSiblingIndex(0);

        message.text        = text;
        message.value       = points;
        message.size        = 1.25f;
        message.timeToLive  = 9999;
        message.flashColor  = message.labelScore.color;

        return message;
    }

    public Message NewMessage(int messageIndex, string text, bool showStars, int value = -66666666)
    {
        Message message     = Instantiate(prefabMessage, transform, false).GetComponent<Message>();

        message.transform.SetSiblingIndex(messageIndex);

        message.text        = text;
        message.value       = value;
        message.size        = 0.95f;

        if (showStars)
        {
            // Stars start 0.5 s after the request, and StartStars schedules their stop 1.5 s
            // later.
            Invoke("StartStars", 0.5f);
        }

        return message;
    }

    public void StartStars()
    {
        stars.GetComponent<SpriteToParticlesAsset.SpriteToParticles>().Play();
        Invoke("HideStars", 1.5f);
    }

    public void HideStars()
    {
        stars.GetComponent<SpriteToParticlesAsset.SpriteToParticles>().Stop();
    }

    /// <summary>
    /// Placed messageIndex slots after its parent; the parent link lets the sub-message extend the
    /// parent's lifetime.
    /// </summary>
    public Message NewSubMessage(Message parentMessage, int messageIndex, string text, int value = -66666666)
    {
        Message message     = Instantiate(prefabMessage, transform, false).GetComponent<Message>();

        message.text        = text;
        message.value       = value;
        message.size        = 0.85f;
        message.parentMessage   = parentMessage;

        message.transform.SetSiblingIndex(parentMessage.transform.GetSiblingIndex() + messageIndex);

        return message;
    }
}
