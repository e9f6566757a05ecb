/*
 * Asset data for one team: names with optional user edits, logo and kit materials, eleven players,
 * base strengths and match statistics. Edited names live in non-serialized fields and fall back to
 * the asset's defaults when empty. The custom logo path is kept in the storage plist under the
 * team number and is loaded lazily by SetTeamLogo. Custom kit textures are PNGs in the persistent
 * data folder, named after each material. ResetCustomize deletes those files and returns the
 * names, logo and kits to their defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using DG.Tweening;

[System.Serializable]
public class TeamDefinition : ScriptableObject
{
	public int			no;
	public string		nameTeam_;
    public string       nameTeam    //This property may be overridden by customer names
    {
        get
        {
            if (string.IsNullOrEmpty(nameTeamEdited_))
                return nameTeam_;
            return nameTeamEdited_;
        }
        set
        {
            // Setting the default name clears the edit, so isCustomized sees it as unchanged; any
            // other value is stored, and an empty one also reads back as the default.
            if (value == nameTeam_)
                nameTeamEdited_ = string.Empty;
            else
                nameTeamEdited_ = value;
        }
    }
    public string       nameShort_;
    public string       nameShort
    {
        get
        {
            if (string.IsNullOrEmpty(nameShortEdited_))
                return nameShort_;
            return nameShortEdited_;
        }
        set
        {
            if (value == nameShort_)
                nameShortEdited_ = string.Empty;
            else
                nameShortEdited_ = value;
        }
    }

    public string		uniqueID;
    public string       logoDefaultPath;
    [NonSerialized]
    public string       nameTeamEdited_;
    [NonSerialized]
    public string       nameShortEdited_;

    /// <summary>
    /// Starts true and is set again in OnEnable, so the stored logo path is read once per enable,
    /// on the next SetTeamLogo.
    /// </summary>
    bool logoDirty = true;
    Sprite logoCustom;

	public Color		teamColor;    
	public bool			yellowUsedForHome;    
	public bool			yellowUsedForAway;    
	public bool			darkUsedForHome;
    public bool         darkUsedForAway;
    
    /// <summary>
    /// The stat delta methods read slot 0 for the goal bonus, slots 1 to 7 for defense and slots 8
    /// to 10 for offense.
    /// </summary>
    public PlayerDefinition[] players = new PlayerDefinition[11];
    
    public int			goal;
	public int			defense;
	public int			offense;
	public int			winFactor;

	public bool			isWoman;

	//Textures
	public Material[]	materialDresses;   
	Material			selectedMaterialTeam1_;
	Material			selectedMaterialTeam2_;

    public Material selectedMaterialTeam1
    {
        get
        {
            // Each read first loads any kit texture still missing on the dress materials.
            LoadDressTextures();
            return selectedMaterialTeam1_;
        }
        set
        {
            selectedMaterialTeam1_ = value;
        }
    }
    public Material selectedMaterialTeam2
    {
        get
        {
            LoadDressTextures();
            return selectedMaterialTeam2_;
        }
        set
        {
            selectedMaterialTeam2_ = value;
        }
    }
    public static string pathDressTextures = "Characters/Textures/";

    static string[] dressStdColors = new string[] { "Blu", "Grn", "Red", "Yel", "Wht", "Pnk" };

	//Results and ranking
	public int			points;
	public int			games;
	public int			won;
	public int			lost;
	public int			draws;
	public int			rankRelative;

    public void LoadDressTextures()
    {
        foreach (Material material in materialDresses)
        {
            if (material.mainTexture == null)
                LoadDressTexture(material);
        }
    }

    public void LoadDressTexture(Material material)
    {
        // A PNG in the persistent data folder named after the material takes precedence; otherwise
        // the texture comes from Resources under pathDressTextures.
        String file = Application.persistentDataPath + "/TeamLogoDress_" + material.name + ".png";
        Texture textureCustom = null;   //defaults to null   
        //On Android or MacOS, the custom textures are loaded from the persistent folder
        if (File.Exists(file))
        {
            byte[] bytes = File.ReadAllBytes(file);
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            texture.LoadImage(bytes);
            textureCustom = texture;
        }
        else
        {
            String texturePath = pathDressTextures + material.name;
            textureCustom = Resources.Load(texturePath, typeof(Texture)) as Texture; //Interim loaded from Resource folder
        }
        // If neither source yields a texture, the material keeps its old one and an error is
        // logged.
        if (textureCustom != null)
            material.mainTexture = textureCustom;
        else
            Debug.LogError("load texture failed: " + material.name);
    }

    public void OnEnable()
	{
        logoDirty = true;
        //Set defaults for private values to fix serialization of fields
        int playerNo = 0;
        // Runs on every enable: each player is linked back to this team and its slot index, and
        // its runtime purchase state is cleared.
        foreach (PlayerDefinition player in players)
        {
            player.teamDefinition = this;
            player.index = playerNo;
            player.instanceID_ = string.Empty;
            player.purchasedCharacterDefinition = null;
            playerNo++;
        }
	}

    public void SetTeamLogo(GameEngineSpriteResource spriteResource)
    {
        // logoDirty is cleared even when no path is stored, so a missing entry is not looked up
        // again until the next enable.
        if (logoDirty)
            LoadCustomLogo(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("TeamLogoPath_" + no));
        logoDirty = false;
        if (logoCustom != null)
            spriteResource.sprite = logoCustom;
        else
            spriteResource.spritePath = logoDefaultPath;
    }
    public void LoadCustomLogo(string path)
    {
        logoDirty = false;
        if (path == null)
            return;
        Texture2D texture = null;   //defaults to null   
        try
        {
            if (File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                texture.LoadImage(bytes);
                // The previous custom sprite and its texture are destroyed before the replacement
                // is made, so they do not linger in memory.
                if (logoCustom != null) { Destroy(logoCustom.texture); Destroy(logoCustom); }
                logoCustom = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamLogoPath_" + no, path);   //Remembers path for next game
            }
        }
        catch { }

    }
    /// <summary>
    /// Plain sum of the three base strengths; e.g. goal 3, defense 5 and offense 4 give 12.
    /// DivisionDefinition sorts teams by this value.
    /// </summary>
    public float GetOverallSkill()
    {
        return goal + defense + offense;
    }
    public void ResetCustomize()
    {
        try
        {
            // Only files are deleted here and the stored logo path stays in the plist, so a later
            // load finds no file and the default logo is used.
            string path = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("TeamLogoPath_" + no);
            if (path != null && File.Exists(path))
                File.Delete(path);
            path = Application.persistentDataPath + "/TeamLogoDress_" + materialDresses[0].name + ".png";
            if (path != null && File.Exists(path))
                File.Delete(path);
            path = Application.persistentDataPath + "/TeamLogoDress_" + materialDresses[1].name + ".png";
            if (path != null && File.Exists(path))
                File.Delete(path);
            // The dresses take the data's textures back in place of the deleted ones.
            LoadDressTexture(materialDresses[0]);
            LoadDressTexture(materialDresses[1]);
        }
        catch { }
        SetDefaults();
        logoCustom = null;
    }
    /// <summary>
    /// Returns true if logo or name is customized
    /// </summary>
    /// <value></value>
    public bool isCustomized
    {
        get
        {
            // An edited name, a loaded custom logo, or a custom kit file for either of the first
            // two dress materials counts as customized.
            if (nameShort != nameShort_ || nameTeam != nameTeam_ || logoCustom != null)
                return true;
            if (File.Exists(Application.persistentDataPath + "/TeamLogoDress_" + materialDresses[0].name + ".png"))
                return true;
            if (File.Exists(Application.persistentDataPath + "/TeamLogoDress_" + materialDresses[1].name + ".png"))
                return true;
            return false;
        }
    }
    /// <summary>
    /// Returns custom logo or null
    /// </summary>
    /// <value></value>
    public Sprite customLogo
    {
        get
        {
            return logoCustom;
        }
    }

    public int GetStatsDeltaGoal()
    {
        // The goal bonus is the skill of the player in slot 0, truncated to an int.
        return (int) players[0].characterDefinition.attributeSkill.value;
    }
    public int GetStatsDeltaDefense()
    {
        float sum = 0;
        for (int i = 1; i <= 7; i++)
            sum += players[i].characterDefinition.attributeSkill.value;
        // The defense bonus is twice the mean skill of slots 1 to 7, and at least 1 when the sum
        // is positive; e.g. a sum of 2.8 gives 0.8, which is raised to 1, and a sum of 14 gives 4.
        float value = (sum / 7f) * 2;
        if (sum > 0 && value < 1)
            value = 1;
        return (int)value;
    }
    public int GetStatsDeltaOffense()
    {
        float sum = 0;
        for (int i = 8; i <= 10; i++)
            sum += players[i].characterDefinition.attributeSkill.value;
        // The offense bonus is 1.5 times the mean skill of slots 8 to 10, with the same floor of
        // 1; e.g. a sum of 6 gives 3, and a sum of 1 gives 0.5, which is raised to 1.
        float value = (sum / 3f) * 1.5f;
        if (sum > 0 && value < 1)
            value = 1;
        return (int)value;
    }
    public void SetDefaults()
    {
        nameTeamEdited_ = string.Empty;
        nameShortEdited_ = string.Empty;
    }
    /// <summary>
    /// Customizes the names of the players based on a file in the persistent directory
    /// </summary>
    public void SetPlayerNameDefaults()
    {
        for (int i = 0; i < 11; i++)
        {
            players[i].SetNameDefaults();
        }
    }
}
