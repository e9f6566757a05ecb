// The renderer's stand-in: the open menus, and the texts and values that they show, as text.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class ScreenText
{
    /// <summary>
    /// Lists the active scene, then one block per menu, HUD and newsfeed in the order
    /// FindObjectsOfType returns them, each followed by those of its children that show something.
    /// </summary>
    public static string Describe()
    {
        var text = new StringBuilder();
        text.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (GameEngineMenu menu in Object.FindObjectsOfType<GameEngineMenu>())
        {
            // A menu that is no longer open is still listed, for example as "[MenuPause,
            // closing]".
            text.AppendLine("[" + menu.GetType().Name + (menu.IsOpen ? "" : ", closing") + "]");
            Describe(menu.transform, text, "  ");
        }
        foreach (HUD hud in Object.FindObjectsOfType<HUD>())
        {
            text.AppendLine("[HUD]");
            Describe(hud.transform, text, "  ");
        }
        // The newsfeed shows over the menus without being one.
        foreach (GameEngineNewsfeedMenu feed in Object.FindObjectsOfType<GameEngineNewsfeedMenu>())
        {
            text.AppendLine("[GameEngineNewsfeedMenu]");
            Describe(feed.transform, text, "  ");
        }
        return text.ToString();
    }

    /// <summary>
    /// Walks the tree depth first, skipping each inactive child together with its whole subtree,
    /// and any child that is a menu, since that menu gets its own block from Describe(). The indent
    /// is passed on unchanged, so the listing is flat.
    /// </summary>
    static void Describe(Transform node, StringBuilder text, string indent)
    {
        foreach (Transform child in node)
        {
            if (!child.gameObject.activeInHierarchy || child.GetComponent<GameEngineMenu>() != null)
            {
                continue;
            }
            string shown = Shown(child.gameObject);
            // A node that shows nothing is not printed, but its children still are.
            if (shown != null)
            {
                text.AppendLine(indent + child.name + ": " + shown);
            }
            Describe(child, text, indent);
        }
    }

    /// <summary>
    /// The first component that matches decides the text, so a Text with an empty string falls
    /// through to the checks below.
    /// </summary>
    static string Shown(GameObject go)
    {
        Text label = go.GetComponent<Text>();
        if (label != null && label.text != "")
        {
            return "\"" + label.text + "\"";
        }
        TMPro.TMP_Text tmp = go.GetComponent<TMPro.TMP_Text>();
        if (tmp != null && tmp.text != "")
        {
            return "\"" + tmp.text + "\"";
        }
        InputField input = go.GetComponent<InputField>();
        if (input != null)
        {
            return "[input \"" + input.text + "\"]";
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            return "[slider " + slider.value + "]";
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            return button.interactable ? "[button]" : "[button, disabled]";
        }
        // An image shows the sprite that the code put over its own.
        Image image = go.GetComponent<Image>();
        // For example an Image whose override sprite is named PenaltyGoal prints as
        // "[PenaltyGoal]".
        if (image != null && image.overrideSprite != image.sprite)
        {
            return "[" + image.overrideSprite.name + "]";
        }
        return null;
    }
}
