/*
 * PVP info screen showing the player's rank, rank points, chest slots and daily login rewards.
 * Setup compares the rank derived from current points with the last level shown in tempRankLevel.
 * When it differs, Setup plays the up or down animation with sound, swaps the rank sprite after
 * half a second and hides the overlay after 1.8 seconds. Chest slots are filled in Setup and told
 * to show their chests in ShowDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PVPInfoView : BaseView
{
	[SerializeField]
	private Animator animRankUpDown;

	[SerializeField]
	private Image imgAnimation;

	private PlayerMultiPlayData playerMultiPlayerData;

	[SerializeField]
	private List<PVPChestInfo> listChestInfo;

	[SerializeField]
	private PVPDailyLoginInfo pvpDailyLogin;

	[Space]
	[Header("UI references")]
	[SerializeField]
	private Text txtCurrentRank;

	[SerializeField]
	private Image imgCurrentRank;

	[SerializeField]
	private Text txtCurrentPoint;

	/// <summary>
	/// Rank record derived from the player's current rank points, recomputed on every Setup.
	/// </summary>
	public ConfigUserRankRecord currentConfigRank;

	/// <summary>
	/// Rank level last displayed; the change check in Setup compares against it, so it holds the
	/// previous show's value.
	/// </summary>
	private int tempRankLevel;

	public PVPChestInfo GetChestInfo(int index)
	{
		return listChestInfo[index];
	}

	public override void Setup(ViewParam param)
	{
		base.Setup(param); 
		imgAnimation.gameObject.SetActive(false);

		// Runs on first Setup only, so tempRankLevel equals the current rank and no animation
		// plays on the first show.
		if (playerMultiPlayerData == null)
		{
			playerMultiPlayerData = SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData;
			currentConfigRank = ConfigManager.configUserRank.GetCurrentRank(playerMultiPlayerData.rankPoint);
			tempRankLevel = currentConfigRank.rankLevel;
			imgCurrentRank.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + currentConfigRank.rankLevel);
		}
		currentConfigRank = ConfigManager.configUserRank.GetCurrentRank(playerMultiPlayerData.rankPoint);
		txtCurrentRank.text = HelperMethods.IntToRoman(currentConfigRank.rankLevel);
		txtCurrentPoint.text = playerMultiPlayerData.rankPoint.ToString();
		LoadListChestInfo();
		LoadDailyLoginInfo();
		// For example, with tempRankLevel 3 and points now mapping to level 4, the up animation
		// plays and tempRankLevel becomes 4.
		if(currentConfigRank.rankLevel> tempRankLevel) 
		{
			//going up
			imgAnimation.gameObject.SetActive(true);
			tempRankLevel = currentConfigRank.rankLevel;

			// The sprite swap is delayed half a second so it lands mid-animation; the coroutines
			// are started by method name.
			StartCoroutine("DelayChangeImgRank");
			SingletonMono<SoundManager>.instance.RankPVPUpSFX();
			animRankUpDown.SetTrigger("AnimRankUp");
			StartCoroutine("DelayOffAnimation");
		}
		else if(currentConfigRank.rankLevel < tempRankLevel)
		{
			//going down
			imgAnimation.gameObject.SetActive(true);
			tempRankLevel = currentConfigRank.rankLevel;
			StartCoroutine("DelayChangeImgRank");
			SingletonMono<SoundManager>.instance.RankPVPDownSFX();
			animRankUpDown.SetTrigger("AnimRankDown");
			StartCoroutine("DelayOffAnimation");
		}
	}

	IEnumerator DelayChangeImgRank()
	{
		yield return new WaitForSeconds(0.5f);
		imgCurrentRank.sprite = Resources.Load<Sprite>("Image/ImageRank/userRank_" + currentConfigRank.rankLevel);
	}

	IEnumerator DelayOffAnimation()
	{
		yield return new WaitForSeconds(1.8f);
		imgAnimation.gameObject.SetActive(false);
	}

	public override void ShowDone()
	{
		base.ShowDone();
		CheckShowChest();
	}

	private void LoadListChestInfo()
	{
		for(int i = 0; i < listChestInfo.Count; i++)
		{
			// Slot i takes reward i, so the player's reward list needs at least as many entries as
			// there are slots.
			listChestInfo[i].SetData(playerMultiPlayerData.chestRewardMultiPlayData.listChestReward[i]);
		}
	}

	private void LoadDailyLoginInfo()
	{
		pvpDailyLogin.Setup();
	}

	private void CheckShowChest()
	{
		for(int i = 0; i < listChestInfo.Count; i++)
		{
			listChestInfo[i].ShowChest();
		}
	}

	public void OnPlayPVP()
	{
		SingletonMono<GameManager>.instance.PlayPVPMode();
	}

	public void OnShowCurrentRankInfo()
	{
		SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.RankBoardDialog);
	}
}
