/*
 * Shows one sum-quest reward: its sprite and the amount with an x prefix, such as x5.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabSumQuestReward : MonoBehaviour
{
    public Image imgItemReward;

    public Text txtAmountReward;

    public void Setup(RewardData rewardData)
    {
        imgItemReward.sprite = rewardData.spriteReward;
        txtAmountReward.text = "x" + rewardData.amountReward;
    }
}
