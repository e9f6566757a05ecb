/*
 * Fills one list row from a ranking record: the name always comes from the ranking, while the info
 * label, type icon and sub image change with the arguments. Each call resets all four, so a row
 * can be refilled for another ranking.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RankingNode : MonoBehaviour
{
    public Text labelName;
    public Text labelInfo;
    public Image imageStatistics;
    public Image imageSub;
    public Sprite spriteDaily;
    public Sprite spriteWeekly;
    public Sprite spriteLeague;
    public Sprite spriteDefault;
    public Image imageSelected;
    /// <summary>
    /// Write-only; shows or hides the highlight object.
    /// </summary>
    public bool selected
    {
        set
        {
            imageSelected.gameObject.SetActive(value);
        }
    }
    public void SetRanking(PlayerAccountTitleDataRanking ranking, string info = null, PlayerAccountTitleDataTournamentConfiguration tournament = null, Sprite spriteSub = null)
    {
        this.labelName.text = ranking.Name;
        if (!String.IsNullOrEmpty(info))
        {
            this.labelInfo.text = info;
            this.labelInfo.gameObject.SetActive(true);
        }
        else
        {
            this.labelInfo.gameObject.SetActive(false);
        }
        // Matching is exact and case-sensitive, so a type such as "daily" gets spriteDefault.
        switch (ranking.Type)
        {
            case "Daily":
                imageStatistics.sprite = spriteDaily;
                break;
            case "Weekly":
                imageStatistics.sprite = spriteWeekly;
                break;
            case "League":
                imageStatistics.sprite = spriteLeague;
                break;
            default:
                imageStatistics.sprite = spriteDefault;
                break;
        }
        // Only disables the sub image and leaves its old sprite set, so a later call without a
        // sprite hides it.
        if (spriteSub != null)
        {
            imageSub.sprite = spriteSub;
            imageSub.enabled = true;
        }
        else
        {
            imageSub.enabled = false;
        }
    }
}
