/*
 * The player's PvP chest slots, each a ChestRewardData, serialized together.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChestRewardMultiPlayData
{
    public List<ChestRewardData> listChestReward = new List<ChestRewardData>();
}
