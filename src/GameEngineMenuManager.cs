/*
 * Runs menu navigation for a scene and starts loading the next scene. One GameEngineMenu is
 * current at a time: ShowMenu closes it and opens another, linking them through previousMenu so
 * BackMenu can walk back. PushMenu instead keeps the current menu open but non-interactive on a
 * stack that PopMenu unwinds. Awake publishes the instance in the static menuManager, and Start
 * creates that stack, so PushMenu, PopMenu and GetMenuOwner need Start to have run. Update puts
 * input focus back on the current menu whenever the selection is lost.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using PlayFab.ClientModels;



public class GameEngineMenuManager : MonoBehaviour
{
	[Header("Menu Handling")]
	public bool isMainMenu = false;
	/// <summary>
	/// The menu that has focus, or null when none is shown; in this class ShowMenu, PushMenu and
	/// PopMenu change it.
	/// </summary>
	public GameEngineMenu CurrentMenu = null;
	public GameEngineMenu intialMenu = null;
	public float initalMenuOpenDelayTime = 0;
	/// <summary>
	/// Selection seen at the end of the previous Update, used to restore focus when the selection
	/// is lost.
	/// </summary>
	public GameObject lastSelectedGameObject;
	
	
	[Header("Game Loading")]
	public GameObject canvasLoading = null;

	[Header("Common Menus")]
	public MenuNotificationPopup menuNotificationPopup = null;
	public MenuOfferPopup menuOfferPopup = null;
	public MenuRewardPopup menuRewardPopup = null;
	
	
	public Menu menuOptions = null;
	public Menu menuPlayerProfile = null;
	public Menu menuLeaderboard = null;
	public Menu menuFriends = null;
	public Menu menuWheel = null;
	public Menu menuGameMode = null;
	public MenuShop menuItems = null;
	
	public Menu menuMain = null;
	public MenuMessageCenter menuMessageCenter = null;
	public MenuChallengeRequest menuChallengeRequest = null;
	
	public MenuLoginZendator menuLoginZendator = null;

	private AsyncOperation async = null;
	
	private GameEngineMenu caller = null;

	/// <summary>
	/// Menus covered by PushMenu, most recent on top; entries are stored as object and cast back on
	/// Pop and Peek.
	/// </summary>
	private Stack popMenus;
	
	public static GameEngineMenuManager menuManager = null;
	

	// Use this for initialization
	public virtual void Awake()
	{
		menuManager = this;
		// The flag is static, so it would keep its value from the previous scene unless cleared
		// here.
		GameEngineMenu.anySpinnerActive = false;
			
		if (canvasLoading != null)
		{
			canvasLoading.gameObject.SetActive(false);
		}
	}
	
	// Use this for initialization
	public virtual void Start()
	{
		popMenus = new Stack();
		if (intialMenu)
		{
			// Opened with setPrevious true, but with nothing current there is no previous menu to
			// link.
			ShowMenu(intialMenu, true, initalMenuOpenDelayTime);
		}
	}

	public void StartGame(GameEngineMenu caller_, string sceneName, bool showLoadingCanvas = true)
	{
		caller = caller_;
		if (canvasLoading != null && showLoadingCanvas)
		{
			canvasLoading.gameObject.SetActive(true);
		}
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
					
		// caller_ must be a non-null Menu, because it is cast and dereferenced here.
		if (((Menu)caller).menuHeader != null)
		{
			((Menu)caller).menuHeader.FadeOutPanel(0);
		}
		GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = true;
		
		StartCoroutine(LoadLevel(sceneName));
	}

	IEnumerator LoadLevel(string sceneName) 
	{
		
		async = SceneManager.LoadSceneAsync(sceneName);
		// With activation held back, Unity stops reporting progress at 0.9 once loading is done
		// and only activation remains, so the loop waits for that value and then lets the scene
		// switch.
		async.allowSceneActivation = false;

		while (async.progress < 0.9f) 
		{
			yield return null;
		}

		async.allowSceneActivation = true;
	}

	//open the specified menu
	void OpenMenu(GameEngineMenu menu, float overrideOpenMenuTime = -1)
	{
		float openDelay = menu.openDelayTime;
		// -1 means no override and keeps the menu's own openDelayTime; any other value, including
		// 0, replaces it.
		if (overrideOpenMenuTime != -1)
		{
			openDelay = overrideOpenMenuTime;
		}
			
		if (openDelay != 0)
		{
			// DelayedOpenMenu opens whatever CurrentMenu is when the delay ends, which is this
			// menu only if no other menu was shown meanwhile.
			Invoke("DelayedOpenMenu", openDelay);
		}
		else
		{
			menu.IsOpen = true;	
		}		
	}

	bool MenuChainContains(GameEngineMenu menuChain, GameEngineMenu menu)
	{
		// Walks previousMenu links from menuChain; true when menu is menuChain itself or any menu
		// on its back path.
		for (GameEngineMenu mc = menuChain; mc != null; mc = mc.previousMenu)
		{
			if (menu == mc)
			{
				return true;
			}
		}
								
		return false;
	}
	
	//show the require menu, you may specify the previous navigation menu to go to on back key or not.
	//you may also specify a override open delay time
	public void ShowMenu(GameEngineMenu menu, bool setPrevious, float overrideOpenMenuTime, Action onMenuOpen, Action onMenuOpened, Action onMenuClose, Action onMenuClosed)
	{
		
		// Showing the current menu again does nothing and keeps its existing callbacks.
		if (CurrentMenu == menu)
		{
			return;
		}
			
		if (CurrentMenu != null)
		{
			CurrentMenu.IsClosing = true;
			CurrentMenu.OnMenuClosing();
			CurrentMenu.IsOpen = false;
		}

		GameEngineMenu newPrevious = CurrentMenu;
		CurrentMenu = menu;
					
		if (CurrentMenu)
		{		
			// A menu reopened while still closing: close callbacks not yet fired are fired now and
			// the Animator is rebound to its default state before opening.
			if (CurrentMenu.IsClosing)
			{
				Animator animator = CurrentMenu.GetComponent<Animator>();
				if (animator != null)
				{
					if (!CurrentMenu.onMenuCloseCalled)
					{
						CurrentMenu._OnMenuClose();
					}
					if (!CurrentMenu.onMenuClosedCalled)
					{
						CurrentMenu._OnMenuClosed();						
					}
	
					animator.Rebind();
				}			
			}		
			// Callbacks are always replaced, so passing null clears ones set by an earlier show.
			CurrentMenu.onMenuOpen = onMenuOpen;
			CurrentMenu.onMenuOpened = onMenuOpened;
			CurrentMenu.onMenuClose = onMenuClose;
			CurrentMenu.onMenuClosed = onMenuClosed;
			CurrentMenu.gameObject.SetActive(true);
			CurrentMenu.gameObject.SetActive(true);

			if (setPrevious)
			{								
				// Returning to the old menu's own previous menu keeps that menu's back link.
				// Otherwise the link is set only if the new menu is not already on the old menu's
				// back path, which keeps the chain free of loops. Example: with C back to B back
				// to A, showing A from C leaves A.previousMenu unchanged instead of pointing it at
				// C.
				if (newPrevious != null && newPrevious.previousMenu == CurrentMenu)
				{
				}
				else
				{
					if (!MenuChainContains(newPrevious, CurrentMenu))
					{
						CurrentMenu.previousMenu = newPrevious;
					}
				}
			}		
			// Last sibling is drawn above the other menus under the same parent.
			CurrentMenu.gameObject.transform.SetAsLastSibling();
			CurrentMenu.OnMenuOpening();
			OpenMenu(CurrentMenu, overrideOpenMenuTime);
		}
	}
	
	public void ShowMenu(GameEngineMenu menu, Action onMenuOpen = null, Action onMenuOpened = null, Action onMenuClose = null, Action onMenuClosed = null)
	{
		ShowMenu(menu, true, -1, onMenuOpen, onMenuOpened, onMenuClose, onMenuClosed); 
	}
		
	public void ShowMenu(GameEngineMenu menu, bool setPrevious, float overrideOpenMenuTime = -1)
	{
		ShowMenu(menu, setPrevious, overrideOpenMenuTime, null, null, null, null);
	}
	
	void DelayedOpenMenu() 
	{
		if (CurrentMenu != null)
		{
			CurrentMenu.IsOpen = true;
		}
	}
	
	//back navigation
	public void BackMenu()
	{
		// With no previousMenu this closes the current menu and leaves CurrentMenu null; with no
		// current menu it does nothing.
		if (CurrentMenu != null)
		{
			ShowMenu(CurrentMenu.previousMenu, false);
		}
	}
	
	public void PushMenu(GameEngineMenu menu, Action onMenuOpen = null, Action onMenuOpened = null, Action onMenuClose = null, Action onMenuClosed = null)
	{
		// A null menu is ignored here, whereas ShowMenu with null closes the current menu.
		if (menu == null)
		{
			return;
		}
				
		if (CurrentMenu != null)
		{
			// The covered menu stays open and only loses input; PopMenu gives input back.
			popMenus.Push(CurrentMenu);
			CurrentMenu.DisableNavigation();
			CurrentMenu.OnMenuPush();
			
			if (CurrentMenu.GetComponent<UnityEngine.CanvasGroup>() != null)
			{
				CurrentMenu.GetComponent<UnityEngine.CanvasGroup>().interactable = false;
			}
		}
		
		GameEngineMenu pushedMenu = CurrentMenu;
		CurrentMenu = menu;
					
		if (CurrentMenu)
		{		
			if (CurrentMenu.IsClosing)
			{
				Animator animator = CurrentMenu.GetComponent<Animator>();
				if (animator != null)
				{
					// Both close callbacks are fired directly here, without the called-flag checks
					// ShowMenu uses, and IsClosing is cleared.
					CurrentMenu.OnMenuClose();
					CurrentMenu.OnMenuClosed();
					animator.Rebind();
					CurrentMenu.IsClosing = false;
				}			
			}		
			CurrentMenu.onMenuOpen = onMenuOpen;
			CurrentMenu.onMenuOpened = onMenuOpened;
			CurrentMenu.onMenuClose = onMenuClose;
			CurrentMenu.onMenuClosed = onMenuClosed;
			CurrentMenu.gameObject.SetActive(true);
			CurrentMenu.gameObject.SetActive(true);
			
			// No back link: BackMenu on a pushed menu closes it and leaves CurrentMenu null
			// without popping the stack; PopMenu is what restores the covered menu.
			CurrentMenu.previousMenu = null;

			CurrentMenu.gameObject.transform.SetAsLastSibling();
			CurrentMenu.OnMenuOpening();
			OpenMenu(CurrentMenu);
			
			if (pushedMenu != null)
			{
				pushedMenu.OnMenuPushed();	
			}					
		}		
	}
	
	public GameEngineMenu GetPreviousMenu()
	{
		return null;
	}
	
	/// <summary>
	/// ignoreNotify skips OnMenuPop and OnMenuPoped but not the close of the current menu. With an
	/// empty stack the current menu closes and CurrentMenu becomes null.
	/// </summary>
	public void PopMenu(bool ignoreNotify = false)
	{
		GameEngineMenu restoredMenu = null;
		if (popMenus.Count > 0)
		{
			restoredMenu = popMenus.Pop() as GameEngineMenu;
		}
				
		if (restoredMenu != null && !ignoreNotify)
		{
			// The restored menu is told before the current menu starts closing.
			restoredMenu.OnMenuPop(CurrentMenu);	
		}
		
		if (CurrentMenu != null)
		{
			CurrentMenu.IsClosing = true;
			CurrentMenu.OnMenuClosing();
			CurrentMenu.IsOpen = false;
		}
		
		if (restoredMenu != null)
		{
			GameEngineMenu closedMenu = CurrentMenu;
			CurrentMenu = restoredMenu;
			
			if (CurrentMenu.GetComponent<UnityEngine.CanvasGroup>() != null)
			{
				CurrentMenu.GetComponent<UnityEngine.CanvasGroup>().interactable = true;
			}
			
			CurrentMenu.EnableNavigation();
			if (!ignoreNotify)
			{
				CurrentMenu.OnMenuPoped(closedMenu);
			}
		}
		else
		{
			CurrentMenu = null;
		}
	}
	
	public virtual void Update()
	{
		if (GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject == null ||
			!GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject.activeInHierarchy)
		{
			// Acts only when the current menu accepts input and defines an initial selection; it
			// returns to the last selection if that is still selectable, else to the menu's
			// initial one.
			if (CurrentMenu != null && CurrentMenu._canvasGroup.interactable)
			{
				if (CurrentMenu.initialSelectedGameObject != null || (CurrentMenu.initialSelectables != null && CurrentMenu.initialSelectables.Count > 0))
				{
					if (lastSelectedGameObject != null)
					{
						Selectable lastSelectable_ = lastSelectedGameObject.GetComponent<Selectable>();
						if (GameEngineFocusable.IsSelectable(lastSelectable_))
						{
							GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = lastSelectable_.gameObject;
						}
						else
						{
							CurrentMenu.FocusInitialSelectable();	
						}
					}
					else
					{
						CurrentMenu.FocusInitialSelectable();
					}
				}
			}
		}
		
		// Recorded every frame, so when the selection is lost this still holds the object selected
		// one frame earlier.
		lastSelectedGameObject = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;
	}

	/// <summary>
	/// Keys are added with Dictionary.Add, so dict must not already contain CurrentMenu, OwnerMenu
	/// or Location or it throws. Location is added even when no manager exists.
	/// </summary>
	public static void AddMenuLocationData(Dictionary<string, object> dict)
	{
		if (menuManager != null)
		{
			if (menuManager.CurrentMenu != null && !String.IsNullOrEmpty(menuManager.CurrentMenu.location))
			{
				dict.Add("CurrentMenu", menuManager.CurrentMenu.location);
			}
			
			GameEngineMenu owner_ = menuManager.GetMenuOwner();
			if (owner_ != null && !String.IsNullOrEmpty(owner_.location))
			{
				dict.Add("OwnerMenu", owner_.location);
			}
		}
		
		dict.Add("Location", GameEngineSingleton<GameEngine>.Instance.location);
	}

	/// <summary>
	/// The menu under the current pushed menu; null when nothing is pushed.
	/// </summary>
	public GameEngineMenu GetMenuOwner()
	{
		if (popMenus.Count > 0)
		{
			return popMenus.Peek() as GameEngineMenu;
		}
		
		return null;
	}
	
	
}
