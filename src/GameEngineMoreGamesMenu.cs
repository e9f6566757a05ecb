/*
 * Builds a grid of game entries from the GameEngineMoreGames definitions by cloning the first
 * child of the scroll content once per definition. The template is then destroyed. Each entry
 * opens its store link through MakeAffiliateLink, or its trailer. While the menu is open, it
 * follows screenPropertiesChanged to switch between a horizontal and a vertical grid. The banner
 * ad is force-hidden once the menu has opened and released again by Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineMoreGamesEntry : MonoBehaviour
{
    GameEngineMenuManager menuManager;
    public Text labelDescription;
    public string gameName;
    public Image imagePreview;
    public Image imageGet;
    [HideInInspector]
    public string link;
    [HideInInspector]
    public string trailerLink;

    public Image imagePlayVideo;

    // Use this for initialization
    public void Start() {
        // Picks the "get" button sprite from Resources by platform: Amazon gets its own sprite,
        // and every other platform gets the Android one.
        menuManager = GameEngineMenuManager.menuManager;

        if (GameEngineSingleton<GameEngineDevice>.Instance.platform == GameEngineDevice.Platform.Amazon)
        {
            imageGet.sprite = Resources.Load<Sprite>("GameEngineMoreGamesMenuGetAmazon");
        }
        else
        {
            imageGet.sprite = Resources.Load<Sprite>("GameEngineMoreGamesMenuGetAndroid");
        }
    }

    public void OnClick() {

        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Moregames:Click:"+gameName);

        Debug.Log("open url: "+GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(link));
        Application.OpenURL( GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(link) );
    }

    public void OnPlayVideoClicked()
    {
        // Entries without a trailer stay silent; their play button is hidden by the menu anyway.
        if (string.IsNullOrEmpty(trailerLink))
        {
            return;
        }
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        Application.OpenURL(trailerLink);
    }
}

public class GameEngineMoreGamesMenu : Menu {
    AudioSource audioSource;
    public ScrollRect scrollRect;
    public RectTransform entriesList;
    public GameEngineMoreGames prefabGameEngineMoreGames;
    public GameEngineMoreGamesEntry sourceEntry;
    public GridLayoutGroup gridLayoutGroup;

    public override void Awake() {
        audioSource = GetComponent<AudioSource>();
        base.Awake();
    }

    // Use this for initialization
    public override void Start() {
        // Must run before the template child is removed. A definition with no trailer hides its
        // play button. A definition with no store link keeps its entry but deactivates it.
        base.Start();

        sourceEntry = scrollRect.content.GetChild( 0 ).GetComponent<GameEngineMoreGamesEntry>();

        foreach( GameEngineMoreGamesDefinition def in prefabGameEngineMoreGames.definitions ) {
            GameEngineMoreGamesEntry copyEntry = GameObject.Instantiate( sourceEntry.gameObject ).GetComponent<GameEngineMoreGamesEntry>();
            copyEntry.transform.SetParent( entriesList, false );

            copyEntry.gameName = def.gameName;
            copyEntry.link = def.storeLink.get();
            copyEntry.imagePreview.sprite = def.previewSprite;
            copyEntry.labelDescription.text = def.gameName.ToUpper();

            if (string.IsNullOrEmpty(def.trailerLink.get())) {
                copyEntry.imagePlayVideo.gameObject.SetActive(false);

            } else {
                copyEntry.imagePlayVideo.gameObject.SetActive(true);
				copyEntry.trailerLink = def.trailerLink.get();
			}

			if ( string.IsNullOrEmpty( copyEntry.link )) {
                copyEntry.gameObject.SetActive( false );
            }
        }
        
        // DestroyImmediate removes the template this frame, so it never shows as an extra grid
        // cell.
        DestroyImmediate( sourceEntry.gameObject );
    }

    /// <summary>
    /// Landscape uses two rows of cells a third of the viewport wide and scrolls horizontally;
    /// portrait uses two columns a third high and scrolls vertically. A 1200×600 landscape viewport
    /// gives 400×300 cells.
    /// </summary>
    public void OnScreenPropertiesChanged() {

        RectTransform scrollRectTransform = scrollRect.GetComponent<RectTransform>();
        if ( Screen.width > Screen.height ) {
            scrollRect.vertical = false;
            scrollRect.horizontal = true;

            gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            gridLayoutGroup.constraintCount = 2;
            gridLayoutGroup.cellSize = new Vector2( scrollRectTransform.rect.size.x / 3, scrollRectTransform.rect.size.y / 2 );
            gridLayoutGroup.spacing = new Vector2( 0, 0 );
            gridLayoutGroup.startAxis = GridLayoutGroup.Axis.Vertical;

        } else {
            scrollRect.vertical = true;
            scrollRect.horizontal = false;

            gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            gridLayoutGroup.constraintCount = 2;
            gridLayoutGroup.cellSize = new Vector2(scrollRectTransform.rect.size.x / 2, scrollRectTransform.rect.size.y / 3);
            gridLayoutGroup.spacing = new Vector2(0, 0);
            gridLayoutGroup.startAxis = GridLayoutGroup.Axis.Horizontal;

        }
    
        scrollRect.GetComponent<GameEngineSnapScrollView>().RebuildContent();
    }

    public override void OnMenuOpen() {
        base.OnMenuOpen();
        // Subscribes on every open and unsubscribes in OnMenuClosed, so the handler is never
        // registered twice while the menu is open.
        GameEngine.screenPropertiesChanged += OnScreenPropertiesChanged;
        OnScreenPropertiesChanged();

        scrollRect.verticalNormalizedPosition = 1;

        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Moregames:Show");
		// Repeats the layout and scroll reset 0.1 s later, once the rect sizes have settled.
		Invoke("FixupScroll", 0.1f);
    }

    public void FixupScroll()
    {
        // Yes, this again
        OnScreenPropertiesChanged();
        scrollRect.verticalNormalizedPosition = 1;
    }

    public override void OnMenuOpened() {
        GameEngineSingleton<GameEngineAds>.Instance.ForceHideBanner( true );
        base.OnMenuOpened();
    }

    public override void OnMenuClosed() {
        base.OnMenuClosed();
        GameEngine.screenPropertiesChanged -= OnScreenPropertiesChanged;
    }

    void Close() {
        // Undoes the banner hiding from OnMenuOpened before popping the menu.
        GameEngineSingleton<GameEngineAds>.Instance.ForceHideBanner( false );
        GameEngineMenuManager.menuManager.PopMenu( false );
    }

    public void OnCloseClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        Close();
    }

    public void OnGetItClicked(string url)
    {
        
        
		audioSource.Play();

		Application.OpenURL( url );
	}



    public void OnTrailersClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // Opens a fixed trailer playlist.
        Application.OpenURL( "https://youtu.be/LCScQ_5MHSU?list=PLeqX56cv2Xqvlmh7BCvt7JJJH7d2iNbzS" );
    }

    public void OnFacebookClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        Application.OpenURL( "https://www.facebook.com/Zendator" );
    }

    public void EnsureVisible(GameEngineMoreGamesEntry entry)
    {
        Debug.Log("EnsureVisible " + entry.gameName);
        scrollRect.GetComponent<GameEngineSnapScrollView>().EnsureVisible(entry.transform);
    }
}
