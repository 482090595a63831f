/*
 * Drives one main-quest row. Setup reads a QuestData and fills the skip cost, the kill-target info
 * panel and the reward slots, then SetProgress parses the JSON progress to set the description,
 * bar and buttons. A claim, by RewardQuest or by paying items in SkipQuest, hands the row to the
 * owning QuestViewMainQuestTab and runs the GetReward coroutine. GetReward grants each reward with
 * a short delay and then sets isGetRewardDone, the flag the tab waits on. The description is
 * rebuilt whenever the localization event reports a language change.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class PrefabQuestUI : MonoBehaviour
{
    [Header("References")]
    public Text txtQuestDescription;

    public Image imgQuestProcess;

    public List<RewardUI> listPrefabQuestUI;

    public GameObject goRewardBtn;

    public GameObject goSkipBtn;


    QuestViewMainQuestTab mainQuestTab;

    [HideInInspector]
    public QuestData questData;
   
    QuestProcessData questProcessData;

    public GameObject goBtnSkip;
    public Text txtNumberItemSkip;
    public Image imgItemSkip;
    /// <summary>
    /// Cleared when GetReward starts and set once every reward is granted; the tab's coroutines
    /// poll it before refreshing the row or showing the big reward dialog.
    /// </summary>
    public bool isGetRewardDone;

    private void Start()
    {
        // OnChangeLanguages reads questProcessData, which only SetProgress fills, so this assumes
        // Setup has run before any language change; OnDestroy removes the handler so the static
        // event stops reaching destroyed rows.
        LocalizationManager.OnLocalizeEvent += OnChangeLanguages;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnChangeLanguages;
    }
    List<RewardData> listRewardData = new List<RewardData>();

    ConfigItemRecord configItem;
    public Button btnShowInfo;
    public GameObject goContainerInfo;
    [SerializeField]
    GameObject[] arrayGoUnitInfo;
    [SerializeField]
    Image[] arrayImageUnitInfo;

    public void Setup(QuestData _questData, QuestViewMainQuestTab _mainQuestTab)
    {
        this.questData = _questData;
        // Must be stored before the OnClickHideInfo call below, which also hides the tab's shared
        // btnHideInfo.
        this.mainQuestTab = _mainQuestTab;

        configItem = ConfigManager.configItem.GetRecord(questData.skip_item_id);
        txtNumberItemSkip.text = questData.skip_item_num.ToString();
        // The skip item's icon is loaded from Resources by the image_name of its item record; the
        // same configItem later supplies the shop banner and shop index when the player cannot
        // afford the skip.
        imgItemSkip.sprite = Resources.Load<Sprite>("Image/ImageUI/" + configItem.image_name);
        OnClickHideInfo();
        ConfigQuestKillEnemyRecord questKillEnemyRecord = ConfigManager.configQuestKillEnemy.GetRecord(questData.questDetailID);
        if (questData.questType == QuestType.QuestKillEnemy)
        {
            // The info button appears only for kill-enemy quests that name an enemy, a unit, or
            // both; every slot is hidden first so a reused row keeps no image from its previous
            // quest.
            if (questKillEnemyRecord.enemy_id > 0 || questKillEnemyRecord.unit_id > 0)
            {
                btnShowInfo.gameObject.SetActive(true);
                foreach (GameObject go in arrayGoUnitInfo)
                {
                    go.SetActive(false);
                }
                ConfigEnemyRecord configEnemyRecord = ConfigManager.configEnemy.GetRecord(questKillEnemyRecord.enemy_id);

                ConfigUnitRecord configUnitRecord = ConfigManager.configUnit.GetRecord(questKillEnemyRecord.unit_id);

                // With one target only slot 0 is used; with both, slot 0 shows the unit's card
                // image and slot 1 the enemy, so both arrays need at least two entries.
                if (questKillEnemyRecord.enemy_id > 0 && questKillEnemyRecord.unit_id <= 0)
                {
                    arrayGoUnitInfo[0].SetActive(true);
                    arrayImageUnitInfo[0].sprite = Resources.Load<Sprite>("Image/Character/" + configEnemyRecord.prefab_name);
                }
                else if (questKillEnemyRecord.enemy_id <= 0 && questKillEnemyRecord.unit_id > 0)
                {
                    arrayGoUnitInfo[0].SetActive(true);
                    arrayImageUnitInfo[0].sprite = Resources.Load<Sprite>("Image/Character/" + configUnitRecord.card_image_name);
                }
                else if (questKillEnemyRecord.enemy_id > 0 && questKillEnemyRecord.unit_id > 0)
                {
                    foreach (GameObject go in arrayGoUnitInfo)
                    {
                        go.SetActive(true);
                    }
                    arrayImageUnitInfo[0].sprite = Resources.Load<Sprite>("Image/Character/" + configUnitRecord.card_image_name);
                    arrayImageUnitInfo[1].sprite = Resources.Load<Sprite>("Image/Character/" + configEnemyRecord.prefab_name);
                }

            }
            else
            {

                btnShowInfo.gameObject.SetActive(false);
            }

           
        }
        else
        {

            btnShowInfo.gameObject.SetActive(false);
        }



        SetProgress();
        
        // Every slot is hidden, then the first N are shown for the N reward records; three records
        // light slots 0 to 2, so the list must hold at least as many slots as any quest has
        // rewards.
        foreach (RewardUI rewardUI in listPrefabQuestUI)
        {
            rewardUI.gameObject.SetActive(false);
        }

        listRewardData.Clear();

        List<ConfigRewardRecord> listReward = ConfigManager.configReward.GetListConfig(questData.questRewardID);
        for (int i = 0; i < listReward.Count; i++)
        {
          

            RewardData rewardData = HelperMethods.GetRewardData(listReward[i]);

            listRewardData.Add(rewardData);
            listPrefabQuestUI[i].gameObject.SetActive(true);
            listPrefabQuestUI[i].Setup(rewardData,false);
        }
    }
    void OnChangeLanguages()
    {
        txtQuestDescription.text = string.Format(ScriptLocalization.Get(questProcessData.questDescription), questProcessData.questDataLocalized.Split(';')) + " (" + (questProcessData.process < questProcessData.questCondition ? questProcessData.process : questProcessData.questCondition) + "/" + questProcessData.questCondition + ")";
    }

    public void SetProgress()
    {
        // The progress lives as a JSON string on the quest and is parsed again on each call, so
        // the row reflects the current string.
        questProcessData = JsonConvert.DeserializeObject<QuestProcessData>(questData.questProcessData);

        // The localized pattern gets the semicolon-separated pieces as format arguments, so
        // 12;Goblin fills {0} with 12 and {1} with Goblin. The count is clamped to the goal:
        // process 7 with questCondition 5 prints (5/5).
        txtQuestDescription.text = string.Format(ScriptLocalization.Get(questProcessData.questDescription), questProcessData.questDataLocalized.Split(';')) + " (" + (questProcessData.process < questProcessData.questCondition ? questProcessData.process : questProcessData.questCondition) + "/" + questProcessData.questCondition + ")";
        // The bar uses the raw ratio, so 3 of 5 gives 0.6.
        imgQuestProcess.fillAmount = (float)questProcessData.process / questProcessData.questCondition;
        switch (questData.questState)
        {
            case QuestState.InProgress:
                goRewardBtn.SetActive(false);
                goSkipBtn.SetActive(true);
                break;
            case QuestState.Done:
                goRewardBtn.SetActive(true);
                goSkipBtn.SetActive(false);
                break;
        }
    }


    public void OnClickShowInfo()
    {
        goContainerInfo.SetActive(true);
        mainQuestTab.btnHideInfo.gameObject.SetActive(true);
    }

    public void OnClickHideInfo()
    {
        goContainerInfo.SetActive(false);
        mainQuestTab.btnHideInfo.gameObject.SetActive(false);
    }

    public void SkipQuest()
    {
        // The skip item id doubles as the ItemType value for both the inventory check and the
        // deduction.
        ItemType itemType = (ItemType)questData.skip_item_id;
        if (SingletonMono<DataManager>.instance.GetItemAmount(itemType) >= questData.skip_item_num)
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyConfirmDialog, new NotifyDialogParam
            {
                notifyBanner = "KEY_UI_127",
                notifyDetail = "KEY_UI_128",
                callbackYes = () =>
                {

                    // The tab call comes first so its fade and quest swap start, then GetReward
                    // copies this row's rewards before the swap's Setup clears them; the skip cost
                    // is taken only after the player confirms.
                    mainQuestTab.RewardQuest(this);
                    StartCoroutine("GetReward");
                    SingletonMono<DataManager>.instance.ChangeItemAmount(itemType, -questData.skip_item_num);
                    // A skip logs MainQuestSkip and not MainQuestDone; both events carry the quest
                    // type and detail id joined by " ; ".
                    FirebaseAnalytics.LogEvent("MainQuestSkip", "questID", questData.questType + " ; " + questData.questDetailID);

                }
            });

        }
        else
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam
            {
                callbackYes = () => {
                   
                    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.ShopView, new ShopViewParams
                    {
                        index = configItem.indexInShopView
                    });
                }
            ,
                notifyBanner = configItem.notifyBanner,
                notifyDetail = configItem.notifyDescription
            });
        }
       
    }
    public void RewardQuest()
    {
        FirebaseAnalytics.LogEvent("MainQuestDone", "questID", questData.questType + " ; " + questData.questDetailID);

        mainQuestTab.RewardQuest(this);

        StartCoroutine("GetReward");
    }



    IEnumerator GetReward()
    {
        isGetRewardDone = false;
        // StartCoroutine runs this body up to the first yield at once, so the copy is taken before
        // the tab's later Setup of this row refills listRewardData with the next quest's rewards.
        List<RewardData> listReward = new List<RewardData>();
        listReward.AddRange(listRewardData);
        // Each reward goes to DataManager, and its callback spawns a fly-up effect at the matching
        // reward slot; for exp the new fill amount and level are passed along too.
        for (int i = 0; i < listReward.Count; i++)
        {
            switch (listReward[i].itemType)
            {
                case ItemType.exp:
                    SingletonMono<DataManager>.instance.IncreaseExp(listReward[i].amountReward, (fillAmount, level) =>
                     {

                         SingletonMono<SystemUIController>.instance.SpawnEXPPlus(listReward[i].amountReward, fillAmount, (listPrefabQuestUI[i].GetComponent<RectTransform>()).position, level, false);
                     });
                    break;
                case ItemType.gold:
                    SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.gold, listReward[i].amountReward, () =>
                    {
                        SingletonMono<SystemUIController>.instance.SpawnGoldPlus(listReward[i].amountReward, (listPrefabQuestUI[i].GetComponent<RectTransform>()).position, false);
                    });
                    break;
                case ItemType.cash:
                    SingletonMono<DataManager>.instance.ChangeItemAmount(ItemType.cash, listReward[i].amountReward, () =>
                    {

                        SingletonMono<SystemUIController>.instance.SpawnCashPlus(listReward[i].amountReward, (listPrefabQuestUI[i].GetComponent<RectTransform>()).position, false);
                    });
                    break;

                default:

                        SingletonMono<DataManager>.instance.ChangeItemAmount(listReward[i].itemType, listReward[i].amountReward,()=> {
                            SingletonMono<SystemUIController>.instance.SpawnItem(listReward[i].spriteReward, listReward[i].amountReward, (listPrefabQuestUI[i].GetComponent<RectTransform>()).position, false);
                        });

                    break;

          


            }

            // A 0.15 second gap between rewards, so three rewards take about 0.45 seconds before
            // the flag is set.
            yield return new WaitForSeconds(.15f);
        }

        isGetRewardDone = true;
        // Rewards may include exp, so the tab's level, health and exp panel is refreshed after all
        // of them are granted.
        mainQuestTab.SetupGroupLevelUP();
    }

}
