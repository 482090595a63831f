/*
 * Builds a fixed pool of battle unit slots under this object and fills them from the player's
 * current units, covering the slots left over. Setup must run before RefreshBattleDeck, which
 * reads the deck view's data and the pool size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleDeckControl : MonoBehaviour
{
    Transform trans;
    DeckView deckView;
    int maxUnitAllow;
    List<BattleUnitControl> lsBattleUnitControl = new List<BattleUnitControl>();

    void Awake()
    {
        trans = this.transform;
    }

    public void Setup(DeckView _deckView)
    {
        deckView = _deckView;
        // The pool is built only on the first Setup; later calls just replace the deck view.
        if (lsBattleUnitControl.Count <= 0)
        {
            maxUnitAllow = ConfigManager.configDefault.maxUnitAllow;
            for (int i = 0; i < maxUnitAllow; i++)
            {
                CreateBattleUnit();
            }
        }
    }

    void CreateBattleUnit()
    {
        GameObject goBattleUnit = Instantiate(Resources.Load("View/DeckView/BattleUnit", typeof(GameObject)), trans, false) as GameObject;
        lsBattleUnitControl.Add(goBattleUnit.GetComponent<BattleUnitControl>());
    }

    public void RefreshBattleDeck()
    {
        List<UnitData> LsData = deckView.dataManager.PlayerListUnitData.ListPlayerCurrentUnit;
        for (int i = 0; i < LsData.Count; i++)
        {
            lsBattleUnitControl[i].Setup(LsData[i], deckView);
        }

        // For example, with 5 slots and 3 units, slots 0 to 2 get data and slots 3 and 4 get the
        // black cover.
        if(LsData.Count < maxUnitAllow)
        {
            for (int i = LsData.Count; i < maxUnitAllow; i++)
            {
                lsBattleUnitControl[i].ShowBlackCover();
            }
        }
    }
    
    /// <summary>
    /// Calls DisActive on every slot, filled or not.
    /// </summary>
    public void RefreshUnitBattle()
    {
        foreach (var item in lsBattleUnitControl)
        {
            item.DisActive();
        }
    }
}
