using System.Collections.Generic;

/// <summary>
/// Base of every config row: its id, and the parse of a comma list of zone numbers ("1,3").
/// </summary>
public class ConfigRecord
{
    public int id;

    protected static List<ZoneType> ParseZoneList(string list)
    {
        List<ZoneType> zones = new List<ZoneType>();
        if (string.IsNullOrEmpty(list)) return zones;
        foreach (string part in list.Split(','))
        {
            if (part.Trim().Length > 0) zones.Add((ZoneType)int.Parse(part.Trim()));
        }
        return zones;
    }
}
