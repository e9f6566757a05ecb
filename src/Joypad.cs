using UnityEngine;

/// <summary>
/// The match controls: the direction and the three buttons of the game's input actions
/// ("Horizontal", "Vertical", "Button1" pass or defend, "Button2" shoot or slide, "Button3" sprint),
/// read once a frame by the match from the input of its player (playerId: 0 the first, 1 the second
/// in a two-player match), and the on-screen controls that show them.
/// </summary>
public class Joypad : MonoBehaviour
{
    public GameObject controls;

    [HideInInspector] public int     playerId;
    [HideInInspector] public bool    ignoreInput;
    [HideInInspector] public bool    showButtons2and3 = true;
    [HideInInspector] public Vector2 direction;
    [HideInInspector] public bool    button1;
    [HideInInspector] public bool    button2;
    [HideInInspector] public bool    button3;
    [HideInInspector] public bool    button1Down;
    [HideInInspector] public bool    button2Down;

    public void ReadInput()
    {
        GameEngineInput input = GameEngineSingleton<GameEngineInput>.Instance;
        bool read = !ignoreInput;

        direction   = read ? new Vector2(input.GetAxis("Horizontal", playerId), input.GetAxis("Vertical", playerId)) : Vector2.zero;
        button1     = read && input.GetButton("Button1", playerId);
        button2     = read && input.GetButton("Button2", playerId);
        button3     = read && input.GetButton("Button3", playerId);
        button1Down = read && input.GetButtonDown("Button1", playerId);
        button2Down = read && input.GetButtonDown("Button2", playerId);
        if (direction.sqrMagnitude > 1) {
            direction = direction / direction.magnitude;
        }
    }

    // The on-screen controls show as the player chose in the pause menu, and not during a replay.
    public void UpdateControls()
    {
        bool show = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch);
        controls.SetActive(show && !Game.playbackModeActive);
    }
}
