/*
 * Character item definition that adds speed, skill and shoot attributes from catalog data and
 * marks its catalog item stackable. It also reports how many owned uses are still free to deploy
 * once the running deployed count is taken off.
 */
using UnityEngine;
using PlayFab.ClientModels;

[System.Serializable]
[CreateAssetMenu(fileName = "CharacterDefinition", menuName = "Zendator/Create Character Definition", order = 1)]
public class CharacterDefinition : ItemDefinition
{
    [Header("Attributes")]
    public GameEngineItemAttribute attributeSpeed;
    public GameEngineItemAttribute attributeSkill;
    public GameEngineItemAttribute attributeShoot;
    public GameEngineAnimatedCharacter prefabAnimatedCharacter;
    public ParticleSystem prefabKickParticle;
    public ParticleSystem prefabRunParticle;
    public CharacterType playerType;    //used for prefab config
    public int deployedInstances;   //Runtime instances of deployed character
    public override void ParseAttributes()
    {
        base.ParseAttributes();
        ParseAttribute("Speed", attributeSpeed);
        ParseAttribute("Skill", attributeSkill);
        ParseAttribute("Shoot", attributeShoot);
    }
    public override CatalogItem GetCatalogItem(string catalogVersion)
    {
        CatalogItem catalogItem = base.GetCatalogItem(catalogVersion);
        catalogItem.IsStackable = true;
        return catalogItem;
    }
    public int deployableCount
    {
        get
        {
            // Free copies are the remaining uses minus those already deployed, floored at zero;
            // e.g. 3 uses with 5 deployed gives 0, and 5 uses with 2 deployed gives 3.
            int deployable = RemainingUses() - deployedInstances;
            if (deployable < 0)
                deployable = 0;
            return deployable;
        }
    }
}
