using System;

/// <summary>
/// One PvP chest slot: whether it holds a chest, which gacha chest, and when (a DateTime string)
/// it can be opened.
/// </summary>
[Serializable]
public class ChestRewardData
{
    public bool isHaveChest;
    public int idChest;
    public string timeCanOpen;
}
