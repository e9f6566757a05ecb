//-----------------------------------------------------------------------------

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//-----------------------------------------------------------------------------

public class Global : MonoBehaviour
{
    //-------------------------------------------------------------------------

    public HUD       hud;
    public Game      game;

	[HideInInspector] public bool isPaused;

    public bool      playersReady;

    public Dictionary<int,int>   animationHashes = new Dictionary<int,int>();

    public GameEngineMenuManager menuManager;

    static Global    _global;

    //-------------------------------------------------------------------------

    public static Global global
    {
        get
        {
            // The first read does the lookup through the scene object named "Global" and caches
            // it, so later reads skip `GameObject.Find`.
            if (_global == null) {
                if (GameObject.Find("Global") == null) {
                    Debug.Log("GLOBAL NULL!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                }
                _global = GameObject.Find("Global").GetComponent<Global>();
            }
            return _global;
        }
        set
        {
            _global = value;
        }
    }

    //-------------------------------------------------------------------------
    
    public void Awake()
    {
        // Registering in `Awake` lets later callers skip the name search. It replaces any instance
        // cached before.
        global = this;

        playersReady = false;

        GameEngineSingleton<GameEngine>.Instance.location = "Game";
    }

    //-------------------------------------------------------------------------

    float savedTimeScale = 1.0f;

    /// <summary>
    /// Freezes gameplay by setting the time scale to zero and remembers the previous scale so
    /// `Resume` can restore it.
    /// </summary>
    public void Pause()
    {
        // The guard keeps repeated calls harmless: a second call would otherwise save 0 as the
        // scale, and `Resume` would leave the game frozen.
        if (!isPaused) {
            savedTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;
            isPaused       = true;
        }
    }

    //-------------------------------------------------------------------------

    public void Resume()
    {
        // Only acts while paused, so an unmatched `Resume` cannot overwrite a running time scale
        // with a stale saved value.
        if (isPaused) {
            Time.timeScale = savedTimeScale;
            isPaused       = false;

            GameEngineSingleton<GameEngine>.Instance.location = "Game";
        }
    }

    //-------------------------------------------------------------------------

    public void Restart()
    {
        // `Time.timeScale` is global and survives a scene load, so without this a restart from the
        // pause menu would load the scene frozen.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(SceneManagerHelper.ActiveSceneName);
    }

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
}

//-----------------------------------------------------------------------------
