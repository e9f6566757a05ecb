/*
 * Shows the player's friends as a scrollable list and lets the player add a friend by player ID,
 * remove friends not linked to Facebook, open a friend's profile, and connect or invite through
 * Facebook. Opening the menu registers it with NetworkManager for chat status changes, which are
 * dropped again on close, and then calls Rebuild. Rebuild clears the list, asks PlayerAccount for
 * friends asynchronously and fills the rows in the success callback. Adding, removing, connecting
 * Facebook or resuming the app all call Rebuild again, so the list is re-fetched rather than
 * patched. friendsListResult holds the last completed list and feeds the duplicate check when
 * adding.
 */
using System.Collections.Generic;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;

public class MenuFriends : Menu
{
    public Button buttonBack;

    public Button buttonAdd;

    public Button buttonBackAddFriendPanel;

    public RectTransform panelAddFriend;

    public InputField inputUsername;

    public Text labelMessage;

    public MenuLoginZendator menuLogin;

    /// <summary>
    /// Null while a fetch is pending or after a failed fetch; it is set only after the success
    /// callback has created every row, and OnAddNewFriendSearch skips its duplicate check while it
    /// is null.
    /// </summary>
    private GameEnginePlayerAccountFriendsListResults friendsListResult;

    public FriendEntry prefabFriendEntry;

    public GameEngineScrollView scrollView;

    public ScrollRect scrollRect;

    public MenuPlayerProfilePopup menuProfilePopup;

    public RectTransform panelFacebook;

    public RectTransform panelFacebookInvite;

    public RectTransform panelSeperator;

    public Text textNoFriends;

    public MenuFriends()
    {
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        // Pairs with RemoveListener in OnMenuClose; while registered, OnChatOnlineStatusChanged
        // refreshes the rows.
        GameEngineSingleton<NetworkManager>.Instance.AddListener(this);
        this.labelMessage.text = string.Empty;
        this.panelAddFriend.gameObject.SetActive(false);
        this.Rebuild();
    }

