/*
 * Switches between the loading, not-found and profile views, and fills the profile view from a
 * PlayerAccountProfile. ShowProfile turns XP into rank, league and an XP bar, and works out a win
 * ratio. It shows coins and the share hint only for the local user. It stores the profile so that
 * a late avatar download and the share action act on the one currently shown. Update spins the
 * loading indicator while its panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelProfile : MonoBehaviour
{
	public RectTransform panelProfile;

	public RectTransform panelLoading;
	
	public RectTransform panelUserNotFound;

	public Text labelUserNotFound;
	
	public Image imageSpinner;
	
	public Text labelUserName;
	public Text labelPlayerAccountID;
	public Text labelWonGames;
	public Text labelWonCoins;
	public Text labelLeague;
	public Text labelWonTournaments;
	public Text labelWonEvents;
	public Text labelTouchToShare;
	public Text labelGoals;

	public RankStatus rankStatus;
	
	public RectTransform xpBarFill;
	public RectTransform xpBarFrame;
	
	public Text labelXP;
	
	public Text labelCoins;
	
	public Image imageProfilePicture;
	
	public CountryFlags countryFlags;
	public Image imageCountry;	
	
	/// <summary>
	/// Set by ShowProfile; the avatar callback compares it by reference, and OnShareClicked reads
	/// it, so ShowProfile must have run.
	/// </summary>
	public PlayerAccountProfile currentProfile;

	public void ShowProfileNotFound()
	{
		panelUserNotFound.gameObject.SetActive(true);
		labelUserNotFound.text = "USER DIDN'T PLAY " + GameEngine.buildConfiguration.appName.ToUpper() + " YET.";
		// Only the not-found and loading panels change here; the profile panel keeps whatever
		// state it had.
		panelLoading.gameObject.SetActive(false);
	}
	
	public void ShowProfile(PlayerAccountProfile profile)
	{
		currentProfile = profile;
		
		panelLoading.gameObject.SetActive(false);
		panelProfile.gameObject.SetActive(true);
		panelUserNotFound.gameObject.SetActive(false);
		
		labelUserName.text = profile.userDisplayName;
		labelPlayerAccountID.text = "ID: " + profile.userPlayerAccountID;
		
		imageProfilePicture.sprite = profile.userProfilePicture;
		
		RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(profile.xp); 
		
		rankStatus.SetRank(rankInfo);
		
		labelLeague.text = "League: " + rankInfo.league.name;
		
		// The fill spans the frame width less 4 units, scaled by the rank progress value: a
		// 204-wide frame at 0.5 gives a 100-wide fill.
		xpBarFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (xpBarFrame.rect.width - 4) * (float)rankInfo.xpRequiredForNextRankPercent);
		
		labelXP.text = string.Empty + rankInfo.xpRelativeToRank + " / " + rankInfo.xpRequiredForNextRank;

		// JUST LOCAL USER CAN SEE HIS COINS BALANCE!
		if (profile.isLocalUser)
		{
			labelCoins.gameObject.SetActive(true);
			labelCoins.text = profile.coins.ToString("N0");
			
			if (labelTouchToShare != null)
			{
				labelTouchToShare.gameObject.SetActive(true);
			}
		}			
		else
		{
			labelCoins.gameObject.SetActive(false);
			
			if (labelTouchToShare != null)
			{
				labelTouchToShare.gameObject.SetActive(false);
			}
		}
		
		// no sharing for non touch devices
		if (!GameEngine.buildConfiguration.touchSupported && labelTouchToShare != null)
		{
			labelTouchToShare.gameObject.SetActive(false);
		}
		
		Sprite countryFlagSprite = countryFlags.GetFlagForCountryCode(profile.userCountryCode);
		if (countryFlagSprite == null)
		{
			imageCountry.gameObject.SetActive(false);
		}
		else
		{
			imageCountry.gameObject.SetActive(true);
			imageCountry.sprite = countryFlagSprite;
		}
		
		// Total games is wins plus losses, so 3 wins and 1 loss read "3 of 4 (75%)".
		string won = string.Empty + profile.winsTotal + " of " + (profile.winsTotal + profile.losesTotal);
		int gamesTotal = profile.winsTotal + profile.losesTotal;
		// With no games played the percentage is left off, which also avoids dividing by zero.
		if (gamesTotal != 0)
		{
			// The cast truncates, so 2 of 3 shows 66% rather than 67%.
			int percentage = (int)((float)profile.winsTotal / (float)gamesTotal * 100.0f);
			won += " (" + percentage + "%)";
		}
		
		labelWonGames.text = won;		
		labelWonCoins.text = profile.wonCoinsTotal.ToString("N0");
		
		labelWonTournaments.text = string.Empty + profile.wonTournaments;
		labelWonEvents.text = string.Empty + profile.wonEvents;
		labelGoals.text = string.Empty + profile.goals;
		
		// The avatar is loaded afterwards and replaces the sprite only when one comes back while
		// this profile is still shown; until then the profile's own picture stays.
		if (profile != null && profile.userAccountInfo != null && profile.userAccountInfo.TitleInfo != null)
		{
			PlayerAccount.GetAvatarFromURL(profile.userAccountInfo.TitleInfo.AvatarUrl, (result) =>
			{
				if (result != null && currentProfile == profile)
				{
					imageProfilePicture.sprite = result;
				}
			});
		}
	}
	
	public void ShowLoading()
	{
		panelLoading.gameObject.SetActive(true);
		panelUserNotFound.gameObject.SetActive(false);
		panelProfile.gameObject.SetActive(false);
	}
	
	public void Update()
	{
		// Turns 360 degrees per second clockwise (negative z) at any frame rate, and only while
		// the loading panel is active.
		if (panelLoading.gameObject.active == true)
		{
			imageSpinner.transform.Rotate(new Vector3(0, 0, -360.0f * Time.deltaTime));		
		}
	}
	
	public void OnShareClicked()
	{
		// Uses the same touch check as ShowProfile, so a click does nothing on builds without
		// touch support.
		if (!GameEngine.buildConfiguration.touchSupported)
		{
			return;
		}
		
		// Only the local user's own ID is shared; clicks on other profiles do nothing, not even
		// play the click sound.
		if (currentProfile.isLocalUser)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.Click();
			
			GameEngineSingleton<GameEngineSharing>.Instance.ShareText("My " + GameEngine.buildConfiguration.appName + " Profile ID", currentProfile.userPlayerAccountID);
		}
	}
}
