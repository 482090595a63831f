using System;

/// <summary>
/// Name and level; playerCurrentExp is the exp gathered inside the current level and
/// expToReachNextLevel the amount that completes it.
/// </summary>
[Serializable]
public class PlayerInfo
{
    public string playerName;
    public int playerCurrentLevel;
    public int playerCurrentExp;
    public int expToReachNextLevel;
}
