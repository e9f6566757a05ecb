/*
 * Shows one past match in a list row: the score pair, a background colour and a WIN, DRAW or LOSE
 * label picked from the result code, and an avatar loaded from avatarURL through a callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryEntry : MonoBehaviour {

    public Color colorWin;
    public Color colorLose;
    public Color colorDraw;

    public Image imageBackground;
    public Text textResult;
    public Text labelName;
    public Image imageProfile;
    public string playerID;
    public string avatarURL;

    public Text labelScore;

    public Button buttonViewProfile;

    public void SetResult(int result, int score, int scoreOp)
    {
        // For score 3 and scoreOp 1 the text is "3 : 1".
        labelScore.text = "" + score + " : " + scoreOp;

        // Codes are 0 lose, 1 draw and 2 win; any other value keeps the background colour and text
        // as they were.
        if (result == 0)
        {
            imageBackground.color = colorLose;
            textResult.text = "LOSE";
        }
        if (result == 1)
        {
            imageBackground.color = colorDraw;
            textResult.text = "DRAW";
        }
        if (result == 2)
        {
            imageBackground.color = colorWin;
            textResult.text = "WIN";
        }
    }

    public void UpdateProfile()
    {
        if (avatarURL != null)
        {
            // The sprite is set in the callback only if a result came back and the image field is
            // still assigned.
            GameEnginePlayerAccount<PlayerAccount>.GetAvatarFromURL(avatarURL, result =>
            {
                if (result != null)
                {
                    if (imageProfile != null)
                    {
                        imageProfile.sprite = result;
                    }
                }
            });
        }
    }
}
