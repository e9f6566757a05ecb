/*
 * Draws a frames-per-second readout at the bottom center of the screen. Update keeps a smoothed
 * frame time and rebuilds the style and full-screen rect only when size or orientation change.
 * OnGUI turns that time into a number capped at 99 and reformats the label only when the number
 * changes.
 */
using UnityEngine;

public class GameEngineFPSDisplay : MonoBehaviour
{
    private float deltaTime = 0.0f;

    private GUIStyle style;
    private int prevScreenWidth = 0;
    private int prevScreenHeight = 0;
    private ScreenOrientation prevScreenOrientation;
    private Rect rect;

    private int oldFPS = -1;
    private string label = "";

    public void CheckScreenProperties()
    {
        if (Screen.width != prevScreenWidth ||
            Screen.height != prevScreenHeight ||
            prevScreenOrientation != Screen.orientation)
        {
            prevScreenWidth = Screen.width;
            prevScreenHeight = Screen.height;
            prevScreenOrientation = Screen.orientation;

            int w = Screen.width;
            int h = Screen.height;
            style = new GUIStyle();
            rect = new Rect(0, 0, w, h);

            style.alignment = TextAnchor.LowerCenter;
            // Integer math, so a 1080-pixel-tall screen gives 2160 / 60 = 36-point text.
            style.fontSize = h * 2 / 60;
            style.normal.textColor = new Color(0f, 0f, 0f, 1.0f);
        }
    }

    void Start()
    {
        CheckScreenProperties();
    }

    void Update()
    {
        CheckScreenProperties();

        // Moves the average a tenth of the way toward this frame's time, e.g. 0.02 toward 0.01
        // becomes 0.019, so single slow frames barely move the readout.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        if(style == null)
        {
            return;
        }
        int fps = (int)(1.0f / deltaTime);
        if (fps > 99)
            fps = 99;

        // Reformatting only on change avoids building a new string on every GUI pass.
        if(fps != oldFPS)
        {
            label = string.Format("{0:0} fps", fps);
            oldFPS = fps;
        }
        GUI.Label(rect, label, style);
    }
}
