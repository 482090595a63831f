/*
 * Fills a reward slot with an icon and amount, enlarging chests and hiding their count, and
 * credits item rewards to the player when the caller passes true.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardUI : MonoBehaviour
{
    public Image imgIconReward;
    public Text txtAmountReward;
    [SerializeField]
    private bool isHaveX;

    public void Setup(RewardData rewardData, bool _isCanUpdateData = false)
    {
        imgIconReward.sprite = rewardData.spriteReward;
        txtAmountReward.gameObject.SetActive(true);
        txtAmountReward.text = (isHaveX ? "x" : string.Empty) + rewardData.amountReward.ToString();


        if (rewardData.objectType == ObjectType.chest)
        {
            imgIconReward.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
            txtAmountReward.gameObject.SetActive(false);
        }
        else
        {
            imgIconReward.transform.localScale = Vector3.one;
            txtAmountReward.gameObject.SetActive(true);
        }

        // Only item rewards are credited. Exp goes through IncreaseExp and every other item type
        // through ChangeItemAmount, both with no completion callback.
        if (_isCanUpdateData && rewardData.objectType == ObjectType.item)
        {
            if (rewardData.itemType == ItemType.exp)
            {
                SingletonMono<DataManager>.instance.IncreaseExp(rewardData.amountReward, null);
            }
            else
            {
                SingletonMono<DataManager>.instance.ChangeItemAmount(rewardData.itemType, rewardData.amountReward, null);
            }
        }
    }
}
