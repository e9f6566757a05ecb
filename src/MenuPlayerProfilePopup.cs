/*
 * Shows another player's profile in a popup menu and, where allowed, lets the viewer send a friend
 * request. Opening the menu runs UpdateProfile, which hides the friend button, shows a loading
 * state and asks PlayerAccount for the profile of playerID. Its callback fills the panel and sets
 * up the button from the chat friend list. playerID must be set before the menu opens, since every
 * request reads it.
 */
using PlayFab;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuPlayerProfilePopup : Menu
{

    public PanelProfile panelProfile;
    /// <summary>
    /// The profile to show; it is compared with the signed-in user's ID so that the friend button
    /// never appears on one's own profile.
    /// </summary>
    public string playerID;
    public Button buttonAddAsFriend;
    public Text labelAddFriends;

    public override void Awake()
    {
        base.Awake();
        
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        
        UpdateProfile();
    }


    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.PopMenu(false);
    }

    public void UpdateProfile()
    {
        // Hidden first so that a button left over from a previous profile stays hidden while
        // loading, on error or on a null result.
        buttonAddAsFriend.gameObject.SetActive(false);
        panelProfile.ShowLoading();
        GameEngineSingleton<PlayerAccount>.Instance.GetPlayerProfile(playerID,
            result =>
            {
                // A null result leaves the loading view in place and the button hidden.
                if (result != null)
                {
                    panelProfile.ShowProfile(result);

                    if (playerID != GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID)
                    {
                        
                        // Only visibility depends on friend support; the label and listener below
                        // are set either way.
                        if (GameEngine.buildConfiguration.HasFriendSupport)
                            buttonAddAsFriend.gameObject.SetActive(true);
                        if (GameEngineSingleton<NetworkManager>.Instance.GetChatFriend(playerID) != null)
                        {
                            buttonAddAsFriend.interactable = false;
                            labelAddFriends.text = "FRIENDS";
                        }
                        else
                        {
                            buttonAddAsFriend.interactable = true;
                            labelAddFriends.text = "ADD AS FRIEND";
                            // Clearing first stops listeners from earlier opens piling up, which
                            // would send one request per stored listener.
                            buttonAddAsFriend.onClick.RemoveAllListeners();
                            buttonAddAsFriend.onClick.AddListener(() =>
                            {
                                labelAddFriends.text = "ADDING...";
                                // The button is off while the request runs, so repeated clicks
                                // send no repeated requests; a failure turns it on again.
                                buttonAddAsFriend.interactable = false;
                                GameEngineSingleton<PlayerAccount>.Instance.AddFriend(playerID, () =>
                                    {
                                        buttonAddAsFriend.interactable = false;
                                        labelAddFriends.text = "NOW FRIENDS";
                                        // Registers the player locally too, so the next
                                        // UpdateProfile finds them through GetChatFriend and shows
                                        // FRIENDS.
                                        GameEngineSingleton<NetworkManager>.Instance.AddChatFriend(playerID);
                                    },
                                    error =>
                                    {
                                        labelAddFriends.text = "FAILED";
                                        buttonAddAsFriend.interactable = true;
                                    });
                            });
                        }
                    }


                }
            },
            error =>
            {
                panelProfile.ShowProfileNotFound();
            });

    }

}
