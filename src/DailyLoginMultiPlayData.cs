using System;

/// <summary>
/// The PvP daily reward: the day (a DateTime string) it counts for, the wins made that day, and
/// whether it was taken.
/// </summary>
[Serializable]
public class DailyLoginMultiPlayData
{
    public string lastDayLogin;
    public int numberWin;
    public bool isReceiveReward;
}
