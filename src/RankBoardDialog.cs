using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The PvP ranks, lowest first: each one's numeral, the points it starts at and the points a win
/// gives and a loss takes there; the player's rank is marked.
/// </summary>
public class RankBoardDialog : BaseDialog
{
    [SerializeField]
    private Text txtRankBoard;

    public override void Setup(DialogParam param)
    {
        ConfigUserRankRecord currentRank = ConfigManager.configUserRank.GetCurrentRank(SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.rankPoint);
        List<ConfigUserRankRecord> listRank = new List<ConfigUserRankRecord>(ConfigManager.configUserRank.records);
        listRank.Sort((a, b) => a.point.CompareTo(b.point));
        List<string> lines = new List<string>();
        foreach (ConfigUserRankRecord rank in listRank)
        {
            lines.Add((rank == currentRank ? "> " : "") + HelperMethods.IntToRoman(rank.rankLevel) + "  " + rank.point + "  +" + rank.pointWin + " / -" + rank.pointLose);
        }
        txtRankBoard.text = string.Join("\n", lines);
    }

    public void OnClose()
    {
        SingletonMono<DialogManager>.instance.HideDialog(index);
    }

    public override void OnBackAndroid()
    {
        OnClose();
    }
}
