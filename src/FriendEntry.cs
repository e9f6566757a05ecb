/*
 * Shows one friend in a list, loading the avatar in the background and colouring a status image
 * and challenge label from the chat friend's online status. UpdateProfile starts the avatar
 * request and then refreshes the status straight away. The wasPlaying and invited flags keep their
 * values between calls, so the came-online sound marks a change rather than playing on every
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendEntry : MonoBehaviour
{
	public Text labelName;
	public Image imageProfile;
	public string facebookID;
	public string playerID;
	public Button buttonRemove;
	public Button buttonViewProfile;
	public Button buttonChallenge;
	public Text labelChallenge;
	public Image imageOnlineStatus;
	public bool invited;
	public bool wasOffline;
	public bool wasPlaying;
	public AudioClip audioClipCameOnline;

	public GameEngineChatFriend chatFriend;

	public void UpdateProfile()
	{
		if (facebookID != null)
		{
			GameEnginePlayerAccount<PlayerAccount>.GetUserFacebookAvatar(facebookID, delegate (Sprite result)
			{
				// The callback may run later, so the image is checked again before the sprite is
				// assigned.
				if (result != null && imageProfile != null)
				{
					imageProfile.sprite = result;
				}
			});
		}

		UpdateOnlineStatus();
	}

	public void UpdateOnlineStatus()
	{
		bool playCameOnlineSound = false;

		if (imageOnlineStatus == null)
		{
			return;
		}

		if (chatFriend != null)
		{
			// Red marks an offline friend; with no chatFriend, the colour is left as it was.
			imageOnlineStatus.color = Color.red;

			if (IsOnline())
			{
				if (IsPlaying())
				{
					wasPlaying = true;
					imageOnlineStatus.color = Color.yellow;
				}
				else
				{
					// Going from playing to online counts as coming online: status 3 and then
					// status 1 plays the sound.
					if (wasPlaying)
					{
						wasPlaying = false;
						playCameOnlineSound = true;
					}

					imageOnlineStatus.color = Color.green;
				}

				if (labelChallenge != null)
				{
					labelChallenge.text = "CHALLENGE";
				}

				// Clearing invited makes the sound play once for an invited friend who appears.
				if (invited)
				{
					playCameOnlineSound = true;
					invited = false;
				}
			}
			else
			{
				wasOffline = true;

				if (labelChallenge != null)
				{
					labelChallenge.text = "INVITE";
				}

				// WAITING... replaces INVITE while an invite is pending.
				if (invited)
				{
					if (labelChallenge != null)
					{
						labelChallenge.text = "WAITING...";
					}
				}
			}
		}

		// Play scary sound to indicate friend has come online
		if (playCameOnlineSound)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipCameOnline, true, 1f);
		}
	}

	public bool IsOnline()
	{
		if (chatFriend != null)
		{
			// Any positive status counts as online, including 3, which IsPlaying treats as
			// playing.
			return chatFriend.onlineStatus > 0;
		}
		else
		{
			return false;
		}
	}

	public bool IsPlaying()
	{
		if (chatFriend != null)
		{
			return chatFriend.onlineStatus == 3;
		}
		else
		{
			return false;
		}
	}
}
