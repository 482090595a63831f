/*
 * Rewards for BigRewardDialog, no more than it has reward slots.
 */
using System.Collections.Generic;

public class BigRewardDialogParam : DialogParam
{
    public List<RewardData> listQuestRewardData;
}
