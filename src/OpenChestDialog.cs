/*
 * Setup sets the chest's image and name, lays out the rewards in a pool of ChestRewardControl
 * objects, and credits each reward as it lays it out. Closing, also by the Android back button,
 * hides the dialog through DialogManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what an opened chest gave, one ChestRewardControl per reward, and credits each reward to
/// the player: items through ChangeItemAmount (exp through IncreaseExp), cards through AddUnitCard.
/// </summary>
public class OpenChestDialog : BaseDialog
{
    public ChestRewardControl prefabChestReward;

    public RectTransform rewardContainer;

    public Image imgChest;

    public Text txtChestName;

    /// <summary>
    /// The pool is kept across Setup calls; its entries are hidden and reused, never destroyed.
    /// </summary>
    private readonly List<ChestRewardControl> listChestReward = new List<ChestRewardControl>();

    public override void Setup(DialogParam param)
    {
        OpenChestDialogParam openChestParam = (OpenChestDialogParam)param;
        imgChest.sprite = Resources.Load<Sprite>("Image/ChestObject/" + openChestParam.prefabChestName);
        txtChestName.text = ConfigManager.configGacha.GetRecord(openChestParam.chestID).gacha_name;
        listChestReward.ForEach(reward => reward.gameObject.SetActive(false));
        for (int i = 0; i < openChestParam.listOpenChestData.Count; i++)
        {
            // The pool grows only past its size, e.g. 3 pooled and 5 rewards instantiate 2 more;
            // pooled entries beyond the rewards stay hidden.
            if (i >= listChestReward.Count)
            {
                listChestReward.Add(Instantiate(prefabChestReward, rewardContainer));
            }
            listChestReward[i].gameObject.SetActive(true);
            listChestReward[i].Setup(openChestParam.listOpenChestData[i]);
            // Rewards are credited here, once for each reward every time Setup runs.
            CreditReward(openChestParam.listOpenChestData[i]);
        }
    }

    private void CreditReward(OpenChestData openChestData)
    {
        switch (openChestData.objectType)
        {
            case ObjectType.item:
                // A chest item's id is an item row id, and that row's item_type decides how the
                // reward is credited.
                ItemType itemType = ConfigManager.configItem.GetRecord(openChestData.id).item_type;
                // Exp goes to the player through IncreaseExp instead of being stored as an item
                // amount.
                if (itemType == ItemType.exp)
                {
                    SingletonMono<DataManager>.instance.IncreaseExp(openChestData.amount, null);
                }
                else
                {
                    SingletonMono<DataManager>.instance.ChangeItemAmount(itemType, openChestData.amount);
                }
                break;
            case ObjectType.card:
                SingletonMono<DataManager>.instance.AddUnitCard(openChestData.id, openChestData.amount);
                break;
        }
    }

    public void OnClose()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.OpenChestDialog);
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        OnClose();
    }
}
