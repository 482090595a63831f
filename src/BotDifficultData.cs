using System;

/// <summary>
/// The last bot difficulty drawn and how many times in a row it came up.
/// </summary>
[Serializable]
public class BotDifficultData
{
    public int theLastDifficult;
    public int countNumber;
}
