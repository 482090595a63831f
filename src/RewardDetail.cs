using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward of a reward group as shown in a list: its icon and amount.
/// </summary>
public class RewardDetail : MonoBehaviour
{
    public Image imgReward;
    public Text txtAmount;

    public void Setup(ConfigRewardRecord configReward)
    {
        imgReward.sprite = HelperMethods.GetRewardData(configReward).spriteReward;
        txtAmount.text = "x" + configReward.num;
    }
}
