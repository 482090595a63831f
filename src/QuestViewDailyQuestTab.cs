/*
 * Builds the daily-quest tab. Setup creates one row per daily QuestData once and keeps it until a
 * game reload, and a pooled strip shows the sum-quest rewards earned when every daily quest is
 * done. A row's claim calls RewardQuest, which blocks leaving the view, grants the quest, advances
 * the shared counter and tweens the bar. Coroutines then wait for the row's isGetRewardDone before
 * refreshing it and, when the sum quest completes, before showing the big reward dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class QuestViewDailyQuestTab : MonoBehaviour
{
    [SerializeField]
    QuestView questView;
    [Header("References")]
    public Image imgSumQuestProcess;

    public Text txtSumQuestProcess;

    public GameObject prefabQuestUI;

    public Transform container;

    public GameObject prefabSumQuestReward;

    public Transform containerSumQuestReward;

    public RectTransform rectSpawnReward;

    /// <summary>
    /// Null means the rows are not built yet; Setup builds them, and ReloadGame destroys them and
    /// resets this to null.
    /// </summary>
    List<PrefabDailyQuestUI> listPrefabDailyQuestUI = null;
    ConfigSumDailyQuestRecord configSumQuest;
    List<PrefabSumQuestReward> listPrefabSumQuest = new List<PrefabSumQuestReward>();

    /// <summary>
    /// The row being claimed, polled by the coroutines; a newer claim replaces it.
    /// </summary>
    PrefabDailyQuestUI prefabQuestUIRewarded = null;

    List<RewardData> listSumQuestRewarData = new List<RewardData>();

    PlayerDailyQuestData playerDailyQuestData;
    #region MONOBEHAVIOR

    [SerializeField]
    private GameObject goSumQuestRewarded;
    RectTransform rectContainer;
    private void Awake()
    {
        rectContainer = container.GetComponent<RectTransform>();
    }

    void Start()
    {
        SingletonMono<BootLoaderManager>.instance.reloadGameEvent += ReloadGame;
    }

    void OnDestroy()
    {
        SingletonMono<BootLoaderManager>.instance.reloadGameEvent -= ReloadGame;
    }
    public void Setup()
    {
        // Cached player data; ReloadGame clears it so the next Setup reads the reloaded player.
        if (playerDailyQuestData == null)
        {
            playerDailyQuestData = SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerDailyQuestData;
        }


        if (listPrefabDailyQuestUI == null)
        {
            listPrefabDailyQuestUI = new List<PrefabDailyQuestUI>();
            foreach (QuestData questData in playerDailyQuestData.listDailyQuestData)
            {
                GameObject go = Instantiate(prefabQuestUI, container, false);
                PrefabDailyQuestUI questUI = go.GetComponent<PrefabDailyQuestUI>();
                questUI.Setup(questData, this);
                listPrefabDailyQuestUI.Add(questUI);
            }
        }

        if (configSumQuest == null)
        {
            SetupSumQuestReward();
        }
        SetQuestUIProgress();

        // With all daily quests done the sum reward is marked as taken; an empty quest list also
        // passes, since 0 >= 0.
        if (playerDailyQuestData.currentNumberDailyQuestDone >= playerDailyQuestData.listDailyQuestData.Count)
        {
            playerDailyQuestData.isGetSumQuest = true;
        }

        if(playerDailyQuestData.isGetSumQuest)
        {
            containerSumQuestReward.gameObject.SetActive(true);
            goSumQuestRewarded.SetActive(true);
        }
        else
        {
            containerSumQuestReward.gameObject.SetActive(true);
            goSumQuestRewarded.SetActive(false);
        }
        rectContainer.anchoredPosition = new Vector2(rectContainer.anchoredPosition.x, 0f);

        txtSumQuestProcess.text = playerDailyQuestData.currentNumberDailyQuestDone + "/" + playerDailyQuestData.listDailyQuestData.Count;
        // For example, 3 of 5 quests done shows 3/5 and a 0.6 fill.
        imgSumQuestProcess.fillAmount = (float)playerDailyQuestData.currentNumberDailyQuestDone / playerDailyQuestData.listDailyQuestData.Count;
    }

    void ReloadGame()
    {
        if (listPrefabDailyQuestUI == null)
        {
            return;
        }

        // Rows are destroyed, but the pooled sum-reward objects are kept for SetupSumQuestReward
        // to reuse.
        foreach (PrefabDailyQuestUI quest in listPrefabDailyQuestUI)
        {
            Destroy(quest.gameObject);
        }
        listPrefabDailyQuestUI = null;
        playerDailyQuestData = null;
        configSumQuest = null;
    }

    /// <summary>
    /// Loads the sum-reward config for the player's currentSumRewardId and fills the pool: every
    /// pooled item is hidden, only the shortfall is created, then the first N are shown. Two pooled
    /// items and three rewards create one more, while extra items stay hidden.
    /// </summary>
    void SetupSumQuestReward()
    {
        configSumQuest = ConfigManager.configSumDailyQuest.GetRecord(playerDailyQuestData.currentSumRewardId);

        var listReward = ConfigManager.configReward.GetListConfig(configSumQuest.rewardID);

        foreach (PrefabSumQuestReward prefab in listPrefabSumQuest)
        {
            prefab.gameObject.SetActive(false);
        }

        if (listPrefabSumQuest.Count < listReward.Count)
        {
            int numberToCreate = listReward.Count - listPrefabSumQuest.Count;
            for (int i = 0; i < numberToCreate; i++)
            {
                GameObject go = Instantiate(prefabSumQuestReward, containerSumQuestReward, false);
                PrefabSumQuestReward sumQuestRewardUI = go.GetComponent<PrefabSumQuestReward>();
                listPrefabSumQuest.Add(sumQuestRewardUI);
            }
        }
        listSumQuestRewarData.Clear();
        for (int i = 0; i < listReward.Count; i++)
        {
            listPrefabSumQuest[i].gameObject.SetActive(true);
            ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(listReward[i].object_id);
            // Each reward is treated as an item, its sprite and ItemType taken from the item
            // record named by object_id.
            RewardData rewardData = new RewardData
            {
                spriteReward = Resources.Load<Sprite>("Image/ImageUI/" + configItem.image_name),
                amountReward = listReward[i].num,
                objectType = ObjectType.item,
                objectID = listReward[i].object_id,
                itemType = configItem.item_type
            };
            listPrefabSumQuest[i].Setup(rewardData);
            listSumQuestRewarData.Add(rewardData);
        }

        imgSumQuestProcess.fillAmount = 0;

        txtSumQuestProcess.text = playerDailyQuestData.currentNumberDailyQuestDone + "/" + playerDailyQuestData.listDailyQuestData.Count;
    }

    #endregion

    #region FUNCTION

    public void SetQuestUIProgress()
    {
        foreach (PrefabDailyQuestUI questUI in listPrefabDailyQuestUI)
        {
            questUI.SetProgress();
        }
    }

    public void RewardQuest(PrefabDailyQuestUI prefabDailyQuestUI)
    {
        // Quitting stays blocked until CoroutineSetProgress or the GetReward callback allows it
        // again.
        questView.isCanQuitView = false;
        this.prefabQuestUIRewarded = prefabDailyQuestUI;
        SingletonMono<DailyQuestController>.instance.QuestReward(prefabQuestUIRewarded.questData);

        // The returned flag decides whether the big reward sequence runs, with UI touch blocked
        // until the row's rewards are granted.
        bool isDoneSumQuest = SingletonMono<DataManager>.instance.DoneOneDailyQuest();

        if (isDoneSumQuest)
        {
            SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
            StartCoroutine(GetReward(() =>
            {

                questView.isCanQuitView = true;
            }));
        }
        txtSumQuestProcess.text = playerDailyQuestData.currentNumberDailyQuestDone + "/" + playerDailyQuestData.listDailyQuestData.Count;
        // Killing the running fill tween first keeps quick successive claims from stacking tweens
        // on the bar.
        imgSumQuestProcess.DOKill();
        imgSumQuestProcess.DOFillAmount((float)playerDailyQuestData.currentNumberDailyQuestDone / playerDailyQuestData.listDailyQuestData.Count, .5f);
        StartCoroutine("CoroutineSetProgress");
        

    }
   
    IEnumerator CoroutineSetProgress()
    {
        // Waits for the row's own GetReward, so the row refreshes only after its rewards are
        // granted.
        yield return new WaitUntil(() => prefabQuestUIRewarded.isGetRewardDone == true);
        prefabQuestUIRewarded.SetProgress();

        questView.isCanQuitView = true;

    }
    IEnumerator GetReward(Action callback)
    {
        yield return new WaitUntil(() => prefabQuestUIRewarded.isGetRewardDone == true);
        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
        // Stopped and started by name, so a pending dialog wait is replaced rather than doubled.
        StopCoroutine("ShowBigRewardDialog");
        StartCoroutine("ShowBigRewardDialog");
        if (callback != null)
        {
            callback();
        }
    }

    IEnumerator ShowBigRewardDialog()
    {
        // Copied before waiting for other dialogs to close, so later changes to
        // listSumQuestRewarData do not alter what this dialog shows.
        List<RewardData> lstQuestReward = new List<RewardData>();
        lstQuestReward.AddRange(listSumQuestRewarData);
        yield return new WaitUntil(() => SingletonMono<DialogManager>.instance.NumberDialogShow <= 0);
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.BigRewardDialog, new BigRewardDialogParam
        {
            listQuestRewardData = lstQuestReward
        });
    }

    public Button btnHideInfo;
    /// <summary>
    /// Closes every row's info panel; before the first Setup there are no rows and nothing happens.
    /// </summary>
    public void HideAllShowInfoUnit()
    {
        if (listPrefabDailyQuestUI != null)
        {
            foreach (PrefabDailyQuestUI quest in listPrefabDailyQuestUI)
            {
                quest.OnClickHideInfo();
            }
        }

    }

    #endregion
}
