using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The end of an event PvP match: each side's name, avatar and score, and the bonus rewards.
/// </summary>
public class ResultEventOnlineDialogParam : DialogParam
{
    public string playerName;
    public Sprite playerAvatar;
    public int playerScore;
    public string opponentName;
    public Sprite opponentAvatar;
    public int opponentScore;
    public List<RewardData> rewards = new List<RewardData>();

    public void SetPlayerResult(string name, Sprite avatar, int score)
    {
        playerName = name;
        playerAvatar = avatar;
        playerScore = score;
    }

    public void SetOpponentResult(string name, Sprite avatar, int score)
    {
        opponentName = name;
        opponentAvatar = avatar;
        opponentScore = score;
    }
}
