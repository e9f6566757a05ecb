/*
 * Trophy item whose unlock rule (type, difficulty, division, team, parameter) is filled from
 * catalog custom data after the base attributes are parsed. Each parser leaves its field unchanged
 * when its key is missing or no match is found. The description and header builders put in team
 * and season names, swapping the default short team name for a user edit when one is set.
 */
using UnityEngine;
using System;
using DG.Tweening;
using PlayFab.ClientModels;

[System.Serializable]
[CreateAssetMenu(fileName = "New Trophy Definition", menuName = "Zendator/Create Trophy Definition")]
public class TrophyDefinition : ItemDefinition
{
    [Header("Unlock Conditions")]
	public TrophyUnlock				type;
    public TrophyDifficulty difficulty;
    public DivisionDefinition       division;
    public TeamDefinition           team;
    public string parameter;
	public GameModeDefinition		gameMode;

    [Header("Display configuration")]
    public string trophyCategoryFilter;    //Will be displayed only if TrophyListPanel contains this string
	[HideInInspector]
	public bool						autoCreated;
    
    public string GetTrophyDescription(bool upperCase, bool showEditedNames = false)
    {
        string text = itemDescription;
        // [team] becomes the current short name, which is already the edited one if set, and
        // [param] becomes the raw parameter.
        text = text.Replace("[team]", team == null ? string.Empty : team.nameShort);
        text = text.Replace("[param]", parameter);
        if (upperCase)
            text = text.ToUpper();
        // Also swaps a default short name written literally in the description, matched only with
        // a space on each side; e.g. " ABC " becomes " XYZ " when the edit is XYZ.
        if (showEditedNames && team != null && !string.IsNullOrEmpty(team.nameShortEdited_) && !string.IsNullOrEmpty(team.nameShort_))
        {
            string nameShortCand = " " + team.nameShort_ + " ";
            if (text.Contains(nameShortCand))
            {
                string nameShorEdited = " " + team.nameShortEdited_ + " ";
                text = text.Replace(nameShortCand, nameShorEdited);
            }
        }
        return text;
    }

    void ParseTeam()
    {
        if (itemCustomStoreData != null && itemCustomStoreData.ContainsKey("Team"))
        {
            string teamId = (string)itemCustomStoreData["Team"];
            // The team is looked up by unique ID through TeamManager; an unknown ID keeps the
            // inspector value.
            TeamDefinition definition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(teamId);
            if (definition != null)
                team = definition;
        }
    }

    void ParseType()
    {
        if (itemCustomStoreData != null && itemCustomStoreData.ContainsKey("Type"))
        {
            string item = (string)itemCustomStoreData["Type"];
            // Names are matched exactly and case-sensitively, and the index is cast to the enum,
            // so TrophyUnlock values must run 0, 1, 2 in declaration order.
            string[] names = Enum.GetNames(typeof(TrophyUnlock));
            for (int i = 0; i != names.Length; i++)
            {
                string name = names[i];
                if (name == item)
                {
                    type = (TrophyUnlock)i;
                    break;
                }
            }
        }
    }

    void ParseDifficulty()
    {
        if (itemCustomStoreData != null && itemCustomStoreData.ContainsKey("Difficulty"))
        {
            string item = (string)itemCustomStoreData["Difficulty"];
            // Works like ParseType: an exact name match whose index is cast to TrophyDifficulty.
            string[] names = Enum.GetNames(typeof(TrophyDifficulty));
            for (int i = 0; i != names.Length; i++)
            {
                string name = names[i];
                if (name == item)
                {
                    difficulty = (TrophyDifficulty)i;
                    break;
                }
            }
        }
    }

    void ParseDivision()
    {
        if (itemCustomStoreData != null && itemCustomStoreData.ContainsKey("Division"))
        {
            string divisionID = (string)itemCustomStoreData["Division"];
            DivisionDefinition definition = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(divisionID);
            if (definition != null)
                division = definition;
        }
    }

    void ParseParameter()
    {
        if (itemCustomStoreData != null && itemCustomStoreData.ContainsKey("Parameter"))
            parameter = (string)itemCustomStoreData["Parameter"];
    }

    public override void ParseAttributes()
    {
        base.ParseAttributes();
        ParseType();
        ParseTeam();
        ParseDifficulty();
        ParseDivision();
        ParseParameter();
    }
    public override CatalogItem GetCatalogItem(string catalogVersion)
    {
        // The base catalog item is marked stackable, just as CharacterDefinition does.
        CatalogItem catalogItem = base.GetCatalogItem(catalogVersion);
        catalogItem.IsStackable = true;
        return catalogItem;
    }

    public string GetHeader()
    {
        string header = itemName.ToUpper();
        if (team != null)
        {
            // A WinDivision trophy that has both a team and a division replaces the whole header
            // with the season name plus the short name, either of which may be user-edited.
            if (type == TrophyUnlock.WinDivision && division != null)
            {
                //refers to division: show name to win
                header = (division.seasonName + " " + team.nameShort).ToUpper();
            }
            else if (!string.IsNullOrEmpty(team.nameShortEdited_) && !string.IsNullOrEmpty(team.nameShort_))
            {
                //No division award, maybe only team award
                //check if header ends with name of team
                string nameShortCand = " " + team.nameShort_.ToUpper();
                // The name is upper-cased as the header is, and it only applies when the header
                // ends with the name.
                if (header.EndsWith(nameShortCand))
                {
                    // e.g. the header "CUP ABC" with the edit "Xyz" becomes "CUP XYZ".
                    string nameShorEdited = " " + team.nameShortEdited_.ToUpper();
                    header = header.Replace(nameShortCand, nameShorEdited);
                }
            }
        }
        return header;        
    }
}
