/*
 * List entry that shows one team. On Start it names the object after the team and fills the label,
 * the logo, and a stats line of each base strength plus its player-derived bonus, then applies the
 * locked look. Nothing is filled if no team was assigned before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TeamNode : MonoBehaviour
{
    [HideInInspector]
    public TeamDefinition teamDefinition;
    public Text labelName;
    public Image logo;
    public Text stats;
    public Text locked;
    public bool isNodeLocked;

	// Use this for initialization
	void Start ()
    {
        if (teamDefinition == null)
            return;
        name = teamDefinition.nameTeam;
        labelName.text = teamDefinition.nameTeam.ToUpper();
        teamDefinition.SetTeamLogo(logo.GetComponent<GameEngineSpriteResource>());
        stats.text = string.Format("Goal:{0}+{1}  Offense:{2}+{3}  Defense:{4}+{5}", teamDefinition.goal, teamDefinition.GetStatsDeltaGoal(), teamDefinition.offense, teamDefinition.GetStatsDeltaOffense(), teamDefinition.defense, teamDefinition.GetStatsDeltaDefense());
        SetLocked(isNodeLocked);
    }
    public void SetLocked(bool showLocked)
    {
        locked.gameObject.SetActive(showLocked);
        labelName.gameObject.SetActive(showLocked);
        
        logo.gameObject.SetActive(!showLocked);
        stats.gameObject.SetActive(!showLocked);
        if (isNodeLocked != showLocked)
        {
            isNodeLocked = showLocked;
        }
        // A locked node shows the name label instead of the logo; this also shows the label when
        // the logo has no sprite.
        if (logo.GetComponent<Image>().sprite == null) //Show Label if Logo is empty
            labelName.gameObject.SetActive(true);
    }
    
    void Update ()
    {	
	}
    
}
