/*
 * Fills the panel from the mission's config and the player's saved record, then gives the mission
 * id to the game manager when Play is pressed. Setup stores missionId, which OnPlay reads later,
 * so Setup must run before Play. Reward rows are pooled in lsReward and reused each time the
 * dialog is set up.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A campaign mission before it is played: its name in the stage, difficulty, the enemy base's HP,
/// the stars already won and the rewards of a win; Play starts it.
/// </summary>
public class PlayMissionDialog : BaseDialog
{
    public Text txtMissionName;
    public Text txtDifficult;
    public Text txtBaseHp;
    [SerializeField] private List<GameObject> lsStar;
    [SerializeField] private RewardDetail prefabReward;
    [SerializeField] private RectTransform rectReward;

    /// <summary>
    /// The pool only grows; rows past the current reward count are hidden, not destroyed.
    /// </summary>
    private readonly List<RewardDetail> lsReward = new List<RewardDetail>();
    private int missionId;

    public override void Setup(DialogParam param)
    {
        missionId = ((PlayMissionDialogParam)param).mission_id;
        ConfigMissionRecord config = ConfigManager.configMission.GetRecord(missionId);
        // Missions are numbered within their stage, e.g. the second mission of stage 1 is "1-2".
        int number = ConfigManager.configMission.GetListConfigStage(config.stage).IndexOf(config) + 1;
        txtMissionName.text = ScriptLocalization.Get("KEY_UI_MISSION") + config.stage + "-" + number;
        txtDifficult.text = ScriptLocalization.Get("KEY_UI_DIFFICULT_" + config.difficult);
        txtBaseHp.text = ScriptLocalization.Get("KEY_UI_22") + ": " + config.base_hp;

        MissionData missionData = SingletonMono<DataManager>.instance.PlayerData.playerMissionData.listMissionData.Find(data => data.id == missionId);
        // A mission with no saved record lights no stars; with numberStar 2, only the first two
        // stars light.
        for (int i = 0; i < lsStar.Count; i++)
            lsStar[i].SetActive(missionData != null && i < missionData.numberStar);

        List<ConfigRewardRecord> listConfigReward = ConfigManager.configReward.GetListConfig(config.reward_id);
        // Every pooled row is hidden first so that leftovers from a larger reward group stay
        // hidden; with 4 pooled rows and 2 rewards, rows 2 and 3 stay off.
        lsReward.ForEach(reward => reward.gameObject.SetActive(false));
        while (lsReward.Count < listConfigReward.Count)
            lsReward.Add(Instantiate(prefabReward, rectReward));
        for (int i = 0; i < listConfigReward.Count; i++)
        {
            lsReward[i].gameObject.SetActive(true);
            lsReward[i].Setup(listConfigReward[i]);
        }
    }

    public void OnPlay()
    {
        SingletonMono<DialogManager>.instance.HideDialog(index);
        SingletonMono<GameManager>.instance.PlayMission(missionId);
    }

    public void OnClose()
    {
        SingletonMono<DialogManager>.instance.HideDialog(index);
    }

    public override void OnBackAndroid()
    {
        OnClose();
    }
}
