using System;

/// <summary>
/// The body of URLConfig.POST_CHANGEPOINTRANK: the points to add to the rank (negative takes).
/// </summary>
[Serializable]
public class PointRankUpdateServer
{
    public int pointChange;
}
