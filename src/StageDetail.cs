/*
 * Drives one stage entry in the stage chooser: title, image, unlock cost, star progress, reward
 * list and enter or claim buttons. Setup loads the stage's reward and mission configs and picks
 * the lock state; for stages not marked coming soon it also fills a pooled reward list and keeps
 * its RewardData for claiming. Stars come from the player's saved mission data, summed over this
 * stage's missions, and unlocking compares the player's total cleared stars with the stage's
 * requirement. Claiming records the claim, grants the kept rewards one by one in GetReward and
 * refreshes the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageDetail : MonoBehaviour {
    private ConfigStageRecord cfStage;

    /// <summary>
    /// Pool of reward widgets under rectContent; it only grows, and unused ones stay hidden.
    /// </summary>
    private List<RewardDetail> lsReward = new List<RewardDetail>();
    private List<ConfigRewardRecord> lsConfigReward;
	private List<ConfigMissionRecord> lsConfigMission;
	/// <summary>
	/// Rewards granted by GetReward, rebuilt on each Setup.
	/// </summary>
	private List<RewardData> listRewardData = new List<RewardData>();

    [SerializeField] private GameObject goReward;
    [SerializeField] private RectTransform rectContent;
    public Text txtTitle;
    public Text txtMissionProcess;
	public Text txtNumberStarUnlock;
	[SerializeField] private Image imgStage;
	public GameObject goUnlocked;
	public GameObject goLocked;
	public GameObject goComingSoon;
	public GameObject goCompleted;
	public GameObject goUncompleted;
	public GameObject btnEnter;
	public GameObject btnClaim;

    public void Setup(ConfigStageRecord stage_data, Sprite sprite) {
        cfStage = stage_data;
        this.lsConfigReward = ConfigManager.configReward.GetListConfig(this.cfStage.reward_id);
		this.lsConfigMission = ConfigManager.configMission.GetListConfigStage(this.cfStage.id);
		imgStage.sprite = sprite;
		this.txtTitle.text = cfStage.name;
		this.txtNumberStarUnlock.text = cfStage.numberStarUnlock.ToString();
		// Coming-soon stages always count as locked, whatever the stars.
		this.SetUnlockedOrLocked(!cfStage.isComingSoon ? this.CheckStageUnlocked() : false);
		if (!cfStage.isComingSoon) {
			this.lsReward.ForEach(item => item.gameObject.SetActive(false));
			if (this.lsReward.Count < this.lsConfigReward.Count) {
				// Creates only the missing widgets: 2 pooled widgets and 4 rewards make 2 new
				// ones.
				for (int i = this.lsReward.Count; i < this.lsConfigReward.Count; i++) {
					GameObject goRewardNew = Instantiate(this.goReward, this.rectContent);
					goRewardNew.gameObject.SetActive(false);
					RewardDetail newReward = goRewardNew.GetComponent<RewardDetail>();
					this.lsReward.Add(newReward);
				}
			}
			// listRewardData is cleared first, so calling Setup again on the same entry does not add
			// the rewards a second time.
			listRewardData.Clear();
			for (int i = 0; i < this.lsConfigReward.Count; i++) {
				RewardData rewardData = HelperMethods.GetRewardData(lsConfigReward[i]);
				listRewardData.Add(rewardData);
				this.lsReward[i].gameObject.SetActive(true);
				this.lsReward[i].Setup(this.lsConfigReward[i]);
			}
			// Each mission is worth 3 stars: 4 missions with 7 stars collected read 7/12.
			this.txtMissionProcess.text = this.GetNumberStarCollected(this.lsConfigMission).ToString() + "/" + this.lsConfigMission.Count * 3;
		}
	}

	public void RefreshInfo() {
		// Updates progress and lock state from current save data without rebuilding the rewards.
		this.txtMissionProcess.text = this.GetNumberStarCollected(this.lsConfigMission).ToString() + "/" + this.lsConfigMission.Count * 3;
		this.SetUnlockedOrLocked(!cfStage.isComingSoon ? this.CheckStageUnlocked() : false);
	}

	private int GetNumberStarCollected(List<ConfigMissionRecord> cfMission) {
		int numberStar = 0;
		// Only missions with a saved record count; each adds its saved numberStar, and missions
		// with no record add nothing.
		List<ConfigMissionRecord> listCfMission = cfMission.FindAll(config => {
			return DataManager.instance.PlayerData.playerMissionData.listMissionData.Exists((data) => {
				return data.id == config.id;
			});
		});
		foreach (ConfigMissionRecord cf in listCfMission) {
			numberStar += DataManager.instance.PlayerData.playerMissionData.listMissionData.Find(data => data.id == cf.id).numberStar;
        }

        return numberStar;
    }

	private bool CheckStageUnlocked() {
        // Unlocked once the player's total cleared stars reach numberStarUnlock; an equal count
        // unlocks.
        if (DataManager.instance.PlayerData.playerMissionData.GetNumberStarCleared() < cfStage.numberStarUnlock) {
            return false;
		}
		return true;
	}

	/// <summary>
	/// isUnlocked is true when the stage is unlocked. Full stars with no claim record shows the claim
	/// button in place of enter, and once the stage id is in listMissionClaimed, enter comes back.
	/// </summary>
	private void SetUnlockedOrLocked(bool isUnlocked) {
		// Coming-soon stages use their own overlay in place of the locked one.
		if (cfStage.isComingSoon) {
			goComingSoon.SetActive(!isUnlocked);
		} else {
			goLocked.SetActive(!isUnlocked);
		}
		goUnlocked.SetActive(isUnlocked);

		Color color = this.imgStage.color;
		if (isUnlocked) {
			// Below full stars the enter button stays, e.g. at 11 of 12 stars.
			if (this.GetNumberStarCollected(this.lsConfigMission) < this.lsConfigMission.Count * 3) {
				this.goCompleted.SetActive(false);
				this.goUncompleted.SetActive(true);
				this.btnClaim.SetActive(false);
				this.btnEnter.SetActive(true);
			} else {
				if (DataManager.instance.PlayerData.playerMissionData.listMissionClaimed.Exists(data => data == cfStage.id)) {
					this.goCompleted.SetActive(true);
					this.goUncompleted.SetActive(false);
					this.btnClaim.SetActive(false);
					this.btnEnter.SetActive(true);
				} else {
					this.goCompleted.SetActive(false);
					this.goUncompleted.SetActive(true);
					this.btnClaim.SetActive(true);
					this.btnEnter.SetActive(false);
				}
			}

			color.a = 1;
			this.imgStage.color = color;
		} else {
			// Locked stages are drawn at 75% opacity.
			color.a = 0.75f;
			this.imgStage.color = color;
		}
	}

	private void RefeshStageInfo() {
		// Used after claiming; it checks only the star requirement.
		this.SetUnlockedOrLocked(this.CheckStageUnlocked());
	}

	public void OnClaimReward() {
		// The claim is recorded, the grant starts, and the refresh then sets the buttons from save
		// data.
		DataManager.instance.ClaimClearedAward(cfStage.id);
		StartCoroutine("GetReward");
		this.RefeshStageInfo();
	}

	public void OnChangeStage() {
		// The chooser is hidden right away; MapController's stage change runs only when
		// ChangeStage calls back.
		DataManager.instance.ChangeStage(cfStage.id, delegate () {
			MapController.instance.OnChangeStage();
		});
		DialogManager.instance.HideDialog(DialogIndex.ChooseStageDialog);
	}

	IEnumerator GetReward() {
            // Touches are blocked for the whole grant and released after the last reward.
            SystemUIController.instance.ToggleBlockUITouch(true);
            for (int i = 0; i < listRewardData.Count; i++) {
			switch (listRewardData[i].itemType) {
                    case ItemType.exp:
                        DataManager.instance.IncreaseExp(listRewardData[i].amountReward,
                            (fillAmount, level) => {
                                SystemUIController.instance.SpawnEXPPlus(listRewardData[i].amountReward, fillAmount, this.lsReward[i].GetComponent<RectTransform>().position, level);
                            });
                        break;

                    case ItemType.gold:
                        DataManager.instance.ChangeItemAmount(ItemType.gold, listRewardData[i].amountReward , delegate () {
                            SystemUIController.instance.SpawnGoldPlus(listRewardData[i].amountReward, lsReward[i].GetComponent<RectTransform>().position);
                        });
                        break;

                    case ItemType.cash:
                        DataManager.instance.ChangeItemAmount(ItemType.cash, listRewardData[i].amountReward, delegate () {
                            SystemUIController.instance.SpawnCashPlus(listRewardData[i].amountReward, lsReward[i].GetComponent<RectTransform>().position);
                        });
                        break;

                    default:
                        DataManager.instance.ChangeItemAmount(listRewardData[i].itemType, listRewardData[i].amountReward, delegate () {
                            SystemUIController.instance.SpawnItem(listRewardData[i].spriteReward, listRewardData[i].amountReward, lsReward[i].GetComponent<RectTransform>().position);
                        });
                        break;
                }
                // 0.15 s between rewards: 3 rewards hold the block for about 0.45 s.
                yield return new WaitForSeconds(0.15f);
            }
            SystemUIController.instance.ToggleBlockUITouch(false);
    }
}
