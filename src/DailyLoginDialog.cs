/*
 * Shows daily login progress and today's reward, and grants that reward when OK is pressed. Setup
 * caches the player's login data, ticks each big-reward milestone already reached and builds the
 * big-reward widgets. It then either shows a completed message or fills a pooled row of reward
 * widgets and records their data in listRewardData. OnClickOK starts the ReceiveReward coroutine,
 * which grants each recorded reward in turn and hides the dialog at the end.
 * BootLoaderManager.instance.isReceiveReward marks the reward as taken: once it is set, Setup
 * previews the next reward and OK only closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginDialog : BaseDialog {

    /// <summary>
    /// Cached on the first Setup only; later Setup calls reuse the same object.
    /// </summary>
    private PlayerDailyLoginData playerDailyLogin;

    [SerializeField] private GameObject[] arrayGoTick;
    [SerializeField] private Text txtNumberDailyLogin;

    [SerializeField] private RectTransform rectContainer;
    [SerializeField] private List<Transform> listBigRewardContainer;
    [SerializeField] private List<Text> listDay;
    [SerializeField] private GameObject prefabReward;
    [SerializeField] private GameObject prefabBigReward;
    [SerializeField] private Button btnOk;
    [SerializeField] private Text txtCompleteDailyLogin;


    /// <summary>
    /// Pool of reward widgets under rectContainer; it only grows, and Setup hides the ones it does
    /// not fill.
    /// </summary>
    private List<RewardUI> listPrefabReward = new List<RewardUI>();
    private List<RewardUI> listPrefabBigReward = new List<RewardUI>();

    /// <summary>
    /// Set on the first OK that starts granting and never cleared, so this instance starts
    /// ReceiveReward at most once.
    /// </summary>
    private bool isReceiveBigReward;
    private bool isReceiveDailyReward;

    /// <summary>
    /// Rewards filled in by the last Setup that reached the reward list; ReceiveReward grants
    /// exactly these.
    /// </summary>
    private List<RewardData> listRewardData = new List<RewardData>();
    public override void Setup(DialogParam param) {
        if (playerDailyLogin == null) {
            playerDailyLogin = DataManager.instance.PlayerData.playerDailyLoginData;
        }

        DailyLoginDialogParam dailyLoginDialogParam = (DailyLoginDialogParam)param;
        txtCompleteDailyLogin.gameObject.SetActive(false);
        btnOk.interactable = true;
        Array.ForEach(arrayGoTick,go=> {
            go.SetActive(false);
        });
        var listConfigDailyLogin = ConfigManager.configDailyLogin.GetListBigReward();
        // listDay and arrayGoTick are indexed by milestone position, so both need at least as many
        // entries as the config has milestones. A milestone is ticked once numberDayLogin reaches
        // its dayLogin: with 5 days logged, milestones at 3 and 5 are ticked and one at 7 is not.
        for (int i = 0; i < listConfigDailyLogin.Count; i++) {
            listDay[i].text = I2.Loc.ScriptLocalization.Get("KEY_UI_53") + listConfigDailyLogin[i].dayLogin;
            if (playerDailyLogin.numberDayLogin >= listConfigDailyLogin[i].dayLogin) {
                arrayGoTick[i].SetActive(true);
            }
        }


        // Widgets are built only when there are fewer of them than milestones, one per reward item
        // of each milestone; after a build with at least one item per milestone, later Setup calls
        // skip this block.
        if (listPrefabBigReward.Count < listConfigDailyLogin.Count) {
            for (int i = 0; i < listConfigDailyLogin.Count; i++) {
                List<ConfigRewardRecord> listConfigBigReward = ConfigManager.configReward.GetListConfig(listConfigDailyLogin[i].rewardID);
                for (int j = 0; j < listConfigBigReward.Count; j++) {
                    GameObject goBigReward = Instantiate(this.prefabBigReward, listBigRewardContainer[i], false);
                    RewardUI rewardUI = goBigReward.GetComponent<RewardUI>();
                    listPrefabBigReward.Add(rewardUI);

                    var configData = ConfigManager.configItem.GetRecord(listConfigBigReward[j].object_id);
                    rewardUI.Setup(new RewardData {
                        spriteReward = Resources.Load<Sprite>("Image/ImageUI/" + configData.image_name),
                        amountReward = listConfigBigReward[j].num
                    });
                }
            }
        }

        // A finished login cycle hides the counter and the reward row and returns before any
        // reward is listed.
        if (playerDailyLogin.isDoneDailyLogin) {
            txtNumberDailyLogin.gameObject.SetActive(false);
            txtCompleteDailyLogin.text = I2.Loc.ScriptLocalization.Get("KEY_UI_135");
            txtCompleteDailyLogin.gameObject.SetActive(true);
            rectContainer.gameObject.SetActive(false);
            return;
        }

        List<ConfigRewardRecord> listConfigReward = new List<ConfigRewardRecord>();

        // Before the reward is taken the row shows this reward id's records; after, it shows those
        // of rewardID + 1 (id 4 shows 5) under a different label.
        if (!BootLoaderManager.instance.isReceiveReward) {
            listConfigReward = ConfigManager.configReward.GetListConfig(dailyLoginDialogParam.configDailyLogin.rewardID);
            txtNumberDailyLogin.text = I2.Loc.ScriptLocalization.Get("KEY_UI_53") + playerDailyLogin.numberDayLogin;
        } else {
            listConfigReward = ConfigManager.configReward.GetListConfig(dailyLoginDialogParam.configDailyLogin.rewardID + 1);
            txtNumberDailyLogin.text = I2.Loc.ScriptLocalization.Get("KEY_UI_54");
        }


        // Only the missing reward widgets are created. Extra widgets left over from a longer list
        // are hidden, and the rewards that OK grants are this list's alone.
        listRewardData.Clear();
        listPrefabReward.ForEach(reward => reward.gameObject.SetActive(false));
        if (listPrefabReward.Count < listConfigReward.Count) {
            // E.g. 2 pooled widgets and 5 rewards: 3 more are created.
            int newRewardNeedAdd = listConfigReward.Count - listPrefabReward.Count;
            for (int i = 0; i < newRewardNeedAdd; i++) {
                GameObject goReward = Instantiate(this.prefabReward, this.rectContainer, false);
                RewardUI rewardUI = goReward.GetComponent<RewardUI>();
                listPrefabReward.Add(rewardUI);
            }
        }

        for (int i = 0; i < listConfigReward.Count; i++) {
            listPrefabReward[i].gameObject.SetActive(true);
            var configData = ConfigManager.configItem.GetRecord(listConfigReward[i].object_id);
            var rewardData = new RewardData {
                spriteReward = Resources.Load<Sprite>("Image/ImageUI/" + configData.image_name),
                amountReward = listConfigReward[i].num,
                objectType = ObjectType.item,
                objectID = listConfigReward[i].object_id,
                itemType = configData.item_type
            };
            listPrefabReward[i].Setup(rewardData);
            listRewardData.Add(rewardData);
        }
    }

    /// <summary>
    /// Grants each reward in list order: exp goes through IncreaseExp, and gold, cash and every
    /// other item type through ChangeItemAmount, each spawning an effect from its widget's
    /// position. isCanHideDialog stays false for the whole run, so OnBackAndroid does nothing until
    /// it ends.
    /// </summary>
    IEnumerator ReceiveReward() {
        isCanHideDialog = false;
        for (int i = 0; i < listRewardData.Count; i++) {
            switch (listRewardData[i].itemType) {
                case ItemType.exp:
                    DataManager.instance.IncreaseExp(listRewardData[i].amountReward,
                        (fillAmount, level) => {
                            SystemUIController.instance.SpawnEXPPlus(listRewardData[i].amountReward, fillAmount, listPrefabReward[i].GetComponent<RectTransform>().position, level, true);
                        });
                    break;

                case ItemType.gold:
                    DataManager.instance.ChangeItemAmount(ItemType.gold, listRewardData[i].amountReward, delegate () {
                        SystemUIController.instance.SpawnGoldPlus(listRewardData[i].amountReward, listPrefabReward[i].GetComponent<RectTransform>().position, true);
                    });
                    break;

                case ItemType.cash:
                    DataManager.instance.ChangeItemAmount(ItemType.cash, listRewardData[i].amountReward, delegate () {
                        SystemUIController.instance.SpawnCashPlus(listRewardData[i].amountReward, listPrefabReward[i].GetComponent<RectTransform>().position, true);
                    });
                    break;

                default:
                    DataManager.instance.ChangeItemAmount(listRewardData[i].itemType, listRewardData[i].amountReward, delegate () {
                        SystemUIController.instance.SpawnItem(listRewardData[i].spriteReward, listRewardData[i].amountReward, listPrefabReward[i].GetComponent<RectTransform>().position, true);
                    });
                    break;
            }
            // Spaces the grants 0.3 s apart; 4 rewards take about 1.2 s before the dialog hides.
            yield return new WaitForSeconds(0.3f);
        }
        isCanHideDialog = true;
        DialogManager.instance.HideDialog(index);
    }

    public void OnClickOK() {
        // Disabled before anything else so further taps cannot restart the grant; Setup enables it
        // again.
        btnOk.interactable = false;
        // Reward already taken: just close.
        if (BootLoaderManager.instance.isReceiveReward) {
            DialogManager.instance.HideDialog(index);
            return;
        }
        if (!isReceiveBigReward) {
            // Stopping by name first leaves at most one ReceiveReward running. Both flags are set
            // right after it starts, so a later OnClickOK closes instead of granting again.
            StopCoroutine("ReceiveReward");
            StartCoroutine("ReceiveReward");
            isReceiveBigReward = true;
            BootLoaderManager.instance.isReceiveReward = true;
        }
    }

    public override void OnBackAndroid() {
        // Ignored while rewards are being granted; otherwise acts like pressing OK.
        if (!isCanHideDialog) {
            return;
        }
        this.OnClickOK();
    }
}
