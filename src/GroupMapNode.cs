using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stage on the world map: its scenery object and its mission nodes.
/// </summary>
[Serializable]
public class GroupMapNode
{
    public GameObject stageObject;
    public List<MapNodeControl> listMapNode = new List<MapNodeControl>();
}
