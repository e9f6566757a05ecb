/*
 * Runs configured UnityEvents when one of a list of named inputs or input actions is pressed, but
 * only while a set of optional conditions about selection, interactability, menus and other
 * objects holds. Awake and Start cache the parent menu, its CanvasGroup, this object's Selectable
 * and Button, and the enclosing snap scroll view, and Update calls Check every frame, which tests
 * those conditions in order and returns at the first one that fails. On builds without keyboard
 * support, a handler that listens for UICancel also watches the Escape key, which is where Unity
 * reports the Android back button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class GameEngineKeyHandler : MonoBehaviour
{
    public bool onlyIfSelected = true;
    public bool onlyIfInteractable = true;
    public bool onlyIfMenuIsInteractable = true;
    public bool onlyIfMenuIsTopLevel = true;
    public bool onlyIfParentsAreInteractable = false;
    /// <summary>
    /// Null entries are skipped; every non-null entry must be both interactable and active.
    /// </summary>
    public Selectable[] onlyIfSelectablesAreInteractable = null;
    public GameObject[] onlyIfGameObjectsAreActive = null;
    public GameObject[] onlyIfGameObjectsAreNotActive = null;
    /// <summary>
    /// Passes if at least one non-null entry is the currently selected object.
    /// </summary>
    public GameObject[] onlyIfGameObjectsHaveFocus = null;
    /// <summary>
    /// When set, Start looks for a parent snap scroll view, and input is accepted only while that
    /// view has this panel snapped as its selected transform.
    /// </summary>
    public RectTransform onlyIfPanelIsSelected = null;
    private GameEngineSnapScrollView snapScrollView = null;
    private Selectable snapScrollViewSelectable = null;

    public bool clickSound = false;

    // The name of the key
    public string[] keys;

    // The name of the action ie, center
    public Defs.GameEngineInputActionID[] actionIDs;

    // Also invoke the linked button on key click
    public bool invokeFromButton = false;

    // KeyDown
    public UnityEvent onKeyDown;

    private GameEngineMenu menu;
    private CanvasGroup menuCanvasGroup;
    private Selectable selectable;
    private Button button;

    GameEngineMenuManager menuManager;

    /// <summary>
    /// Set in Awake so that Escape is polled even on frames where the input system reports no
    /// button down.
    /// </summary>
    private bool checkAndroidBackKey = false;

	// Use this for initialization
	void Awake () {
        menuManager = GameEngineMenuManager.menuManager;
        if (menuManager != null)
        {
            // Menu lookup is only attempted when a menu manager exists; Start resolves the menu
            // again either way.
            menu = GetComponentInParent<GameEngineMenu>();
            if (menu != null)
            {
                menuCanvasGroup = menu.GetComponent<CanvasGroup>();
            }
        }

        selectable = GetComponent<Selectable>();
        button = GetComponent<Button>();

        // Back-key watching is enabled only when keyboards are unsupported and UICancel appears in
        // either the key names or the action IDs.
        if (GameEngine.buildConfiguration.keyboardSupported == false)
        {
            if (keys != null)
            {
                foreach (string keyName in keys)
                {
                    if (keyName == "UICancel")
                    {
                        checkAndroidBackKey = true;
                    }
                }
            }

            if (actionIDs != null)
            {
                foreach (Defs.GameEngineInputActionID actionID in actionIDs)
                {
                    if (actionID == Defs.GameEngineInputActionID.UICancel)
                    {
                        checkAndroidBackKey = true;
                    }
                }
            }
        }
	}

    private void Start()
    {
        if (onlyIfPanelIsSelected != null)
        {
            snapScrollView = GetComponentInParent<GameEngineSnapScrollView>();
            if (snapScrollView != null)
            {
                snapScrollViewSelectable = snapScrollView.GetComponent<Selectable>();
            }
        }

        // Resolved again here even without a menu manager, so after Start the menu and its
        // CanvasGroup are cached whenever a parent menu exists.
        menu = GetComponentInParent<GameEngineMenu>();
        if (menu != null)
        {
            menuCanvasGroup = menu.GetComponent<CanvasGroup>();
        }
    }


    // This might get a bit confusing but Key means both action & key
    void Check()
    {
        bool anyButtonDown = GameEngineSingleton<GameEngineInput>.Instance.IsAnyButtonDown(-1);
        bool androidAction = false;

        // Quick exit for the common frame with no input and no back-key watch.
        if (anyButtonDown == false && checkAndroidBackKey == false)
        {
            return;
        }

        if (anyButtonDown == true)
        {
            if (onlyIfSelected == true && GameEngineSingleton<GameEngineInput>.Instance.IsObjectSelected(gameObject) == false)
            {
                return;
            }

            if (onlyIfInteractable == true && selectable != null && selectable.interactable == false)
            {
                return;
            }

            // A menu CanvasGroup that is not interactable blocks input when either menu flag is
            // set.
            if (onlyIfMenuIsInteractable == true || onlyIfMenuIsTopLevel == true)
            {
                if (menuCanvasGroup != null && menuCanvasGroup.interactable == false)
                {
                    return;
                }
            }

            if (onlyIfMenuIsTopLevel == true)
            {
                // Blocks when this handler's menu is not the current one, when the newsfeed is
                // showing, or when the handler has no menu while some menu is current.
                if ((menu != null && menuManager != null && menuManager.CurrentMenu != menu) || GameEngineSingleton<GameEngineNewsfeed>.Instance.isShowing || (menu == null && menuManager != null && menuManager.CurrentMenu != null))
                {
                    return;
                }
            }

            if (snapScrollView != null)
            {
                if (snapScrollView.selectedTransform != onlyIfPanelIsSelected || snapScrollViewSelectable.interactable == false || GameEngineSingleton<GameEngineInput>.Instance.IsObjectSelected(snapScrollView.gameObject) == false)
                {
                    return;
                }
            }

            if (onlyIfSelectablesAreInteractable != null && onlyIfSelectablesAreInteractable.Length > 0)
            {
                foreach (Selectable selectableOnlyIf in onlyIfSelectablesAreInteractable)
                {
                    if (selectableOnlyIf != null)
                    {
                        if (selectableOnlyIf.interactable == false || selectableOnlyIf.IsActive() == false)
                        {
                            return;
                        }
                    }
                }
            }

            if (onlyIfGameObjectsAreActive != null && onlyIfGameObjectsAreActive.Length > 0)
            {
                foreach (GameObject gameObjectActive in onlyIfGameObjectsAreActive)
                {
                    if (gameObjectActive != null && gameObjectActive.activeSelf == false)
                    {
                        return;
                    }
                }
            }

            if (onlyIfGameObjectsAreNotActive != null && onlyIfGameObjectsAreNotActive.Length > 0)
            {
                foreach (GameObject gameObjectNotActive in onlyIfGameObjectsAreNotActive)
                {
                    if (gameObjectNotActive != null && gameObjectNotActive.activeSelf == true)
                    {
                        return;
                    }
                }
            }

            if (onlyIfGameObjectsHaveFocus != null && onlyIfGameObjectsHaveFocus.Length > 0)
            {
                bool focusIsGood = false;
                foreach (GameObject gameObjectFocus in onlyIfGameObjectsHaveFocus)
                {
                    if (gameObjectFocus != null && GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject == gameObjectFocus)
                    {
                        focusIsGood = true;
                        break;
                    }
                }
                if (focusIsGood == false)
                {
                    return;
                }
            }
            
            // If we are a sub panel of another menu such as a popup on top of other menus then ignore this as the parent menus may not be interactable
            
            if (onlyIfParentsAreInteractable == true)
            {
                // Includes any CanvasGroup on this object itself; a single non-interactable group
                // anywhere up the chain blocks input.
                CanvasGroup[] parentCanvasGroups = GetComponentsInParent<CanvasGroup>();
                foreach (CanvasGroup parentCanvasGroup in parentCanvasGroups)
                {
                    if (parentCanvasGroup.interactable == false)
                    {
                        return;
                    }
                }
            }

            if (onlyIfMenuIsInteractable == true && menu && menu.navigationJustEnabled == true)
            {
                return;
            }

            // Each matching key fires the button, the event and the sound again, so two listed
            // keys pressed in the same frame invoke onKeyDown twice.
            if (keys != null)
            {
                foreach (string key in keys)
                {
                    if (GameEngineSingleton<GameEngineInput>.Instance.GetButtonDown(key))
                    {
                        androidAction = true;

                        if (invokeFromButton == true && button != null)
                        {
                            button.onClick.Invoke();
                        }

                        onKeyDown.Invoke();

                        if (clickSound == true)
                        {
                            GameEngineSingleton<GameEngineAudio>.Instance.Click();
                        }
                    }
                }
            }
            
            if (actionIDs != null)
            {
                foreach (Defs.GameEngineInputActionID key in actionIDs)
                {
                    if (GameEngineSingleton<GameEngineInput>.Instance.GetButtonDown(key))
                    {
                        // Marks that a listed input already fired, so the Escape fallback below
                        // does not fire a second time for the same press.
                        androidAction = true;

                        if (invokeFromButton == true && button != null)
                        {
                            button.onClick.Invoke();
                        }

                        onKeyDown.Invoke();

                        if (clickSound == true)
                        {
                            GameEngineSingleton<GameEngineAudio>.Instance.Click();
                        }
                    }
                }
            }
        }

        // Android hack for back key
        if (androidAction == false && checkAndroidBackKey == true)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onKeyDown.Invoke();

                if (clickSound == true)
                {
                    GameEngineSingleton<GameEngineAudio>.Instance.Click();
                }
            }
        }
    }


	// Update is called once per frame
	void Update () {
        Check();
	}
}
