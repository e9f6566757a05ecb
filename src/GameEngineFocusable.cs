/*
 * Gives a UI element controller and keyboard focus feedback and its own directional navigation.
 * Awake gathers the texts, images and "Focus" objects to recolor or show. Event-system callbacks
 * and OnEnable/OnDisable set isSelected, and UpdateSelectedState applies the focus or normal
 * colors and visibility. While selected, Update pulses their alpha through Flash. On a UISubmit
 * press that passes the menu and newsfeed checks, Update queues the first confirm target, and
 * LateUpdate then selects it. When overideStandardNavigation is set, OnMove navigates with the
 * per-direction arrays.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class GameEngineFocusable : MonoBehaviour, ISelectHandler, IDeselectHandler, IUpdateSelectedHandler, IMoveHandler {
    [Header("Focus Navigation")]
    [HideInInspector] public bool disableNavigation = false;
    /// <summary>
    /// When true, Awake gives the Selectable explicit navigation with no targets, so Unity's own
    /// movement does nothing and OnMove's arrays decide.
    /// </summary>
    public bool overideStandardNavigation = false;
    /// <summary>
    /// Read by IsSelectable on target objects, and lets a non-interactable element still take
    /// focus.
    /// </summary>
    public bool selectableIfNotInteractable = false;
    /// <summary>
    /// Candidate targets for each direction, tried in order, and the first that passes IsSelectable
    /// wins.
    /// </summary>
    public Selectable[] up;
    public Selectable[] down;
    public Selectable[] left;
    public Selectable[] right;
    /// <summary>
    /// Only the first entry is used as the submit target, and only if it passes IsSelectable.
    /// </summary>
    public Selectable[] confirm;
    /// <summary>
    /// Falls back to Selectable.FindSelectable in that direction when no listed target can take
    /// focus.
    /// </summary>
    public bool upAuto = false;
    public bool downAuto = false;
    public bool leftAuto = false;
    public bool rightAuto = false;
    Selectable selectable;

    [Header("Focus Text")]
    public bool highlightText = true;
    /// <summary>
    /// If this is empty while highlightText is true, Awake searches this object and then its
    /// children instead.
    /// </summary>
    public Text[] highlightTextObjects;

    [Header("Focus Image")]
    public bool highlightImage = false;
    public Image[] highlightImageObjects;

    [Header("Focus Activatable")]
    public bool activateFocusObject = false;
    public GameObject[] activableObjects;

    [Header("Colors")]
    public Color colorNormal = Defs.kGameEngineFocusDefaultColorNormal;
    public Color colorFocus = Defs.kGameEngineFocusDefaultColorFocus;

    [Header("Flash")]
    public bool flashFocusText = true;
    public bool flashFocusImage = true;
    public bool flashFocusObject = true;
    public float flashMin = 0.3f;
    public float flashSpeed = 6.0f;
    /// <summary>
    /// Scales the pulse alpha. With the defaults the alpha ranges from 0.3 × 0.3 = 0.09 to 1.3 ×
    /// 0.3 = 0.39.
    /// </summary>
    public float flashMultiplier = 0.3f;

    public bool isSelected = false;
    [HideInInspector] public Navigation.Mode savedNavigation;

    public UnityEvent onSelect;

    List<Text> listTextObjects;
    List<Image> listImageObjects;
    List<GameObject> listGameObjects;

    float flashTime = 0.0f;

    GameEngineMenu menu;
    CanvasGroup menuCanvasGroup;
    GameEngineMenuManager menuManager;

    /// <summary>
    /// Set in Update on submit and consumed in LateUpdate, so the focus change lands only after all
    /// Update calls of the frame.
    /// </summary>
    GameObject switchFocusOnLateTo;

    public void Awake() {
        selectable = GetComponent<Selectable>();

        // Menu references are looked up here only when a menu manager exists. Start repeats the
        // menu lookup either way.
        menuManager = GameEngineMenuManager.menuManager;

        if(menuManager != null) {
            menu = GetComponentInParent<GameEngineMenu>();
            if(menu != null) {
                menuCanvasGroup = menu.GetComponent<CanvasGroup>();
            }
        }

        if(overideStandardNavigation) {
            Navigation nav = new Navigation();
            nav.mode = Navigation.Mode.Explicit;
            selectable.navigation = nav;
        }

        // find text components to highlight
        if(highlightText && highlightTextObjects.Length == 0) {
            // Prefers a Text on this object and collects child Texts only when it has none. If
            // neither exists, listTextObjects stays null and text highlighting and flashing are
            // skipped.
            Text tex = GetComponent<Text>();
            if(tex != null) {
                if(listTextObjects == null) listTextObjects = new List<Text>();
                listTextObjects.Add(tex);
            } else {
                Text[] texs = GetComponentsInChildren<Text>();
                if(texs != null && texs.Length > 0) {
                    if(listTextObjects == null) listTextObjects = new List<Text>();
                    foreach(Text t in texs) {
                        listTextObjects.Add(t);
                    }
                }
            }
        } else {
            // Reached when highlightText is false or objects were assigned. The list then holds
            // the assigned objects even with highlighting off, and Flash still pulses them when
            // flashFocusText is true.
            listTextObjects = new List<Text>();
            foreach(Text tex in highlightTextObjects) {
                listTextObjects.Add(tex);
            }
        }

        // find image components to highlight
        if(highlightImage && highlightImageObjects.Length == 0) {
            Image img = GetComponent<Image>();
            if(img != null) {
                if(listImageObjects == null) listImageObjects = new List<Image>();
                listImageObjects.Add(img);
            } else {
                Image[] imgs = GetComponentsInChildren<Image>();
                if(imgs != null && imgs.Length > 0) {
                    if(listImageObjects == null) listImageObjects = new List<Image>();
                    foreach(Image i in imgs) {
                        listImageObjects.Add(i);
                    }
                }
            }
        } else {
            // UpdateSelectedState recolors these images whether or not highlightImage is set, so
            // an assigned array takes effect either way.
            listImageObjects = new List<Image>();
            foreach(Image img in highlightImageObjects) {
                listImageObjects.Add(img);
            }
        }

        // find focus objects to show
        if(activateFocusObject && activableObjects.Length == 0) {
            Transform focus = transform.Find("Focus");
            if(focus == null) {
                foreach(Transform t in transform) {
                    if(t.name == "Focus") {
                        Image i = t.GetComponent<Image>();
                        if(i != null) {
                            // Focus overlays get raycasts turned off so they do not catch pointer
                            // input meant for the element beneath.
                            i.raycastTarget = false;
                        }
                        focus = t;
                        break;
                    }
                }
            }
            if(focus != null) {
                Image i = focus.GetComponent<Image>();
                if(i != null) {
                    i.raycastTarget = false;
                }
                listGameObjects = new List<GameObject>();
                listGameObjects.Add(focus.gameObject);
            }
        } else {
            listGameObjects = new List<GameObject>();
            foreach(GameObject go in activableObjects) {
                if(go != null) {
                    Image i = go.GetComponent<Image>();
                    if(i != null) {
                        i.raycastTarget = false;
                    }
                }
                listGameObjects.Add(go);
            }
        }
    }

    void Start() {
        menu = GetComponentInParent<GameEngineMenu>();
        if(menu != null) {
            menuCanvasGroup = menu.GetComponent<CanvasGroup>();
        }

        switchFocusOnLateTo = null;
    }

    public void OnEnable() {
        // If the input system already points at this object when it becomes active, this counts as
        // a fresh selection so onSelect and flashing run. Otherwise only the colors are refreshed.
        if(!isSelected && GameEngineInput.Instance.selectedGameObject == gameObject) {
            Select();
        } else {
            UpdateSelectedState();
        }
    }

    public void OnDisable() {
        isSelected = false;
        UpdateSelectedState();
    }

    public void OnSelect(BaseEventData eventData) {
        Select();
    }

    public void Select() {
        // Focus feedback needs a controller or keyboard. Without either, isSelected is left as it
        // was and UpdateSelectedState shows the normal look.
        if(GameEngineInput.Instance.IsControllerConnected() || GameEngineInput.Instance.IsKeyboardConnected()) {
            isSelected = true;
            onSelect.Invoke();
            // Starting at 1 means that, with the defaults, the first pulse alpha is ((sin 6 + 1) /
            // 2 + 0.3) × 0.3 ≈ 0.20.
            flashTime = 1.0f;
            Flash();
        }
        UpdateSelectedState();
    }

    public void OnUpdateSelected(BaseEventData eventData) {
    }

    /// <summary>
    /// Repeats Select's device check, so a selected element shows the normal look while no
    /// controller or keyboard is connected. Text colors change only when highlightText is true.
    /// </summary>
    void UpdateSelectedState() {
        if(isSelected && (GameEngineInput.Instance.IsControllerConnected() || GameEngineInput.Instance.IsKeyboardConnected())) {
            if(listGameObjects != null) {
                foreach(GameObject go in listGameObjects) {
                    if(go != null) {
                        go.SetActive(true);
                    }
                }
            }

            if(highlightText && listTextObjects != null) {
                foreach(Text t in listTextObjects) {
                    if(t != null) {
                        t.color = colorFocus;
                    }
                }
            }

            if(listImageObjects != null) {
                foreach(Image i in listImageObjects) {
                    if(i != null) {
                        i.color = colorFocus;
                    }
                }
            }
        } else {
            if(listGameObjects != null) {
                foreach(GameObject go in listGameObjects) {
                    if(go != null) {
                        go.SetActive(false);
                    }
                }
            }

            if(highlightText && listTextObjects != null) {
                foreach(Text t in listTextObjects) {
                    if(t != null) {
                        t.color = colorNormal;
                    }
                }
            }

            if(listImageObjects != null) {
                foreach(Image i in listImageObjects) {
                    if(i != null) {
                        i.color = colorNormal;
                    }
                }
            }
        }
    }

    public void OnDeselect(BaseEventData eventData) {
        // While the game is quitting, deselect events leave state and colors untouched.
        if(GameEngine.isQuitting) {
            return;
        }
        isSelected = false;
        UpdateSelectedState();
    }

    public void Flash() {
        // Maps the sine into 0..1 and then adds flashMin. See flashMultiplier for the resulting
        // alpha range.
        float f = (Mathf.Sin(flashTime * flashSpeed) + 1.0f) / 2.0f;
        f += flashMin;

        if(flashFocusText && listTextObjects != null) {
            foreach(Text t in listTextObjects) {
                if(t != null) {
                    t.color = new Color(colorFocus.r, colorFocus.g, colorFocus.b, f * flashMultiplier);
                }
            }
        }

        if(flashFocusImage && listImageObjects != null) {
            foreach(Image i in listImageObjects) {
                if(i != null) {
                    i.color = new Color(colorFocus.r, colorFocus.g, colorFocus.b, f * flashMultiplier);
                }
            }
        }

        if(flashFocusObject && listGameObjects != null) {
            foreach(GameObject go in listGameObjects) {
                if(go != null) {
                    Image i = go.GetComponent<Image>();
                    if(i != null) {
                        // Keeps each focus object's own color and pulses only its alpha.
                        i.color = new Color(i.color.r, i.color.g, i.color.b, f * flashMultiplier);
                    }
                }
            }
        }
    }

    public void Update() {
        // Each frame this overwrites the alpha that UpdateSelectedState set with the focus color.
        if(isSelected) {
            flashTime += Time.deltaTime;
            Flash();
        }

        // Submit is handled only when a confirm target exists and this object is the current
        // selection. Each early return below leaves focus unchanged.
        if(confirm != null && confirm.Length > 0 && GameEngineInput.Instance.IsAnyButtonDown() && GameEngineInput.Instance.GetButtonDown("UISubmit")) {
            if(!GameEngineInput.Instance.IsObjectSelected(gameObject)) {
                return;
            }

            if(selectable != null && selectable.interactable == false) {
                // do not handle this, e.g HUD will not work without!
                return;
            }

            if(menuCanvasGroup != null && menuCanvasGroup.interactable == false) {
                // do not handle this, e.g HUD will not work without!
                return;
            }

            // Precedence: (menu && manager && not current) || newsfeed showing || (no menu && manager
            // && some menu is current).
            if(menu != null && menuManager != null && menuManager.CurrentMenu != menu || (GameEngineNewsfeed.Instance.isShowing || (menu == null && menuManager != null && menuManager.CurrentMenu != null))) {
                return;
            }

            if (menu && menu.navigationJustEnabled) {
                return;
            }

            GameEngineAudio.Instance.Click();

			// Only the first confirm entry is tried. If it cannot take focus, the click still
			// plays but focus stays here.
			if (IsSelectable(confirm[0])) { 
				switchFocusOnLateTo = confirm[0].gameObject; 
			}
        }
    }

    public void LateUpdate() {
        if(switchFocusOnLateTo != null) {
            GameEngineInput.Instance.selectedGameObject = switchFocusOnLateTo;
        }
        // Cleared every frame so a queued switch is applied at most once.
        switchFocusOnLateTo = null;
    }

    public void InvokeButtonClick(Button button) {
        // Sends a submit event to the button through the event system, as a controller submit
        // would.
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.submitHandler);
    }

    void FocusSelectable(Selectable selectable) {
        GameEngineInput.Instance.selectedGameObject = selectable.gameObject;
    }

    /// <summary>
    /// Focuses and returns the first target that passes IsSelectable. Returns null for a null or
    /// empty array or when none qualify, and OnMove uses that null to fall back to automatic
    /// navigation.
    /// </summary>
    public Selectable FocusNextSelectable(Selectable[] selectables) {
        if(selectables != null && selectables.Length > 0) {
            foreach(Selectable s in selectables) {
                if(IsSelectable(s)) {
                    FocusSelectable(s);
                    return s;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Asks this object's Selectable for the nearest selectable in the given direction and focuses
    /// it only if it passes IsSelectable. Otherwise focus stays put.
    /// </summary>
    public void FocusAutoSelectable(Vector3 direction) {
        Selectable s = GetComponent<Selectable>();

        if(s != null) {
            s = s.FindSelectable(direction);

            if(s != null && IsSelectable(s)) {
                FocusSelectable(s);
                return;
            }
        }
    }

    /// <summary>
    /// True for an active target that is interactable, or for a non-interactable one whose
    /// GameEngineFocusable has selectableIfNotInteractable set. False for null or inactive targets.
    /// </summary>
    public static bool IsSelectable(Selectable selectable) {
        if(selectable == null) {
            return false;
        }
        if(selectable.gameObject.activeInHierarchy) {
            if(selectable.IsInteractable()) {
                return true;
            } else {
                GameEngineFocusable f = selectable.GetComponent<GameEngineFocusable>();
                if(f != null && f.selectableIfNotInteractable) {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    public void OnMove(AxisEventData eventData) {
        if(disableNavigation) {
            return;
        }

        // Each direction first tries its explicit list. The auto fallback runs only when that list
        // yields nothing and the matching auto flag is set. Without overideStandardNavigation
        // nothing happens here.
        switch(eventData.moveDir) {
            case MoveDirection.Right:
                if(overideStandardNavigation && FocusNextSelectable(right) == null && rightAuto) {
                    FocusAutoSelectable(Vector3.right);
                }
                break;
            case MoveDirection.Up:
                if(overideStandardNavigation && FocusNextSelectable(up) == null && upAuto) {
                    FocusAutoSelectable(Vector3.up);
                }
                break;
            case MoveDirection.Left:
                if(overideStandardNavigation && FocusNextSelectable(left) == null && leftAuto) {
                    FocusAutoSelectable(Vector3.left);
                }
                break;
            case MoveDirection.Down:
                if(overideStandardNavigation && FocusNextSelectable(down) == null && downAuto) {
                    FocusAutoSelectable(Vector3.down);
                }
                break;
        }
    }

    void OnDestroy() {
        // make sure all focus on a menu are removed when the menu or this focus component gets destroyed
        if(selectable != null) {
            GameEngineMenu menu = GetComponentInParent<GameEngineMenu>();
            if(menu != null) {
                menu.RemoveInitialSelectable(selectable);
            }
        }
    }

    // helper
    public void SetNavigationUp(Selectable next) {
        // Each setter replaces the whole list with one target or clears it with null. A null list
        // makes FocusNextSelectable return null, so the auto flag can take over.
        if(next == null) {
            up = null;
        } else {
            up = new Selectable[1];
            up[0] = next;
        }
    }
    public void SetNavigationConfirm(Selectable next) {
        if(next == null) {
            // A null confirm list turns off submit handling in Update.
            confirm = null;
        } else {
            confirm = new Selectable[1];
            confirm[0] = next;
        }
    }
    public void SetNavigationDown(Selectable next) {
        if(next == null) {
            down = null;
        } else {
            down = new Selectable[1];
            down[0] = next;
        }
    }
    public void SetNavigationLeft(Selectable next) {
        if(next == null) {
            left = null;
        } else {
            left = new Selectable[1];
            left[0] = next;
        }
    }
    public void SetNavigationRight(Selectable next) {
        if(next == null) {
            right = null;
        } else {
            right = new Selectable[1];
            right[0] = next;
        }
    }
}
