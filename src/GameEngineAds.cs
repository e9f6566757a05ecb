using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Ads: interstitials when a menu with a location opens, rewarded videos, the offerwall and the
/// banner. No ad network SDK is built in, so the ads are served plainly here: a rewarded video is
/// available whenever the build supports videos and completes one frame after it is shown, and an
/// interstitial is shown and closed again in the next frame. With showAdTestView in the game
/// profile the interstitial is the test canvas (prefab "GameEngineInterstitialCanvas") instead,
/// which stays until it is clicked.
/// </summary>
public class GameEngineAds : GameEngineSingleton<GameEngineAds>
{
    // Raised a few seconds after the offerwall was opened (GameEngineShopItemOffer invokes
    // WillHideOfferwall), so the shop refreshes when the player comes back.
    public static event Action OnHideOfferwall;

    // Set while a login or a scene load is pending, when no offerwall credit may be delivered (the
    // plain ad network has no offers, so it delivers none).
    public bool pauseOfferwall;

    [HideInInspector]
    public bool isShowingInterstitial;
    [HideInInspector]
    public bool isShowingRewardedVideo;
    [HideInInspector]
    public bool bannerForceHidden;

    private string interstitialLocation;

    #region Interstitials
    /// <summary>
    /// Answers later whether the location gets an ad, and with true when that ad should be a
    /// rewarded video. Only menus with a location serve ads, and none while an ad is showing.
    /// </summary>
    public void ShouldShowInterstitial(string location, Action<bool> callback)
    {
        if (String.IsNullOrEmpty(location) || isShowingInterstitial || isShowingRewardedVideo)
        {
            return;
        }
        StartCoroutine(AnswerNextFrame(() => {
            if (callback != null)
            {
                callback(false);
            }
        }));
    }

    public void ShowInterstitial(string location)
    {
        if (isShowingInterstitial || isShowingRewardedVideo)
        {
            return;
        }
        interstitialLocation = location;

        if (GameEngineSingleton<GameProfile>.Instance.showAdTestView)
        {
            // The test canvas reports its own show and hide.
            Instantiate(Resources.Load("GameEngineInterstitialCanvas"));
            return;
        }

        WillShowInterstitial();
        StartCoroutine(AnswerNextFrame(() => {
            WillHideInterstitial();
            DidShowInterstitial();
        }));
    }

    public void WillShowInterstitial()
    {
        isShowingInterstitial = true;
    }

    public void WillHideInterstitial()
    {
        isShowingInterstitial = false;
    }

    public void DidShowInterstitial()
    {
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Ads:Interstitial:Shown:" + interstitialLocation);
    }
    #endregion

    #region Rewarded Video
    public bool IsRewardedVideoAvailable()
    {
        return GameEngine.buildConfiguration.videosSupported && !isShowingRewardedVideo;
    }

    /// <summary>
    /// Returns false when no video can be shown; otherwise onWatched runs once the video was
    /// watched to the end.
    /// </summary>
    public bool ShowRewardedVideo(Action onWatched = null)
    {
        if (!IsRewardedVideoAvailable())
        {
            return false;
        }

        isShowingRewardedVideo = true;
        StartCoroutine(AnswerNextFrame(() => {
            isShowingRewardedVideo = false;
            if (onWatched != null)
            {
                onWatched();
            }
        }));
        return true;
    }
    #endregion

    #region Offerwall
    /// <summary>
    /// Opens the offerwall. onComplete gets the currency id, its name and the amount of each offer
    /// the player completes; the plain ad network has no offers, so none is credited.
    /// </summary>
    public void ShowOfferwall(Action<string, string, int> onComplete)
    {
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Ads:Offerwall:Show:" + GameEngineSingleton<GameEngine>.Instance.location);
    }

    public void WillHideOfferwall()
    {
        if (OnHideOfferwall != null)
        {
            OnHideOfferwall();
        }
    }
    #endregion

    #region Banner
    /// <summary>
    /// Full screen menus hide the banner while they are open.
    /// </summary>
    public void ForceHideBanner(bool hide)
    {
        bannerForceHidden = hide;
    }
    #endregion

    IEnumerator AnswerNextFrame(Action answer)
    {
        yield return null;
        answer();
    }
}
