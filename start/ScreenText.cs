// The renderer's stand-in: describes what the screen shows, as text.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ScreenText
{
    public static string Describe()
    {
        var text = new StringBuilder();
        text.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
        {
            text.AppendLine("  " + go.name);
        }
        return text.ToString();
    }
}