    /// <summary>
    /// Resets the list to a placeholder state, then requests friends; rows, navigation and the
    /// empty-list hint are set in the callbacks, while the Facebook panels at the end are set at
    /// once, before any answer arrives.
    /// </summary>
    public virtual void Rebuild()
    {
        this.friendsListResult = null;
        this.textNoFriends.gameObject.SetActive(true);
        this.textNoFriends.text = "LOOKING FOR FRIENDS...";
        // Old rows are destroyed before the fetch so the list never mixes entries from two
        // requests.
        GameEngineMisc.DestroyChildGameObjects(this.scrollRect.content.transform, true, true, true);
        // Default navigation with no rows is Back above Add; the success callback replaces it when
        // rows exist.
        this.buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(this.buttonAdd);
        this.buttonAdd.GetComponent<GameEngineFocusable>().SetNavigationUp(this.buttonBack);
        this.ShowSpinner(null, -1f);
        GameEngineSingleton<PlayerAccount>.Instance.GetFriendsList((GameEnginePlayerAccountFriendsListResults result) => {
            int friendCount = 0;
            this.HideSpinner();
            using (List<GameEnginePlayerAccountFriendsListEntry>.Enumerator enumerator = result.entries.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GameEnginePlayerAccountFriendsListEntry friendEntry = enumerator.Current;
                    friendCount++;
                    // Parenting with worldPositionStays false lets the row take its placement from
                    // the content layout instead of keeping the world position it was spawned at.
                    FriendEntry entry = UnityEngine.Object.Instantiate<GameObject>(this.prefabFriendEntry.gameObject, Vector3.zero, Quaternion.identity).GetComponent<FriendEntry>();
                    entry.facebookID = friendEntry.facebookID;
                    entry.playerID = friendEntry.playerID;
                    entry.labelName.text = string.Empty + friendEntry.userDisplayName;
                    entry.transform.SetParent(this.scrollRect.content, false);
                    // Registers each friend with the chat side so the row can later show online
                    // status.
                    entry.chatFriend = GameEngineSingleton<NetworkManager>.Instance.AddChatFriend(entry.playerID);
                    entry.UpdateProfile();
                    // friendEntry is declared inside the loop, so each click handler keeps its own
                    // friend's playerID.
                    entry.buttonViewProfile.onClick.AddListener(() => {
                        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
                        this.menuProfilePopup.playerID = friendEntry.playerID;
                        this.menuManager.PushMenu(this.menuProfilePopup, null, null, null, null);
                    });
                    // Only friends without a facebookID get a working remove button;
                    // Facebook-linked friends have it hidden.
                    if (string.IsNullOrEmpty(entry.facebookID))
                    {
                        entry.buttonRemove.onClick.AddListener(() => {
                            GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
                            this.ShowSpinner(null, -1f);
                            // Success and failure both rebuild, so the list shows the server's
                            // state whichever way the removal went.
                            GameEngineSingleton<PlayerAccount>.Instance.RemoveFriend(entry.playerID, () => {
                                this.HideSpinner();
                                this.Rebuild();
                            }, (PlayFabError error) => {
                                this.HideSpinner();
                                this.Rebuild();
                            });
                        });
                    }
                    else
                    {
                        entry.buttonRemove.gameObject.SetActive(false);
                    }
                    entry.UpdateProfile();
                }
            }
            this.friendsListResult = result;
            // Links the list into controller navigation: Back goes down to the first row's profile
            // button and Add goes up from the last. With three rows, child 0 and child 2 are
            // wired, and the rows between keep their own links.
            if (this.scrollRect.content.childCount <= 0)
            {
                this.buttonAdd.GetComponent<GameEngineFocusable>().SetNavigationUp(this.buttonBack);
            }
            else
            {
                this.buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(this.scrollRect.content.GetChild(0).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<Selectable>());
                this.scrollRect.content.GetChild(0).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<GameEngineFocusable>().SetNavigationUp(this.buttonBack);
                this.buttonAdd.GetComponent<GameEngineFocusable>().SetNavigationUp(this.scrollRect.content.GetChild(this.scrollRect.content.childCount - 1).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<Selectable>());
                this.scrollRect.content.GetChild(this.scrollRect.content.childCount - 1).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<GameEngineFocusable>().SetNavigationDown(this.buttonAdd);
            }
            this.scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, true);
            // friendCount counts the entries returned; zero keeps the placeholder visible and
            // swaps in the invite hint.
            if (friendCount != 0)
            {
                this.textNoFriends.gameObject.SetActive(false);
            }
            else
            {
                this.textNoFriends.text = "ADD OR INVITE FRIENDS FIRST TO CHALLENGE THEM DIRECTLY IN ANY EVENT";
            }
        }, (GameEnginePlayerAccountError error) => {
            // On failure the hint is shown but friendsListResult stays null, so the duplicate
            // check in OnAddNewFriendSearch is skipped until a fetch succeeds.
            this.textNoFriends.text = "ADD OR INVITE FRIENDS FIRST TO CHALLENGE THEM DIRECTLY IN ANY EVENT";
            this.HideSpinner();
        });
        // Non-Facebook accounts see the connect panel, and Facebook accounts see the invite panel;
        // the separator is shown either way.
        if (!GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount())
        {
            this.panelFacebook.gameObject.SetActive(true);
            this.panelSeperator.gameObject.SetActive(true);
            this.panelFacebookInvite.gameObject.SetActive(false);
        }
        else
        {
            this.panelFacebook.gameObject.SetActive(false);
            this.panelFacebookInvite.gameObject.SetActive(true);
            this.panelSeperator.gameObject.SetActive(true);
        }
    }

    public void OnAddNewFriend()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        this.panelAddFriend.gameObject.SetActive(true);
        // Moves input focus to the panel's back button so controller users land inside the opened
        // panel.
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.buttonBackAddFriendPanel.gameObject;
    }

    public void OnAddNewFriendSearch()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // The typed text is compared with each playerID by exact, case-sensitive string equality;
        // a match stops before any request is sent.
        if (this.friendsListResult != null)
        {
            foreach (GameEnginePlayerAccountFriendsListEntry entry in this.friendsListResult.entries)
            {
                if (entry.playerID != this.inputUsername.text)
                {
                    continue;
                }
                this.labelMessage.text = "Already friends";
                return;
            }
        }
        this.ShowSpinner(null, -1f);
        // Success closes the panel and rebuilds the list; any error at all is reported as "User
        // not found".
        GameEngineSingleton<PlayerAccount>.Instance.AddFriend(this.inputUsername.text, () => {
            this.HideSpinner();
            this.labelMessage.text = string.Empty;
            this.panelAddFriend.gameObject.SetActive(false);
            this.Rebuild();
        }, (PlayFabError error) => {
            this.HideSpinner();
            this.labelMessage.text = "User not found";
        });
    }

    public void OnAddNewFriendClose()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        this.panelAddFriend.gameObject.SetActive(false);
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        GameEngineSingleton<NetworkManager>.Instance.RemoveListener(this);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
        // Back first closes the add-friend panel if it is open, and leaves the menu only when it
        // is closed.
        if (!this.panelAddFriend.gameObject.activeSelf)
        {
            this.menuManager.BackMenu();
            return;
        }
        this.panelAddFriend.gameObject.SetActive(false);
    }

    public override void OnChatOnlineStatusChanged(GameEngineChatFriend friend)
    {
        // Every child of the content is refreshed, whichever friend changed, and each child is
        // expected to carry a FriendEntry.
        foreach (Transform item in this.scrollRect.content)
        {
            item.GetComponent<FriendEntry>().UpdateOnlineStatus();
        }
    }

    public void OnConnectFacebook()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Pushes the login menu with one callback that starts its Facebook login and another that
        // closes the add-friend panel if open and rebuilds the list.
        this.menuManager.PushMenu(this.menuLogin, null, () => this.menuLogin.OnLoginFacebook(), null, () => {
            if (this.panelAddFriend.gameObject.activeSelf)
            {
                this.panelAddFriend.gameObject.SetActive(false);
            }
            this.Rebuild();
        });
    }

    /// <summary>
    /// Unity sends this with pause false when the app comes back; the list is refreshed only if
    /// this menu is open.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (this.IsOpen && !pause)
        {
            this.Rebuild();
        }
    }

    public void OnInviteFacebookFriends()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<PlayerAccount>.Instance.InviteFacebookFriends();
    }
}
