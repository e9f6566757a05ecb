/*
 * Data types for division kit downloads. DivisionKit and DivisionKitTeam hold names and URLs for a
 * league, its teams and their kits. DivisionKitDownloadItem ties one download URL and its
 * DownloadType to the team or division it belongs to.
 */
using UnityEngine;
using UnityEngine.UI;

public class DivisionKitTeam
{
    public string TeamName;
    public string TeamShortName;
    public string TeamLogoURL;
    public string TeamHomeKitURL;
    public string TeamAwayKitURL;
}

public class DivisionKit
{
    public string LeagueName;
    public string LeagueLogoURL;
    public string LeagueBallURL;

    /// <summary>
    /// Team entries, keyed by string.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, DivisionKitTeam> Teams;
}

/// <summary>
/// Each constructor sets the type and URL. The overloads add the team or division the download
/// belongs to, and leave the other one null.
/// </summary>
public class DivisionKitDownloadItem
{
    public PanelDownload.DownloadType type;
    public TeamDefinition teamDefinition;
    public DivisionDefinition divisionDefinition;
    public string URL;

    public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_)
    {
        type = type_;
        URL = URL_;
    }

    public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_, TeamDefinition teamDefinition_)
    {
        type = type_;
        URL = URL_;
        teamDefinition = teamDefinition_;
    }

    public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_, DivisionDefinition divisionDefinition_)
    {
        type = type_;
        URL = URL_;
        divisionDefinition = divisionDefinition_;
    }
}

/// <summary>
/// The panel that downloads the kits and logos above. The items name their kind of download by
/// DownloadType; no code names a kind yet.
/// </summary>
public class PanelDownload : MonoBehaviour
{
    public enum DownloadType
    {
    }
}
