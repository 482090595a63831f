using System;

/// <summary>
/// Section kept in the save for the world map; nothing in the game reads or writes into it.
/// </summary>
[Serializable]
public class PlayerMissionMapData
{
}
