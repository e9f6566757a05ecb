// The scenes the game loads by name, with the root objects each holds and what its scene file binds
// (Unity keeps these in scene files). The loader fills every other serialized reference (see DESIGN.md).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The components on its own object that a scene object's code fetches.</summary>
    static readonly Dictionary<Type, Type[]> ComponentsFetched = new Dictionary<Type, Type[]>
    {
        { typeof(GameEngineScrollView), new[] { typeof(RectTransform), typeof(ScrollRect) } },
        { typeof(GameEngineSnapScrollView), new[] { typeof(RectTransform), typeof(ScrollRect) } },
        { typeof(GameEngineFocusable), new[] { typeof(Button) } },
        { typeof(MenuButton), new[] { typeof(Button), typeof(CanvasGroup) } },
        { typeof(GameEngineShopItemPurchasableButton), new[] { typeof(Image), typeof(CanvasGroup) } },
        { typeof(GameEngineSpriteResource), new[] { typeof(Image) } },
        { typeof(GameEngineShopCategoryPanel), new[] { typeof(Image) } },
        { typeof(GameEngineMoreGamesMenu), new[] { typeof(AudioSource) } },
        { typeof(GameEngineNewsfeedMenu), new[] { typeof(AudioSource) } },
    };

    public static void Register()
    {
        EngineHost.PrepareSceneObject = (go, type) =>
        {
            // A menu is a full-screen panel that fades with a canvas group, opened by the menu animator.
            if (typeof(GameEngineMenu).IsAssignableFrom(type))
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<CanvasGroup>();
                Animator animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("MenuAnimator");
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            foreach (var needs in ComponentsFetched)
            {
                if (needs.Key.IsAssignableFrom(type))
                {
                    foreach (Type component in needs.Value)
                    {
                        go.AddComponent(component);
                    }
                }
            }
        };
        // The input manager's actions, by the names the game's ids have.
        foreach (Defs.GameEngineInputActionID id in Enum.GetValues(typeof(Defs.GameEngineInputActionID)))
        {
            Rewired.ReInput.DefineAction((int)id, id.ToString());
        }
        EngineHost.RegisterScene("Menu", BuildMenu, BindMenu);
        EngineHost.RegisterScene("Level_Stadium1", BuildStadium, BindStadium);
    }

    static void BuildMenu()
    {
        new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("MenuHeader") { tag = "MenuHeader" }.AddComponent<MenuHeader>();
        MenuManager manager = new GameObject("MenuManager").AddComponent<MenuManager>();
        manager.isMainMenu = true;
        manager.rewardPlayedTutorial = Resources.Load<GameEngineItemDefinition>("Items/RewardPlayedTutorial");
        manager.gameModeDefinitionTutorial = Resources.Load<GameModeDefinition>("GameModes/GameModeTutorial");
        manager.teamTutorialHome = Resources.Load<TeamDefinition>("Teams/Team01");
        manager.teamTutorialAway = Resources.Load<TeamDefinition>("Teams/Team02");
        manager.intialMenu = manager.menuMain = MakeMenu<MenuMain>();
        // The game-mode menu (PLAY): the manager and the title menu both name it; each part adds its buttons.
        manager.menuGameMode = MakeMenu<MenuGameMode>();
        manager.menuGameMode.location = "GameMode";
        BuildSafeArea(manager);
        BuildAccount(manager);
        BuildShop(manager);
        BuildPlay(manager);
        BuildSeason(manager);
    }

    static T MakeMenu<T>() where T : GameEngineMenu
    {
        var go = new GameObject(typeof(T).Name);
        EngineHost.PrepareSceneObject(go, typeof(T));
        return go.AddComponent<T>();
    }

    // A button bound to the handler; with an argument, the inspector's static argument that it passes.
    static void Bind(Button button, Component target, string method, string argument = null)
    {
        button.onClick.AddPersistentListener(target, method, argument);
    }

    static void Bind(GameObject panel, Component target, string method, string argument = null)
    {
        Bind(panel.GetComponent<Button>() ?? panel.AddComponent<Button>(), target, method, argument);
    }

    /// <summary>The phone's back key on a menu's back or close button, as its prefab holds it: a key handler that lists
    /// UICancel (so the Escape key on a build without a keyboard) and runs what the button runs.</summary>
    static GameEngineKeyHandler BackKey(Component button)
    {
        GameEngineKeyHandler handler = button.gameObject.AddComponent<GameEngineKeyHandler>();
        handler.actionIDs = new[] { Defs.GameEngineInputActionID.UICancel };
        handler.onlyIfSelected = false;
        handler.onKeyDown = new UnityEngine.Events.UnityEvent();
        handler.onKeyDown.m_PersistentCalls.AddRange(button.GetComponent<Button>()?.onClick.m_PersistentCalls ?? new List<UnityEngine.Events.PersistentCall>());
        return handler;
    }

    static void BindMenu()
    {
        MenuManager manager = UnityEngine.Object.FindObjectOfType<MenuManager>();
        var main = (MenuMain)manager.menuMain;
        main.rewardPlayedTutorial = manager.rewardPlayedTutorial;
        main.buttons = new[] { main.buttonPlay, main.buttonAutoPlay, main.buttonMoreGames, main.buttonSettings, main.buttonTutorial };
        Bind(main.buttonPlay, main, "OnPlayClicked");
        Bind(main.buttonAutoPlay, main, "OnAutoPlayClicked");
        Bind(main.buttonMoreGames, main, "OnMoreGamesClicked");
        Bind(main.buttonSettings, main, "OnSettingsClicked");
        Bind(main.buttonTutorial, main, "OnTutorialClicked");
        BackKey(main).onKeyDown.AddPersistentListener(main, "OnAskQuit");
        foreach (Dialog dialog in new[] { main.prefabDialog, main.prefabDialogScroll }.Distinct())
        {
            Bind(dialog.panelButtonLeft, dialog, "OnLeftButtonClicked");
            Bind(dialog.panelButtonMiddle, dialog, "OnMiddleButtonClicked");
            Bind(dialog.panelButtonRight, dialog, "OnRightButtonClicked");
            BackKey(dialog).onKeyDown.AddPersistentListener(dialog, "OnCloseClicked");
        }
        BindAccount(manager);
        BindShop(manager);
        BindPlay(manager);
        BindSeason(manager);
    }
}
