/*
 * A serializable group of sprite outlines within a vertical range.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class GroupSpriteOutline
{
    public float minY;
    public float maxY;
    public List<SpriteOutline> listSpOutline;
}
