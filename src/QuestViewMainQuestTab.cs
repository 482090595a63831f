/*
 * Builds the main-quest tab from up to configDefault.numberMainQuest PrefabQuestUI rows, a pooled
 * sum-quest reward strip with its progress bar, and a level panel. The level panel shows level,
 * rank, health gain, exp and the weapons unlocked at the next level. Claiming a row runs
 * RewardQuest, which fades the row out, counts the quest, asks MainQuestController for a
 * replacement QuestData for the same slot, and fades the row back in. If the sum quest completed,
 * GetReward waits for the row's isGetRewardDone, fills the bar, shows the big reward dialog and
 * loads the sum-quest rewards again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class QuestViewMainQuestTab : MonoBehaviour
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
    /// Null until the first Setup and again after ReloadGame; its order matches the slot index
    /// passed to CreateNewQuestData.
    /// </summary>
    List<PrefabQuestUI> listPrefabQuestUI = null;
    ConfigSumQuestRecord configSumQuest;
    List<PrefabSumQuestReward> listPrefabSumQuest = new List<PrefabSumQuestReward>();

    /// <summary>
    /// The row whose claim is in progress; GetReward polls its isGetRewardDone.
    /// </summary>
    PrefabQuestUI prefabQuestUIRewarded = null;

    List<RewardData> listSumQuestRewarData = new List<RewardData>();
    #region MONOBEHAVIOR



    /// <summary>
    /// Shared button that rows turn on and off together with their info panel.
    /// </summary>
    public Button btnHideInfo;

    /// <summary>
    /// The weapon sprites are keyed by asset name. Duplicate names throw in Dictionary.Add. The
    /// lookup in SetupGroupLevelUP also throws if prefab_name has no matching sprite.
    /// </summary>
    private void Awake()
    {
        foreach (Sprite weapon in spriteWeaponArray)
        {
            dicSpriteWeapon.Add(weapon.name, weapon);
        }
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

        if (listPrefabQuestUI == null)
        {
            listPrefabQuestUI = new List<PrefabQuestUI>();
            int numberRow = 0;
            foreach (QuestData questData in SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.listMainQuestData)
            {

                // Only the first numberMainQuest quests get rows; with a limit of 3 and five
                // quests, the fourth and fifth quests get no row.
                if(numberRow>=ConfigManager.configDefault.numberMainQuest)
                {
                    break;
                }
                GameObject go = Instantiate(prefabQuestUI, container, false);
                PrefabQuestUI questUI = go.GetComponent<PrefabQuestUI>();
                questUI.Setup(questData, this);
                listPrefabQuestUI.Add(questUI);
                numberRow++;

            }
        }

        if (configSumQuest == null)
        {
            SetupSumQuestReward();
        }
 SetQuestUIProgress();
       
        SetupGroupLevelUP();
        
    }

    [Header("References for LevelUP")]
    [SerializeField]
    private Image imgRank;

    [SerializeField]
    private Text txtLevel;

    [SerializeField]
    private Text txtAmountHealth;

    [SerializeField]
    private Image[] arrayImgWeaponUnlock;

    [SerializeField]
    private Image imgBarFillXP;

    [SerializeField]
    private GameObject goWeaponUnlocked;

    [SerializeField]
    private Text txtNumberExp;
    public Sprite[] spriteWeaponArray;
    /// <summary>
    /// Filled in Awake from spriteWeaponArray and read by SetupGroupLevelUP through each weapon's
    /// prefab_name.
    /// </summary>
    public Dictionary<string, Sprite> dicSpriteWeapon = new Dictionary<string, Sprite>();

    public void SetupGroupLevelUP()
    {
        int currentLevel = SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel;

        txtLevel.text = ScriptLocalization.Get("KEY_UI_4")+" "+ currentLevel;
        ConfigUserLevelRecord currentLevelRecord = ConfigManager.configUserLevel.GetConfigUserLevel(currentLevel);
        // The rank icon is loaded by the level number of the current user-level record.
        imgRank.sprite = Resources.Load<Sprite>("Image/ImageLevel/userLevel_" + currentLevelRecord.level);

        // A null record for the next level means there is no gain to show, so only the current
        // health is printed.
        ConfigUserLevelRecord nextLevelRecord = ConfigManager.configUserLevel.GetConfigUserLevel(currentLevel + 1);

        if (nextLevelRecord != null)
        {
            Color green = new Color32(45, 183, 16, 255);
            string tagGreen = "<color=#" + ColorUtility.ToHtmlStringRGBA(green) + ">";


            int amount = nextLevelRecord.health - currentLevelRecord.health;

         
            // Unity rich text colours the gain: health 100 with next-level health 120 gives 100
            // followed by +20 inside <color=#2DB710FF>.
            txtAmountHealth.text = currentLevelRecord.health + tagGreen + "+" + amount + "</color>";
        }
        else
        {
            txtAmountHealth.text = currentLevelRecord.health.ToString();
        }


        // At or past the record count the player counts as max level and the bar is shown full.
        if (SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentLevel >= ConfigManager.configUserLevel.records.Count)
        {
            txtNumberExp.text = "Max";
            imgBarFillXP.fillAmount = 1;
        }
        else
        {
            txtNumberExp.text = SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentExp + "/" + SingletonMono<DataManager>.instance.PlayerData.playerInfoData.expToReachNextLevel;
            // For example, 40 of 100 exp shows 40/100 and tweens the bar to 0.4 over 0.2 seconds.
            imgBarFillXP.DOFillAmount((float)SingletonMono<DataManager>.instance.PlayerData.playerInfoData.playerCurrentExp / (float)SingletonMono<DataManager>.instance.PlayerData.playerInfoData.expToReachNextLevel, 0.2f);

        }

        List<ConfigWeaponRecord> listWeaponUnlock = ConfigManager.configWeapon.GetListWeaponUnlock(currentLevel + 1);
        if (listWeaponUnlock.Count > 0)
        {
            goWeaponUnlocked.SetActive(true);

            // Every weapon image is hidden first, then one slot is shown per weapon unlocked at
            // the next level; two weapons use slots 0 and 1, so the array must be as long as any
            // unlock list.
            Array.ForEach(arrayImgWeaponUnlock, imgWeaponUnlock => imgWeaponUnlock.gameObject.SetActive(false));
            for (int i = 0; i < listWeaponUnlock.Count; i++)
            {
                arrayImgWeaponUnlock[i].gameObject.SetActive(true);
                arrayImgWeaponUnlock[i].sprite = dicSpriteWeapon[listWeaponUnlock[i].prefab_name];
            }
        }
        else
        {
            goWeaponUnlocked.SetActive(false);
        }


    }
    void ReloadGame()
    {
        if (listPrefabQuestUI == null)
        {
            return;
        }

        foreach (PrefabQuestUI quest in listPrefabQuestUI)
        {
            Destroy(quest.gameObject);
        }
        // Nulling these makes the next Setup rebuild the rows and the sum reward; the pooled
        // sum-reward items are kept.
        listPrefabQuestUI = null;
        configSumQuest = null;
    }

    void SetupSumQuestReward()
    {
        // The current sum quest comes from the player's currentSumQuestID, and its reward list
        // fills the pool: all items are hidden, only the shortfall is instantiated, and the first
        // N are shown.
        configSumQuest = ConfigManager.configSumQuest.GetRecord(SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.currentSumQuestID);

        List<ConfigRewardRecord> listReward = ConfigManager.configReward.GetListConfig(configSumQuest.reward_id);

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

        // For example, 2 quests done toward a sum quest of 5 shows 2/5 and a 0.4 fill.
        imgSumQuestProcess.fillAmount = (float)SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.currentMainQuestDone / configSumQuest.num;

        txtSumQuestProcess.text = SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.currentMainQuestDone + "/" + configSumQuest.num;
    }
    #endregion

    #region FUNCTION

    public void SetQuestUIProgress()
    {
        foreach (PrefabQuestUI questUI in listPrefabQuestUI)
        {
            questUI.SetProgress();
        }
    }

    public void RewardQuest(PrefabQuestUI prefabQuestUI)
    {
        questView.isCanQuitView = false;
        this.prefabQuestUIRewarded = prefabQuestUI;
        // Rows need a CanvasGroup for the fade that hides the swap to the next quest.
        CanvasGroup canvasGroup = prefabQuestUI.GetComponent<CanvasGroup>();
        SingletonMono<MainQuestController>.instance.QuestReward(prefabQuestUI.questData);


        // The quest is counted and replaced only after the 0.1 second fade-out, and the outcome is
        // acted on only after the 0.1 second fade-in.
        canvasGroup.DOFade(0, .1f).OnComplete(() =>
        {
            bool isDoneSumQuest = SingletonMono<DataManager>.instance.DoneOneMainQuest();


            // IndexOf gives this row's slot, so the new QuestData replaces the claimed one in
            // place and the same row object is set up again.
            SingletonMono<MainQuestController>.instance.CreateNewQuestData(listPrefabQuestUI.IndexOf(prefabQuestUI), (questData) =>
                {
                    prefabQuestUI.Setup(questData, this);
                    canvasGroup.DOFade(1, .1f).OnComplete(() =>
                    {
                        if (isDoneSumQuest)
                        {
                            SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(true);
                            StartCoroutine(GetReward(() =>
                            {
                               questView.isCanQuitView = true;
                            }));
                        }
                        else
                        {
                            // Without a completed sum quest, the bar and count move to the new
                            // total and quitting is allowed again at once.
                            txtSumQuestProcess.text = SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.currentMainQuestDone + "/" + configSumQuest.num;
                            imgSumQuestProcess.DOFillAmount((float)SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.currentMainQuestDone / configSumQuest.num, .5f);
                            questView.isCanQuitView = true;
                        }

                      
                    });
                });

        });



    }
    IEnumerator GetReward(Action callback)
    {
        // The flag is already false here: the row starts its GetReward right after calling
        // RewardQuest, and the two fades take longer than that.
        yield return new WaitUntil(() => prefabQuestUIRewarded.isGetRewardDone == true);
        bool isFillDone = false;
        // The count shows the full goal, such as 5/5, while the bar tweens to full; the dialog
        // waits for that tween to finish.
        txtSumQuestProcess.text = configSumQuest.num + "/" + configSumQuest.num;
        imgSumQuestProcess.DOKill();
        imgSumQuestProcess.DOFillAmount(1f, .5f).OnComplete(() =>
         {
             isFillDone = true;
         });
        yield return new WaitUntil(() => isFillDone == true);

        SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
        StopCoroutine("ShowBigRewardDialog");
        StartCoroutine("ShowBigRewardDialog");
        // ShowBigRewardDialog has already copied listSumQuestRewarData, because a started
        // coroutine runs to its first yield at once, so this reload of the sum-quest rewards does
        // not change the dialog's rewards.
        SetupSumQuestReward();
        if (callback != null)
        {
            callback();
        }
    }

    IEnumerator ShowBigRewardDialog()
    {
        List<RewardData> lstQuestReward = new List<RewardData>();
        lstQuestReward.AddRange(listSumQuestRewarData);
        yield return new WaitUntil(() => SingletonMono<DialogManager>.instance.NumberDialogShow <= 0);
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.BigRewardDialog, new BigRewardDialogParam
        {
            listQuestRewardData = lstQuestReward
        });
    }

    public void HideAllShowInfoUnit()
    {
        if (listPrefabQuestUI != null)
        {
            foreach (PrefabQuestUI quest in listPrefabQuestUI)
            {
                quest.OnClickHideInfo();
            }
        }

    }

    #endregion
}
