/*
 * Drives the team editor through commands on the Menu scene for a player set up by
 * ShopTests.AtTitle: deploying a bought striker, renaming and re-logoing a team, and resetting it.
 * Restart reboots the same data folder and closes the offer popup that comes up, so each check
 * after it shows what was saved. Team T02 and its players[8] are the slot shown as Player9; stick
 * and playerResult use the same index 8 in the match. The last test checks the deployable count
 * and stat delta rules directly on loaded assets, with no menus.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The team editor's CHANGE PLAYERS and customizing, driven through the Menu scene by a player who has
/// played the tutorial; the rules of the deployable count and the team's stat deltas.</summary>
public class TeamEditorTests
{
    static void Restart(string data)
    {
        // ShopTests.Restart reboots on this data folder; the offer popup it leaves open is then
        // closed so the title menu takes commands.
        ShopTests.Restart(data);
        Run("MenuOfferPopup.OnBackClicked");
    }

    /// <summary>
    /// Unlike the social tests' Run, it returns nothing, and the tests read ScreenText.Describe
    /// themselves.
    /// </summary>
    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
            EngineHost.Wait(0.5f);
        }
    }

    static CharacterDefinition Striker()
    {
        return (CharacterDefinition)GameEngineSingleton<Items>.Instance.GetItemDefinitionByID("CharacterStriker");
    }

    [Fact]
    public void ABoughtStrikerIsDeployedOnPlayer9KeptPlaysTheNextMatchAndTakenOffIsUsedUp()
    {
        string data = ShopTests.AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked", "Character_Striker.OnPurchaseClicked", "MenuRewardPopup.OnDefaultClicked",
            "MenuShop.OnBackClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnTeamManagerClicked");
        string editor = ScreenText.Describe();
        // The editor lists 11 lines starting with "  Player", one node per player of the team.
        Assert.Equal(11, editor.Split('\n').Count(l => l.StartsWith("  Player")));
        Assert.Contains("labelName: \"STRIKER: 1 TO DEPLOY\"", editor);

        // The striker goes on Player9, so the count drops from 1 to 0 to deploy.
        Run("PlayerNodeSmall.OnClicked Player9", "click CharacterStriker");
        Assert.Contains("Player9: [button]\n  labelPlayerNo: \"9\"\n  labelPlayerName: \"Striker\"", ScreenText.Describe());
        Assert.Contains("labelName: \"STRIKER: 0 TO DEPLOY\"", ScreenText.Describe());

        Restart(data);
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnNextClicked");
        EngineHost.Wait(3);
        // Player9 is index 8 of the match sticks and results, and after a restart it still plays
        // as the striker.
        Assert.Equal("Striker", Object.FindObjectOfType<Game>().stick[8].playerName);
        Assert.Same(Striker(), GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[8].characterDefinition);

        Restart(data);
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnTeamManagerClicked",
            "PlayerNodeSmall.OnClicked Player9", "MenuTeamEditor.OnRevokeClicked");
        Assert.DoesNotContain("Striker", ScreenText.Describe());
        Restart(data);
        // Revoking after the match leaves the striker with no uses, and the slot no longer counts
        // as purchased.
        Assert.Equal(0, Striker().RemainingUses());
        Assert.False(GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("T02").players[8].IsPurchased());
    }

    [Fact]
    public void TheDeployedStrikerRunsAndShootsHarderThanTheTeamsOwnPlayer()
    {
        ShopTests.AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked", "Character_Striker.OnPurchaseClicked", "MenuRewardPopup.OnDefaultClicked");
        // The striker instance is assigned straight to players[8], so stick[8] is the striker and
        // stick[9] the team's own player for comparison.
        GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("T02").players[8].Assign(Striker().instances[0].instanceId);
        Run("MenuShop.OnBackClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnNextClicked");
        EngineHost.Wait(3);
        Game game = Object.FindObjectOfType<Game>();
        float[] run = new float[2], shot = new float[2];
        for (int i = 0; i < 2; i++)
        {
            Stick player = game.stick[8 + i];
            // Each player gets the same setup: nobody on the ball, the ball at x 30.7 and the
            // player at x 30. Two frames pass before Button2 shoots, and the ball's |accX| is the
            // shot.
            game.hasBall = -1;
            game.ball.Reset(30.7f, 0.335f, 0);
            player.Place(new Vector3(30, 0, 0));
            EngineHost.RunFrames(2);
            Commands.Run("press Button2");
            shot[i] = Mathf.Abs(game.ball.accX);
            player.Place(Vector3.zero);
            // Both run from the origin toward x 20 at speed 5 for a 0.5 step. The own player
            // covers 5 × 0.5 = 2.5, and the striker is expected at 3, a fifth further.
            player.runTo = new Vector3(20, 0, 0);
            player.speed = 5;
            player.Step(0.5f);
            run[i] = player.pos3d.x;
        }
        Assert.True(shot[0] > shot[1] * 1.15f);
        Assert.Equal(3f, run[0], 3);
        Assert.Equal(2.5f, run[1], 3);
    }

    [Fact]
    public void TheRenamedTeamShowsItsShortNameInTheMatchKeepsItsPickedLogoAndResetGivesTheDataBack()
    {
        string data = ShopTests.AtTitle();
        string png = Path.Combine(data, "dock.png");
        File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnTeamManagerClicked", "MenuTeamEditor.inputTeamName = Dockers",
            "MenuTeamEditor.inputTeamShortName = DOCK", "MenuTeamEditor.OnTeamLogoClicked", "pick " + png);
        // The editor shows the entered name "Dockers" upper-cased.
        Assert.Contains("labelTeamName: \"DOCKERS\"", ScreenText.Describe());

        Restart(data);
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnNextClicked");
        EngineHost.Wait(3);
        TeamDefinition team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("T02");
        Assert.Contains("labelTeamLeft: \"DOCK\"", ScreenText.Describe());
        // The match HUD shows the short name and uses the team's custom logo sprite itself.
        Assert.Same(team.customLogo, Object.FindObjectOfType<HUD>().LogoLeft.sprite);
        // The picked PNG is still in place after being used as the logo.
        Assert.True(File.Exists(png));

        Restart(data);
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnTeamManagerClicked", "MenuTeamEditor.OnResetClicked");
        Restart(data);
        // The team is fetched again because Restart reboots and the previous reference came from
        // before it.
        team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("T02");
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnTeamManagerClicked");
        Assert.Contains("labelTeamName: \"HARBOR CITY\"", ScreenText.Describe());
        Assert.False(team.isCustomized);
        // Reset restores the team's data but does not delete the picked file.
        Assert.True(File.Exists(png));
    }

    [Fact]
    public void ResetTakesTheCustomDressOffTheTeam()
    {
        string data = ShopTests.AtTitle();
        string name = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("T02").materialDresses[0].name;
        // A file named TeamLogoDress_ plus the first dress material's name is written. After the
        // restart it becomes that material's texture.
        File.WriteAllBytes(Path.Combine(data, "TeamLogoDress_" + name + ".png"), new Texture2D(4, 4).EncodeToPNG());
        Restart(data);
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame", "MenuQuickGame.OnTeamManagerClicked");
        Material dress = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("T02").materialDresses[0];
        Texture custom = dress.mainTexture;
        Run("MenuTeamEditor.OnResetClicked");
        Assert.False(File.Exists(Path.Combine(data, "TeamLogoDress_" + name + ".png")));
        // Reset deletes the file and puts a different texture back on the same material.
        Assert.NotSame(custom, dress.mainTexture);
    }

    /// <summary>Uses left minus those deployed, never below 0; the team's deltas from its players' Skill: the
    /// goalkeeper's, twice the defenders' average and one and a half times the forwards', truncated, a positive
    /// sum raised to at least 1.</summary>
    [Fact]
    public void TheDeployableCountAndTheStatDeltasFollowTheirRules()
    {
        TestHost.Boot();
        CharacterDefinition striker = Resources.Load<CharacterDefinition>("Characters/CharacterStriker");
        striker.InitItem();
        striker.instances.Add(new GameEngineItemInstance { usageLeft = 2 });
        striker.deployedInstances = 1;
        // The added instance brings 2 uses: with 1 deployed, 2 − 1 = 1; with 3 deployed, 2 − 3 =
        // −1, which is held at 0.
        Assert.Equal(1, striker.deployableCount);
        striker.deployedInstances = 3;
        Assert.Equal(0, striker.deployableCount);

        TeamDefinition team = Resources.Load<TeamDefinition>("Teams/Team01");
        CharacterDefinition stickman = team.players[0].defaultCharacterDefinition;
        // Changing Skill on this one definition moves all three deltas. At 4.9 the goalkeeper's
        // 4.9 truncates to 4, defense 2 × 4.9 = 9.8 to 9, and offense 1.5 × 4.9 = 7.35 to 7.
        stickman.attributeSkill.value = 4.9f;
        Assert.Equal(4, team.GetStatsDeltaGoal());
        Assert.Equal(9, team.GetStatsDeltaDefense());
        Assert.Equal(7, team.GetStatsDeltaOffense());
        // At 0.1 the goalkeeper's 0.1 truncates to 0, while defense 0.2 and offense 0.15 are
        // positive and are raised to 1. At 0 defense stays 0.
        stickman.attributeSkill.value = 0.1f;
        Assert.Equal(0, team.GetStatsDeltaGoal());
        Assert.Equal(1, team.GetStatsDeltaDefense());
        Assert.Equal(1, team.GetStatsDeltaOffense());
        stickman.attributeSkill.value = 0;
        Assert.Equal(0, team.GetStatsDeltaDefense());
    }
}
