/*
 * Wraps Rewired controller input and Unity's mouse, touch and UI selection APIs behind one
 * singleton. Rewired setup is lazy: the first RewiredIsReady call that finds ReInput ready caches
 * the players, subscribes to controller connect and disconnect, disables mouse and keyboard maps
 * the build does not support, and raises onControllerConfigure. A scene load clears that state, so
 * the next query repeats the setup. Button and axis queries first pass through RewiredIsReady,
 * then read one player or, with playerId -1, OR the result over all players. Update tracks which
 * UI object became selected this frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

[Prefab]
public class GameEngineInput : GameEngineSingleton<GameEngineInput>
{
    // PUBLIC
    public bool forceDisabledRewiredControllers;

    //my privates
    bool rewiredInitialized = false;

    /// <summary>
    /// Raised after a controller connects, once the players' map restrictions have been reapplied;
    /// a null value means no listener and the call is skipped.
    /// </summary>
    public static Action onControllerConnected;
    public static Action onControllerDisconnected;
    /// <summary>
    /// Raised each time RewiredIsReady completes its one-time setup, which happens again after
    /// every scene load.
    /// </summary>
    public static Action onControllerConfigure;

    /// <summary>
    /// Rewired players cached by ID. The array is sized from ReInput.players.playerCount during
    /// setup, and OnSceneWasLoaded empties its slots without reallocating it.
    /// </summary>
    Player[] players;
    int playersCount;

    GameObject lastSelectedGameObject;

    /// <summary>
    /// Holds the selected object only during the first frame after the EventSystem selection moves
    /// to a new object; Update sets it and clears it.
    /// </summary>
    public GameObject justSelectedGameObject;

    public bool forceKeyboardMapEnabledInEditor;
    public bool forceMouseMapEnabledInEditor;
    
    /// <summary>
    /// Hooked to SceneManager.sceneLoaded in Awake. Nulling the cached players and clearing
    /// rewiredInitialized makes the next RewiredIsReady call rebuild the array, resubscribe and
    /// fetch every player again.
    /// </summary>
    public void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
    {
        for (int i=0; i<playersCount; i++)
        {
            players[i] = null;
        }

        rewiredInitialized = false;
    }

    /// <summary>
    /// Gate used by every Rewired query here. It returns false while controllers are force-disabled
    /// or ReInput is not ready. On the first call that finds ReInput ready, it runs the one-time
    /// setup before returning true.
    /// </summary>
    bool RewiredIsReady()
    {
        if (forceDisabledRewiredControllers)
            return false;

        if (!ReInput.isReady) // Has ReInput been initialized and is ready for use?
            return false;

        if (!rewiredInitialized)
        {
            // Gather players
            playersCount = ReInput.players.playerCount;
            players = new Player[playersCount];
            // Removing before adding leaves exactly one subscription of each handler, because this
            // setup runs again after every scene load while the earlier subscriptions remain.
            ReInput.ControllerConnectedEvent -= OnControllerConnected;
            ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
            ReInput.ControllerConnectedEvent += OnControllerConnected;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;

            // Set before InitializeAllPlayers and the configure event, so a listener that calls
            // back into this class sees setup as done and does not repeat it.
            rewiredInitialized = true;

            InitializeAllPlayers();

            OnControllerConfigure();
        }

        return true;
    }

    /// <summary>
    /// Fetches the Rewired player only when its slot is empty, then disables the mouse and keyboard
    /// maps the build configuration does not support. This runs at setup and on every controller
    /// connect or disconnect, so the restriction is applied again after each controller change.
    /// </summary>
    void InitializePlayer(int playerId)
    {
        if (players[playerId] == null)
        {
            players[playerId] = ReInput.players.GetPlayer(playerId);
        }

        if (players[playerId] != null)
        {
            // Disable mouse control unless supported by build configuration
            if (!GameEngine.buildConfiguration.mouseSupported)
            {
                players[playerId].controllers.maps.SetAllMapsEnabled(false,ControllerType.Mouse);
            }

            // Disable keyboard control unless supported by build configuration
            if (!GameEngine.buildConfiguration.keyboardSupported)
            {
                players[playerId].controllers.maps.SetAllMapsEnabled(false,ControllerType.Keyboard);
            }
        }
    }

    void InitializeAllPlayers()
    {
        for (int i=0; i < ReInput.players.playerCount; i++)
            InitializePlayer(i);
    }

    /// <summary>
    /// Re-running InitializeAllPlayers before notifying listeners means they see players with the
    /// build's map restrictions already applied.
    /// </summary>
    void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        InitializeAllPlayers();

        if (onControllerConnected != null)
        {
            onControllerConnected();
        }
    }

    void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
    {
        Debug.Log("GameEngineInput: Controller disconnected");
        InitializeAllPlayers();

        if (onControllerDisconnected != null)
        {
            onControllerDisconnected();
        }
    }

    void OnControllerConfigure()
    {
        if (onControllerConfigure != null)
        {
            onControllerConfigure();
        }
    }

    // LIFECYCLE
    public void Awake()
    {
        // Subscribes once for the object's lifetime. The RewiredIsReady call tries setup at once;
        // if ReInput is not ready yet, a later query or Update retries it.
        SceneManager.sceneLoaded += OnSceneWasLoaded;

        RewiredIsReady();
    }
    /// <summary>
    /// Calling this also triggers the one-time setup when ReInput has just become ready.
    /// </summary>
    public bool IsReady()
    {
        return RewiredIsReady();
    }

    // METHODS

    //-----------------------------------------------------------------------------------------------
    public GameObject selectedGameObject
    {
        get
        {
            // Returns null when there is no current EventSystem instead of dereferencing it.
            if (EventSystem.current != null)
            {
                return EventSystem.current.currentSelectedGameObject;
            }

            return null;
        }

        set
        {
            // Assigning selects immediately, the same as Select with nextFrame false.
            Select(value);
        }
    }

    /// <summary>
    /// With nextFrame true, a coroutine applies the selection one frame later; otherwise it is
    /// applied at once. Both paths clear the selection first.
    /// </summary>
    public void Select(GameObject gameObject, bool nextFrame=false)
    {
        if (nextFrame)
        {
            StartCoroutine(DoSelect(gameObject));
        }
        else
        {
            SelectObject_(gameObject);
        }
    }

    void SelectObject_(GameObject gameObject)
    {
        // Clearing first forces a deselect and reselect even when gameObject is already selected,
        // because SetSelectedGameObject does nothing when given the current selection.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(gameObject);
    }


    /// <summary>
    /// Picks the first candidate that is non-null, active in the hierarchy and, if it has a Button,
    /// interactable; objects without a Button pass that check. For (null, inactive button, enabled
    /// button) the third is selected. When nothing qualifies, including an empty call, the
    /// selection is left unchanged.
    /// </summary>
    public void SelectObject(params GameObject[] objects)
    {
        // Select first object from array that is not null
        for (int i=0; i<objects.Length; i++)
        {
            if (objects[i]==null)
                continue;

            if (!objects[i].activeInHierarchy)
                continue;

            if (objects[i].GetComponent<Button>()!=null)
            {
                if (!objects[i].GetComponent<Button>().interactable)
                    continue;
            }

            SelectObject_(objects[i]);

            break;
        }
    }


    /// <summary>
    /// Needs a current EventSystem. With includeChildren, the check also succeeds when the
    /// selection is any descendant of gameObject's transform.
    /// </summary>
    public bool IsObjectSelected(GameObject gameObject, bool includeChildren=false)
    {
        if (EventSystem.current.currentSelectedGameObject==null)
        {
            return false;
        }

        if (!includeChildren)
        {
            if (EventSystem.current.currentSelectedGameObject==gameObject)
            {
                return true;
            }
        }
        else
        // Check includes children
        {
            if (EventSystem.current.currentSelectedGameObject==gameObject)
            {
                return true;
            }
            else if (EventSystem.current.currentSelectedGameObject.transform.IsChildOf(gameObject.transform))
            {
                return true;
            }
        }

        return false;
    }

    IEnumerator DoSelect(GameObject gameObject)
    {
        // Waits one frame before selecting; the final yield only lets the coroutine finish a frame
        // later.
        yield return null;

        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(gameObject);

        yield return null;
    }

    //-----------------------------------------------------------------------------------------------
    public void SendNavigationEvents(bool send)
    {
        EventSystem.current.sendNavigationEvents = send;
    }

    //-----------------------------------------------------------------------------------------------
    public bool IsControllerConnected()
    {
        // Only joysticks are counted, so a keyboard or mouse alone leaves this false. The call
        // also triggers Rewired setup as a side effect.
        if (!RewiredIsReady())
            return false;

        if (ReInput.controllers==null)
            return false;

        if (ReInput.controllers.joystickCount<=0)
        {
            return false;
        }

        return true;
    }

    //-----------------------------------------------------------------------------------------------
    public int ConnectedControllersCount()
    {
        if (!IsControllerConnected())
            return 0;

        return ReInput.controllers.joystickCount;
    }

    //-----------------------------------------------------------------------------------------------
    public int PlayersCount()
    {
        // Stays 0 until the first successful setup, and keeps the last count across a scene load
        // until setup runs again.
        return playersCount;
    }


    //-----------------------------------------------------------------------------------------------
    public bool PlayerHasControllerAssigned(int playerIndex)
    {
        if (!RewiredIsReady())
            return false;

        if (playerIndex>=playersCount)
        {
            return false;
        }

        // True when the player has at least one joystick assigned; keyboard and mouse do not
        // count.
        return (players[playerIndex].controllers.joystickCount>0);
    }

    //-----------------------------------------------------------------------------------------------
    public bool IsKeyboardConnected()
    {
        return false;
    }

    //-----------------------------------------------------------------------------------------------
    public string GetControllerName()
    {
        if (!IsControllerConnected())
        {
            return null;
        }

        string[] names = ReInput.controllers.GetJoystickNames();

        if (names == null)
        {
            return null;
        }

        if (names.Length == 0)
        {
            return null;
        }

        // Returns only the first joystick's name. Null covers three cases: Rewired not ready, no
        // joystick, or no names.
        return names[0];
    }

    //-----------------------------------------------------------------------------------------------
    public new void Update()
    {
        // Trace for a selection change from A to B. Frame 1: B differs from justSelected (null)
        // and from last (A), so justSelected becomes B. Frame 2: B equals justSelected, so it is
        // cleared. Later frames: B equals last, so it stays null.
        if (selectedGameObject!=justSelectedGameObject)
        {
            if (selectedGameObject!=lastSelectedGameObject)
            {
                justSelectedGameObject = selectedGameObject;
            }
        }
        else
        {
            justSelectedGameObject = null;
        }

        lastSelectedGameObject = selectedGameObject;

        // The result is discarded; the call keeps retrying Rewired setup every frame until ReInput
        // is ready.
        IsControllerConnected();
    }

    public bool GetMouseButton(int button)
    {
        return Input.GetMouseButton(button);
    }

    public bool GetMouseButtonUp(int button)
    {
        return Input.GetMouseButtonUp(button);
    }

    public bool GetMouseButtonDown(int button)
    {
        return Input.GetMouseButtonDown(button);
    }

    public Touch[] touches
    {
        get
        {
            return Input.touches;
        }
    }

    public Vector2 mousePosition
    {
        get
        {
            return Input.mousePosition;
        }
    }

    public int touchCount
    {
        get
        {
            return Input.touchCount;
        }
    }

    public bool hasTouch
    {
        get
        {
            // Android TV returns false even when the build configuration supports touch.
            bool enabled = GameEngine.buildConfiguration.touchSupported;

            // Force disable touch input on Android TV
            if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
            {
                return false;
            }

            return enabled;
        }
    }

    public bool hasMouse
    {
        get
        {
            return GameEngine.buildConfiguration.mouseSupported;
        }
    }

    public bool hasKeyboard
    {
        get
        {
            return GameEngine.buildConfiguration.keyboardSupported;
        }
    }

    //-----------------------------------------------------------------------------------------------
    public float GetAxis(string axis, int playerId = 0)
    {
        if (!RewiredIsReady())
            return 0;

        // An out-of-range playerId, including -1, yields 0; axes have no all-players mode.
        if (playerId < 0 || playerId >= playersCount)
            return 0;

        return players[playerId].GetAxis(axis);
    }

    //-----------------------------------------------------------------------------------------------
    public bool IsAnyButtonDown(int playerId = 0)
    {
        bool value = false;

        if (!RewiredIsReady())
            return false;

        // playerId -1 means all players: the result is true if any player reports a button down
        // this frame.
        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                value |= players[i].GetAnyButtonDown();
            }
        }
        else
            value = players[playerId].GetAnyButtonDown();

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public bool GetButton(string button, int playerId = 0)
    {
        if (!RewiredIsReady())
            return false;

        bool value = false;

        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                value |= players[i].GetButton(button);
            }
        }
        else
            value = players[playerId].GetButton(button);

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public bool GetButtonUp(string button, int playerId = 0)
    {
        if (!RewiredIsReady())
            return false;

        bool value = false;

        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                value |= players[i].GetButtonUp(button);
            }
        }
        else
            value = players[playerId].GetButtonUp(button);

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public bool GetButtonDown(string button, int playerId = 0)
    {
        if (!RewiredIsReady())
            return false;

        bool value = false;

        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                value |= players[i].GetButtonDown(button);
            }
        }
        else
            value = players[playerId].GetButtonDown(button);

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public bool GetButtonDown(Defs.GameEngineInputActionID actionID, int playerId = 0)
    {
        if (!RewiredIsReady())
            return false;

        bool value = false;

        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                // The enum value is passed to Rewired as a numeric action ID, so the enum's values
                // must match the action IDs configured in Rewired.
                value |= players[i].GetButtonDown((int)actionID);
            }
        }
        else
            value = players[playerId].GetButtonDown((int)actionID);

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public bool GetNegativeButton(string button, int playerId = 0)
    {
        // Reads the negative side of the named axis action and aggregates over players the same
        // way as GetButton.
        if (!RewiredIsReady())
            return false;

        bool value = false;

        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                value |= players[i].GetNegativeButton(button);
            }
        }
        else
            value = players[playerId].GetNegativeButton(button);

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public bool GetNegativeButtonUp(string button, int playerId = 0)
    {
        if (!RewiredIsReady())
            return false;

        bool value = false;

        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                value |= players[i].GetNegativeButtonUp(button);
            }
        }
        else
            value = players[playerId].GetNegativeButtonUp(button);

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public bool GetNegativeButtonDown(string button, int playerId = 0)
    {
        if (!RewiredIsReady())
            return false;

        bool value = false;

        if (playerId == -1)
        {
            for (int i=0; i<playersCount; i++)
            {
                value |= players[i].GetNegativeButtonDown(button);
            }
        }
        else
            value = players[playerId].GetNegativeButtonDown(button);

        return value;
    }

    //-----------------------------------------------------------------------------------------------
    public void EnableLayoutForJoystick(int categoryId, int layoutId, bool enable, int playerId=0)
    {
        if (!RewiredIsReady())
            return;

        // Turns the joystick maps with the given category and layout IDs on or off for one player;
        // this method has no all-players mode.
        players[playerId].controllers.maps.SetMapsEnabled(enable, ControllerType.Joystick, categoryId, layoutId);
    }

    //-----------------------------------------------------------------------------------------------
    public void SetCategoryActive(string category, bool active, int playerId=-1)
    {
        // Unlike the button queries, playerId defaults to -1 here, so by default the category's
        // maps change for every player.
        if (!RewiredIsReady())
            return;

        if (playerId==-1)
        {
            for (int i=0; i<playersCount; i++)
            {
                players[i].controllers.maps.SetMapsEnabled(active, category);
            }
        }
        else
            players[playerId].controllers.maps.SetMapsEnabled(active, category);
    }
}
