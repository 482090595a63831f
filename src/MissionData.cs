using System;

/// <summary>
/// A cleared campaign mission and the best number of stars won in it.
/// </summary>
[Serializable]
public class MissionData
{
    public int id;
    public int numberStar;
}
