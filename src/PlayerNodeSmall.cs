using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Roster card for one PlayerDefinition. Deployed needs an Animator on the same GameObject with a
/// state named PlayerDeploy.
/// </summary>
public class PlayerNodeSmall : MonoBehaviour
{
    // Player name and number.
    public Text labelPlayerName;
    public Text labelPlayerNo;

    // Character image.
    public Image imagePreview;

    // Player background image.
    public Image imageBackground;

    // Canvas group.
    public CanvasGroup canvasGroup;

    // Player definition.
    [HideInInspector] public PlayerDefinition playerDefinition;

    // Default background sprite.
    public Sprite spriteBackgroundDefault;

    // Attribute panel.
    public RectTransform panelAttributes;

    // Attribute panel prefab.
    public GameEngineShopItemPanelAttribute panelAttributePrefab;

    // Audio clip to play when character is deployed.
    public AudioClip audioClipDeploy;

    // Delegate to call when node is clicked.
    [HideInInspector] public Action<PlayerNodeSmall> onPlayerNodeClicked; 

    // Backing fields.
    public bool selected_;

    // Get/set selected option.
    public bool selected
    {
        get
        {
            return selected_;
        }

        set
        {
            // The fade option is not stored, so false always applies 0.6 here, even after
            // fadeIfNotSelected was set to false. Set that option after changing selection.
            if (value)
                // Fade-in.
                canvasGroup.alpha = 1.0f;
            else
                // Fade-out.
                canvasGroup.alpha = 0.6f;

            // Update backing field.
            selected_ = value;
        }
    }

    // Set fade option.
    public bool fadeIfNotSelected
    {
        // Write-only. It sets alpha from selected_ but never changes the selection itself.
        set
        {
            if (value)
                // Update alpha value depending on whether player node is selected.
                if (selected_)
                    canvasGroup.alpha = 1.0f;
                else
                    canvasGroup.alpha = 0.6f;
            else
                canvasGroup.alpha = 1.0f;
        }
    }

    // Set player.
    public void SetPlayer(PlayerDefinition playerDefinition_)
    {
        // Update backing field.
        playerDefinition = playerDefinition_;

        // Apply UI.
        labelPlayerName.text = playerDefinition.playerName;
        // Concatenation turns the number into text, so 7 becomes "7".
        labelPlayerNo.text = string.Empty + playerDefinition.no;
        imagePreview.sprite = playerDefinition.characterDefinition.itemSprite;

        // Destroy preview.
        GameEngineMisc.DestroyChildGameObjects(panelAttributes, true, true, true);

        // Check for character.
        CharacterDefinition characterDefinition =
            playerDefinition.characterDefinition;

        // Panels from an earlier SetPlayer call are destroyed above so they don't pile up. Only
        // attributes flagged for display get a panel, each bound to the current character.
        if (characterDefinition != null)
            // Iterate through item definition's attributes.
            foreach (GameEngineItemAttribute gameEngineItemAttribute in characterDefinition.attributes)
                // Check display status.
                if (gameEngineItemAttribute.display)
                {
                    // Instantiate, place and parent userinterface prefab.
                    GameEngineShopItemPanelAttribute attributePanel = UnityEngine.Object.Instantiate
                        (panelAttributePrefab.gameObject, panelAttributes.transform).GetComponent
                        <GameEngineShopItemPanelAttribute>();

                    // Update backing field.
                    attributePanel.SetAttribute(gameEngineItemAttribute, characterDefinition);

                    // Update panel.
                    attributePanel.UpdateValue();
                }

        // Check for character.
        if (playerDefinition.IsPurchased())
            // Set purchase background.
            imageBackground.sprite = playerDefinition.characterDefinition.itemSpriteBackground;
        else
            // Set default background.
            imageBackground.sprite = spriteBackgroundDefault;
    }

    // Handle 'Clicked' event.
    public void OnClicked()
    {
        // Play click audio.
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // Check for delegate.
        if (onPlayerNodeClicked != null)
            // Call delegate.
            onPlayerNodeClicked(this);
    }

    // Deployed.
    public void Deployed()
    {
        // Play deploy animation.
        GetComponent<Animator>().Play("PlayerDeploy", -1, 0f);

        // Play audio.
        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipDeploy, true, 1f);
    }
}
