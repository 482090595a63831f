using System.Collections.Generic;

/// <summary>
/// The rewards rolled from a chest, and which chest it was.
/// </summary>
public class OpenChestDialogParam : DialogParam
{
    public List<OpenChestData> listOpenChestData;
    public int chestID;
    public string prefabChestName;
}
