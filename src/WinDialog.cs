/*
 * Setup does the work: it lowers the in-game volume, restarts the delayed win sound, counts the
 * stars, records the win, grants the mission's rewards and lists them as text, and marks the stage
 * cleared when this mission is the stage's last. The back button and the Android back key both end
 * in BackToMenu, which hides the dialog and loads the Buffer scene; the scene's callback picks the
 * view by mission type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission win result: stars from the base HP left, the win and the mission's rewards recorded,
/// then back to the menu for the mission type.
/// </summary>
public class WinDialog : BaseDialog
{
    public List<GameObject> listStar;
    public Text txtHpPercent;
    public Text txtReward;

    public int numberStar;

    public override void Setup(DialogParam param)
    {
        SingletonMono<SoundManager>.instance.ChangeVolumeIngameDown();
        // A coroutine started by its name can be stopped by that name, so a second Setup restarts
        // the delay rather than queuing a second win sound.
        StopCoroutine("OnPause");
        StartCoroutine("OnPause");

        // One star for each HP threshold reached: with 25, 50 and 75, 60% HP left gives 2 stars.
        int hpPercent = ((WinDialogParam)param).hpPercent;
        List<int> listHpPercent = ConfigManager.configDefault.GetListHpPercent();
        // Starts at full marks and loses one star for each threshold peeled off the end, so the
        // list must be in ascending order. An empty list gives 0 stars, and HP below the first
        // threshold also leaves 0.
        numberStar = listHpPercent.Count;
        while (listHpPercent.Count > 0 && hpPercent < listHpPercent[listHpPercent.Count - 1])
        {
            listHpPercent.RemoveAt(listHpPercent.Count - 1);
            numberStar--;
        }
        // Stars past numberStar are hidden; if listStar is shorter than numberStar, the extra
        // stars have nothing to show them.
        for (int i = 0; i < listStar.Count; i++)
            listStar[i].SetActive(i < numberStar);
        txtHpPercent.text = hpPercent + "%";

        int idMission = SingletonMono<GameManager>.instance.idMission;
        ConfigMissionRecord configMission = ConfigManager.configMission.GetRecord(idMission);
        // The win and its stars are recorded before any reward is granted.
        SingletonMono<DataManager>.instance.WinMission(idMission, numberStar);

        List<string> listRewardText = new List<string>();
        foreach (ConfigRewardRecord reward in ConfigManager.configReward.GetListConfig(configMission.reward_id))
        {
            switch (reward.object_type)
            {
                case ObjectType.item:
                    ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(reward.object_id);
                    // Exp goes through IncreaseExp with a callback that does nothing; every other
                    // item type changes its stored amount directly.
                    if (configItem.item_type == ItemType.exp)
                        SingletonMono<DataManager>.instance.IncreaseExp(reward.num, (fillAmount, level) => { });
                    else
                        SingletonMono<DataManager>.instance.ChangeItemAmount(configItem.item_type, reward.num);
                    // num 50 gives the line "+50 " followed by the item's name.
                    listRewardText.Add("+" + reward.num + " " + configItem.item_name);
                    break;
                // Cards go to the unit whose id is object_id; a reward of any other object type is
                // neither granted nor listed.
                case ObjectType.card:
                    SingletonMono<DataManager>.instance.AddUnitCard(reward.object_id, reward.num);
                    listRewardText.Add("+" + reward.num + " " + ConfigManager.configUnit.GetRecord(reward.object_id).unit_name);
                    break;
            }
        }
        txtReward.text = string.Join("\n", listRewardText);

        // The stage's list is taken to be non-empty, with its final mission in last place; the
        // flag is only ever set here, never cleared.
        List<ConfigMissionRecord> listMissionStage = ConfigManager.configMission.GetListConfigStage(configMission.stage);
        if (listMissionStage[listMissionStage.Count - 1].id == idMission)
            SingletonMono<GameManager>.instance.isClearedStage = true;
    }

    IEnumerator OnPause()
    {
        // WaitForSeconds counts scaled time, so a slowed game stretches this wait.
        yield return new WaitForSeconds(ConfigManager.configDefault.timeScaleDialog * 2);
        SingletonMono<SoundManager>.instance.WinSFX();
    }

    public void OnClickBack()
    {
        BackToMenu();
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        BackToMenu();
    }

    private void BackToMenu()
    {
        SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();

        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.WinDialog);

        // A campaign win goes back to the map, where the new stars and the next mission show; the
        // tutorial's second mission goes back to the quests instead.
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () => {
            switch (SingletonMono<GameManager>.instance.missionType)
            {
                case MissionType.Campaign:
                    // A mission type other than these two loads Buffer but switches to no view.
                    SingletonMono<ViewManager>.instance.SwitchView(TutorialManager.instance != null && TutorialManager.instance.isBackQuestView ? ViewIndex.QuestView : ViewIndex.HomeView);
                    break;
                case MissionType.EventCampaign:
                    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
                    break;
            }
        });
    }
}
