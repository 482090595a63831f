/*
 * Holds scene lists of enemy block outlines and blocker and ship explosion effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapInGameConfig : SingletonMono<MapInGameConfig>
{
    public List<GroupSpriteOutline> listEnemyBlock;
    public List<FXExplosive> listFXBlocker;
    public List<FXExplosive> listFXShip;
}
