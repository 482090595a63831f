using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : GameTest
{
    public TutorialTests()
    {
        playTutorial = true;
    }

    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static DialogManager Dialogs => SingletonMono<DialogManager>.instance;
    private static ViewIndex View => SingletonMono<ViewManager>.instance.CurrentView.viewIndex;
    private static TutorialManager Tutorial => UnityEngine.Object.FindObjectOfType<TutorialManager>();

    private static void WaitUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.25f) GameHost.Wait(0.25f);
        Assert.True(done(), GameHost.Screen());
    }

    private static void WaitForText(string line, float seconds = 10f) => WaitUntil(() => GameHost.Screen().Contains(line), seconds);

    // The talk dialog's next button, once its text is typed out.
    private static void Next()
    {
        var button = GameHost.Find<TutorialUITalkDialog>().GetComponentsInChildren<UnityEngine.UI.Button>().First();
        WaitUntil(() => button.interactable, 5f);
        GameHost.Tap("TutorialManager", "OnNextStep");
    }

    private static string Card(int unitId)
    {
        var cards = UnityEngine.Object.FindObjectsOfType<InGameUnitButton>();
        return "InGameUnitButton#" + Array.FindIndex(cards, c => c.configUnit.id == unitId);
    }

    // The player's riflemen and shield guards, sent in turn, take the enemy base down; then back to the menu.
    private static void WinMission()
    {
        for (int i = 0; i < 300 && Dialogs.NumberDialogShow == 0; i++)
        {
            GameHost.Tap(Card(1 + i % 2), "DeployUnitAttack");
            GameHost.Wait(1f);
        }
        Assert.Contains("dialogs: WinDialog", GameHost.Screen());
        GameHost.Tap("WinDialog", "OnClickBack");
        GameHost.Wait(2f);
    }

    private string SavedPrefs() => File.ReadAllText(Path.Combine(saveFolder, "playerprefs.json"));

    [Fact]
    public void ANewPlayersFirstStartRunsTheTutorialAndTheNextStartGoesStraightHome()
    {
        Boot();
        // Mission 1: once the ship is in, the game stops for the first words.
        WaitForText("txtStepDescription: Commander, the enemy is attacking! / Let's push them back.");
        Assert.Equal("MissionCampaign", SceneManager.GetActiveScene().name);
        Assert.Equal(0f, Time.timeScale);
        // No pause, and the player's base can't fall below a fifth of its HP.
        Assert.DoesNotContain("[button btnPause]", GameHost.Screen());
        var playerLogic = UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer);
        playerLogic.OnTakeDamage(900);
        playerLogic.OnTakeDamage(100);
        Assert.Equal(100, playerLogic.CurrentBaseHP);
        Next();

        // The first card is tapped as the hint shows; the points and the defense cards are hidden.
        WaitForText("txtTapDescription: Tap the card to send a soldier.");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(GameObject.Find("PlayerControl(Clone)/goAttackPoint").activeSelf);
        Assert.DoesNotContain("Steel Wall", GameHost.Screen());
        GameHost.Tap("InGameUnitButton#0", "DeployUnitAttack");
        Assert.Equal(1f, Time.timeScale);

        WaitForText("txtStepName: Attack points");
        Assert.True(GameObject.Find("PlayerControl(Clone)/goAttackPoint").activeSelf);
        Next();
        // Enemies drop; the first one killed gives the defense points, then the fence is dragged out.
        WaitForText("txtStepName: Defense points", 60f);
        Assert.True(SingletonMono<PlayerControl>.instance.CurrentDefendPoint >= 5);
        Next();
        WaitForText("txtStepDescription: Drag a defense card onto the battlefield to place it.");
        Next();
        GameHost.Wait(0.5f);
        Assert.Equal(0f, Time.timeScale);
        GameHost.Drag(Card(3), -4f, -2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<LogicPlayer>().First(l => l.isPlayer).listUnit, u => u is UnitDefenseControl);
        WinMission();
        Assert.Equal(ViewIndex.HomeView, View);
        WaitForText("txtStepDescription: Well done, Commander! The first mission is won.");
        Next();

        // The name: nothing is saved before it; a good one is saved and shown on the top bar.
        Assert.Contains("dialogs: EnterNameDialog", GameHost.Screen());
        Assert.DoesNotContain("PlayerData", SavedPrefs());
        GameHost.Find<UnityEngine.UI.InputField>().text = "Commander Nova";
        GameHost.Tap("EnterNameDialog", "OnClickOk");
        Assert.Contains("txtUsername: Commander Nova", GameHost.Screen());

        // The daily login, then on to mission 2 from the map.
        WaitUntil(() => GameHost.Screen().Contains("dialogs: DailyLoginDialog"), 3f);
        Assert.True(Data.PlayerData.playerTutorialData.isEndTutorial);
        Assert.Contains("Commander Nova", SavedPrefs());
        GameHost.Tap("DailyLoginDialog", "OnClickOK");
        WaitForText("txtStepDescription: Let's take on the next mission.");
        Next();
        WaitForText("txtBlockDescription: Tap the mission on the map.");
        GameHost.Tap("TutorialManager", "OnNextStep");
        WaitForText("txtBlockDescription: Tap Play to start.");
        Assert.Contains("txtMissionName: Mission 1-2", GameHost.Screen());
        GameHost.Tap("TutorialManager", "OnNextStep");
        GameHost.Wait(4f);
        Assert.Equal("MissionCampaign", SceneManager.GetActiveScene().name);
        Assert.Equal(2, SingletonMono<GameManager>.instance.idMission);
        WinMission();

        // Back on the quests, the first main quest's reward is claimed.
        Assert.Equal(ViewIndex.QuestView, View);
        WaitForText("txtBlockDescription: A quest is done. Claim its reward!");
        var row = (PrefabQuestUI)GameHost.Find("PrefabQuestUI#0");
        var claimed = row.questData;
        GameHost.Tap("TutorialManager", "OnNextStep");
        GameHost.Wait(1f);
        Assert.NotSame(claimed, row.questData);
        WaitForText("txtBlockDescription: Back to the map.");
        GameHost.Tap("TutorialManager", "OnNextStep");

        // Home, then the gacha: the chest opens and gives a card the player lacks.
        Assert.Equal(ViewIndex.HomeView, View);
        WaitForText("txtBlockDescription: Let's open a chest.");
        GameHost.Tap("TutorialManager", "OnNextStep");
        Assert.Equal(ViewIndex.GachaView, View);
        WaitForText("txtBlockDescription: Tap the chest to open it.");
        ConfigManager.configGacha.GetRecord(1).rate_brone = 0;
        GameHost.Tap("TutorialManager", "OnNextStep");
        Assert.Contains("dialogs: OpenChestDialog", GameHost.Screen());
        Assert.Contains(Data.PlayerListUnitData.listUnitAvailable, u => u.isNewCard);
        GameHost.Tap("OpenChestDialog", "OnClose");
        GameHost.Tap("Top", "OnBackHome");

        // The deck: the new card is put in the battle deck.
        WaitForText("txtBlockDescription: You got a new card! Open your deck.");
        GameHost.Tap("TutorialManager", "OnNextStep");
        Assert.Equal(ViewIndex.DeckView, View);
        WaitForText("txtBlockDescription: Tap the new card.");
        var newUnit = ((CollectUnitControl)GameHost.Find("CollectUnitControl#0")).unitData;
        Assert.True(newUnit.isNewCard);
        GameHost.Tap("TutorialManager", "OnNextStep");
        WaitForText("txtBlockDescription: Tap Use to add it to your battle deck.");
        Assert.False(newUnit.isNewCard);
        GameHost.Tap("TutorialManager", "OnNextStep");
        Assert.Contains(newUnit.id, Data.PlayerListUnitData.objectListCurrentUnit);
        Assert.Null(Tutorial);
        Assert.True(Debug.exceptionCount == 0, Debug.lastException?.ToString());

        // Leaving the deck saves it; the next start goes straight home.
        GameHost.Tap("Top", "OnBackHome");
        Boot();
        Assert.Null(Tutorial);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.Equal(ViewIndex.HomeView, View);
        Assert.Contains("txtUsername: Commander Nova", GameHost.Screen());
        Assert.Contains(newUnit.id, Data.PlayerListUnitData.objectListCurrentUnit);
    }

    [Fact]
    public void ANameShorterThan6OrLongerThan32CharactersShowsTheWarningAndANameInTheLimitsIsTaken()
    {
        playTutorial = false;
        Boot();
        Dialogs.ShowDialog(DialogIndex.EnterNameDialog);
        var dialog = GameHost.Find<EnterNameDialog>();
        var input = dialog.GetComponentInChildren<UnityEngine.UI.InputField>();
        var warning = dialog.GetComponentsInChildren<RectTransform>().Single(r => r.name == "lblRequire");
        // The suggested name is "Player " and the first 4 characters of the player id.
        Assert.Equal("Player " + AuthenticationController.instance.CurrentAuthenticationData.uuid.Substring(0, 4), input.text);

        foreach (var name in new[] { "Abcde", new string('x', 33) })
        {
            input.text = name;
            GameHost.Tap("EnterNameDialog", "OnClickOk");
            Assert.True(warning.localScale.x > 0f && warning.localScale.x < 2f);
            // A tap while the warning pops is ignored, whatever the name.
            input.text = "Abcdef";
            GameHost.Tap("EnterNameDialog", "OnClickOk");
            GameHost.Wait(0.5f);
            Assert.Equal(Vector3.one, warning.localScale);
            Assert.Contains("dialogs: EnterNameDialog", GameHost.Screen());
            Assert.Equal("Player", Data.PlayerData.playerInfoData.playerName);
        }

        foreach (var name in new[] { "Abcdef", new string('y', 32) })
        {
            Dialogs.ShowDialog(DialogIndex.EnterNameDialog);
            input.text = name;
            GameHost.Tap("EnterNameDialog", "OnClickOk");
            Assert.Equal(0, Dialogs.NumberDialogShow);
            Assert.Equal(name, Data.PlayerData.playerInfoData.playerName);
            Assert.Contains("txtUsername: " + name, GameHost.Screen());
        }
        Assert.True(Debug.exceptionCount == 0, Debug.lastException?.ToString());
    }
}
