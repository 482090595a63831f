/*
 * Fills one daily quest row from its QuestData. Setup shows the info button only for a kill quest
 * that names a unit or an enemy. It reads the progress JSON through SetProgress and gives each
 * reward record its own RewardUI slot. The description is rebuilt on every language change.
 * Claiming logs an analytics event, hands the row to the owning tab, then credits the rewards one
 * by one in a coroutine that sets isGetRewardDone at the end.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One daily quest row: the description with its progress, the rewards, the claim button once it
/// is done and the claimed mark once it is taken, and the unit or enemy a kill quest names.
/// </summary>
public class PrefabDailyQuestUI : MonoBehaviour
{
    public Text txtQuestDescription;

    public Image imgQuestProcess;

    public List<RewardUI> listRewardUI;

    public GameObject goRewardBtn;

    public GameObject goRewarded;

    public Button btnShowInfo;

    public GameObject goContainerInfo;

    public Image imgUnitInfo;

    [HideInInspector]
    public QuestData questData;

    public bool isGetRewardDone;

    QuestViewDailyQuestTab dailyQuestTab;

    /// <summary>
    /// Parsed from questData.questProcessData by SetProgress, so SetProgress must run before
    /// GetDescription is first used.
    /// </summary>
    QuestProcessData questProcessData;

    List<RewardData> listRewardData = new List<RewardData>();

    private void Start()
    {
        LocalizationManager.OnLocalizeEvent += OnChangeLanguages;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnChangeLanguages;
    }

    public void Setup(QuestData _questData, QuestViewDailyQuestTab _dailyQuestTab)
    {
        questData = _questData;
        dailyQuestTab = _dailyQuestTab;
        // Runs after dailyQuestTab is assigned because it reaches the tab's hide button, so a
        // reused row starts with its info panel closed.
        OnClickHideInfo();

        // Hidden by default and turned back on only for a kill quest naming a unit or an enemy;
        // unit_id is checked first, so a row naming both shows the unit.
        btnShowInfo.gameObject.SetActive(false);
        if (questData.questType == QuestType.QuestKillEnemy)
        {
            ConfigQuestKillEnemyRecord questKillEnemyRecord = ConfigManager.configQuestKillEnemy.GetRecord(questData.questDetailID);
            if (questKillEnemyRecord.unit_id > 0)
            {
                btnShowInfo.gameObject.SetActive(true);
                imgUnitInfo.sprite = Resources.Load<Sprite>("Image/Character/" + ConfigManager.configUnit.GetRecord(questKillEnemyRecord.unit_id).card_image_name);
            }
            else if (questKillEnemyRecord.enemy_id > 0)
            {
                btnShowInfo.gameObject.SetActive(true);
                imgUnitInfo.sprite = Resources.Load<Sprite>("Image/Character/" + ConfigManager.configEnemy.GetRecord(questKillEnemyRecord.enemy_id).prefab_name);
            }
        }

        SetProgress();

        // Every slot is hidden first so a smaller reward group leaves none of a larger earlier
        // group showing; for example, 2 records after 4 leave slots 2 and 3 hidden.
        foreach (RewardUI rewardUI in listRewardUI)
        {
            rewardUI.gameObject.SetActive(false);
        }
        listRewardData.Clear();
        List<ConfigRewardRecord> listReward = ConfigManager.configReward.GetListConfig(questData.questRewardID);
        // Record i fills slot i, so a reward group needs no more records than listRewardUI has
        // slots.
        for (int i = 0; i < listReward.Count; i++)
        {
            RewardData rewardData = HelperMethods.GetRewardData(listReward[i]);
            listRewardData.Add(rewardData);
            listRewardUI[i].gameObject.SetActive(true);
            listRewardUI[i].Setup(rewardData, false);
        }
    }

    void OnChangeLanguages()
    {
        txtQuestDescription.text = GetDescription();
    }

    string GetDescription()
    {
        // The localized term is a format string whose {0}, {1}... take the ';'-separated pieces of
        // questDataLocalized; the count shown is capped at the condition, so process 7 of 5 shows
        // (5/5).
        return string.Format(ScriptLocalization.Get(questProcessData.questDescription), questProcessData.questDataLocalized.Split(';')) + " (" + (questProcessData.process < questProcessData.questCondition ? questProcessData.process : questProcessData.questCondition) + "/" + questProcessData.questCondition + ")";
    }

    public void SetProgress()
    {
        questProcessData = JsonConvert.DeserializeObject<QuestProcessData>(questData.questProcessData);
        txtQuestDescription.text = GetDescription();
        imgQuestProcess.fillAmount = (float)questProcessData.process / questProcessData.questCondition;
        // The claim button shows only in Done and the claimed mark only in Rewarded; InProgress
        // shows neither.
        goRewardBtn.SetActive(questData.questState == QuestState.Done);
        goRewarded.SetActive(questData.questState == QuestState.Rewarded);
    }

    public void OnClickShowInfo()
    {
        goContainerInfo.SetActive(true);
        dailyQuestTab.btnHideInfo.gameObject.SetActive(true);
    }

    public void OnClickHideInfo()
    {
        goContainerInfo.SetActive(false);
        dailyQuestTab.btnHideInfo.gameObject.SetActive(false);
    }

    public void RewardQuest()
    {
        FirebaseAnalytics.LogEvent("DailyQuestDone", "questID", questData.questType + " ; " + questData.questDetailID);
        dailyQuestTab.RewardQuest(this);
        StartCoroutine("GetReward");
    }

    /// <summary>
    /// Credits each reward, 0.15 s apart, with its effect flying from the reward's icon.
    /// </summary>
    IEnumerator GetReward()
    {
        isGetRewardDone = false;
        // Works from a copy, so a Setup that clears listRewardData during the pauses does not
        // change what is credited.
        List<RewardData> listReward = new List<RewardData>(listRewardData);
        for (int i = 0; i < listReward.Count; i++)
        {
            RewardData rewardData = listReward[i];
            // rewardData and position are fresh on each pass, so each callback below starts its
            // effect from its own slot's icon.
            Vector3 position = listRewardUI[i].GetComponent<RectTransform>().position;
            switch (rewardData.itemType)
            {
                // Experience goes through IncreaseExp, whose callback gives the bar fill and level
                // for the effect; gold and cash have their own effects, and any other item shows
                // its icon.
                case ItemType.exp:
                    SingletonMono<DataManager>.instance.IncreaseExp(rewardData.amountReward, (fillAmount, level) =>
                    {
                        SingletonMono<SystemUIController>.instance.SpawnEXPPlus(rewardData.amountReward, fillAmount, position, level, false);
                    });
                    break;
                case ItemType.gold:
                    SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.gold, rewardData.amountReward, () =>
                    {
                        SingletonMono<SystemUIController>.instance.SpawnGoldPlus(rewardData.amountReward, position, false);
                    });
                    break;
                case ItemType.cash:
                    SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.cash, rewardData.amountReward, () =>
                    {
                        SingletonMono<SystemUIController>.instance.SpawnCashPlus(rewardData.amountReward, position, false);
                    });
                    break;
                default:
                    SingletonMono<DataManager>.instance.ChangeItemAmount(rewardData.itemType, rewardData.amountReward, () =>
                    {
                        SingletonMono<SystemUIController>.instance.SpawnItem(rewardData.spriteReward, rewardData.amountReward, position, false);
                    });
                    break;
            }
            // One pause after each reward, so three rewards take about 0.45 s before
            // isGetRewardDone is set.
            yield return new WaitForSeconds(.15f);
        }
        isGetRewardDone = true;
    }
}
