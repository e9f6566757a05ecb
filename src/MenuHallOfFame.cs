/*
 * Each opening clears the list and adds one activated copy of the entry text per trophy in the
 * game profile, giving its name, description and won state, then counts the won ones against the
 * total. With 3 of 12 trophies won, the count reads "3 / 12".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the game's trophies, one entry each, won or not yet won, rebuilt every time the menu opens.
/// </summary>
public class MenuHallOfFame : Menu
{
    public RectTransform listContent;
    public Text prefabTrophyEntry;
    public Text labelNoTrophies;
    public Text labelCount;

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        Rebuild();
    }

    public void Rebuild()
    {
        // Without clearing first, every opening would add a second set of entries.
        GameEngineMisc.DestroyChildGameObjects(listContent, true);

        int total = 0;
        int won = 0;
        foreach (TrophyDefinition trophy in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
        {
            total++;
            if (trophy.unlocked)
            {
                won++;
            }

            GameObject gob = (GameObject)Instantiate(prefabTrophyEntry.gameObject, listContent, false);
            gob.SetActive(true);
            gob.GetComponent<Text>().text = trophy.itemName.ToUpper() + "\n" + trophy.GetTrophyDescription(true, true) + "\n" + (trophy.unlocked ? "WON" : "NOT WON YET");
        }

        // Shown whenever no trophy is won, even while trophies are listed.
        labelNoTrophies.gameObject.SetActive(won == 0);
        labelCount.text = won + " / " + total;
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.BackMenu();
    }
}
