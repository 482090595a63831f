/*
 * Home screen showing the stage currently viewed, how many of its missions are cleared and the
 * total stars earned. Setup unblocks UI touch, positions the map camera and fills these texts.
 * OnChangeStage refreshes them whenever the viewed stage changes, including from the stage dialog
 * that receives this view. A notify badge lights when a stage has an unclaimed reward or a pending
 * notification.
 */
using DG.Tweening;
using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeView : BaseView
{
	[SerializeField]
	private Dropdown dropDown;

	[SerializeField]
	private Text txtStage;

	[SerializeField]
	private Text txtMissionProcess;

	[SerializeField]
	private Text txtNumberStar;

	[SerializeField]
	private GameObject goNotify;

	public override void Setup(ViewParam param)
	{
		base.Setup(param);
		SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
		SingletonMono<MapController>.instance.SetCameraPosition();
		// OnChangeStage also recomputes the badge and the bottom bar status, so both are current
		// before the view appears.
		OnChangeStage();
        CheckNotifyNextStage();
		txtNumberStar.text = SingletonMono<DataManager>.instance.PlayerData.playerMissionData.GetNumberStarCleared().ToString();
    }

	public void OnTestOnlinePVP()
	{
		SingletonMono<GameManager>.instance.PlayPVPMode();
	}

    public override void ShowDone()
    {
		// The cleared-stage flag is consumed once: the dialog shows and the flag is cleared, so
		// later returns to home skip it.
		if (SingletonMono<GameManager>.instance.isClearedStage)
		{
			SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.ClearStageNotifyDialog);
			SingletonMono<GameManager>.instance.isClearedStage = false;
		}
    }

	public override void OnBackAndroid()
	{
		base.OnBackAndroid();
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyQuitDialog);
    }

    public void DropDownEvent()
    {
        // Dropdown option index is cast straight to the enum, so option order must match the
        // CharacterTextureSize values.
        SingletonMono<GameManager>.instance.characterSize = (CharacterTextureSize) dropDown.value;
    }

	public void OnChooseStageDialog()
	{
		SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.ChooseStageDialog, new ChooseStageDialogParam() { homeView = this });
	}

	public void OnChangeStage()
	{
		txtStage.text = "Stage " + SingletonMono<DataManager>.instance.PlayerData.playerMissionData.currentStageView;
		// Cleared count is padded to two digits but the total is not; 3 of 10 missions reads
		// "(03/10)".
		txtMissionProcess.text = "(" + CountMissionClearedInStage().ToString("00") + "/" + ConfigManager.configMission.GetListConfigStage(SingletonMono<DataManager>.instance.PlayerData.playerMissionData.currentStageView).Count + ")";
		CheckNotifyNextStage();
		SingletonMono<SystemUIController>.instance.topController.bottom.CheckStatusAll();
	}

	private void CheckNotifyNextStage()
	{
		// Hidden first, so the badge turns off again once neither condition holds.
		goNotify.SetActive(false);
		if (CheckHaveNoClaimedReward() || CheckHaveNoNotifiedStage())
		{
			goNotify.SetActive(true);
		}
	}

	private bool CheckHaveNoClaimedReward()
	{
		return SingletonMono<DataManager>.instance.PlayerData.playerMissionData.CheckHaveStageCanClaim();
	}

	private bool CheckHaveNoNotifiedStage()
	{
		return SingletonMono<DataManager>.instance.PlayerData.playerMissionData.CheckHaveStageCanNotify();
	}

	private int CountMissionClearedInStage()
	{
		List<ConfigMissionRecord> listStageConfig = ConfigManager.configMission.GetListConfigStage(SingletonMono<DataManager>.instance.PlayerData.playerMissionData.currentStageView);
		// Counts the stage's mission records that have a matching id in the player's mission list;
		// records without an entry are not counted.
		return listStageConfig.FindAll((ConfigMissionRecord config) => SingletonMono<DataManager>.instance.PlayerData.playerMissionData.listMissionData.Exists((MissionData data) => data.id == config.id)).Count;
	}
}
