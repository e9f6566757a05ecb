/*
 * Groups one player's display references: score, name, time, rank, profile and flag images,
 * connection-issue image, speech bubble, and a team color hidden from the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {
public Text labelScore;
public Text labelName;
public Text labelTime;
public RankStatus rankStatus;
public Image imageProfile;

public Image connectIssue;

public SpeechBubble speechBubble;
public Image imageScore;
public Image imageCountryFlag;
[HideInInspector] public Color teamColor;
}
