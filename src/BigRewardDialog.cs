using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest bonus: shows each bonus reward and credits it to the player as it is shown.
/// </summary>
public class BigRewardDialog : BaseDialog
{
    public List<RewardUI> listRewardUI;

    public override void Setup(DialogParam param)
    {
        List<RewardData> listQuestRewardData = ((BigRewardDialogParam)param).listQuestRewardData;
        foreach (RewardUI rewardUI in listRewardUI)
        {
            rewardUI.gameObject.SetActive(false);
        }
        for (int i = 0; i < listQuestRewardData.Count; i++)
        {
            listRewardUI[i].gameObject.SetActive(true);
            listRewardUI[i].Setup(listQuestRewardData[i], true);
        }
    }

    public void OnClickClose()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.BigRewardDialog);
    }

    public override void OnBackAndroid()
    {
        OnClickClose();
    }
}
