/*
 * Shows the player's collected units as a pooled list of cards under this transform.
 * RefreshBattleDeck sorts the collection reached through DeckView's data manager and hides every
 * pooled card. It then instantiates only the cards still missing and binds one card per unit, in
 * order. The other methods only change sorting order or deselect the whole pool. Setup must run
 * before RefreshBattleDeck, because the data comes through deckView.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectDeckControl : MonoBehaviour
{
    private Transform trans;
    private DeckView deckView;
    private List<CollectUnitControl> lsCollectUnitControl = new List<CollectUnitControl>();

    private void Awake()
    {
        trans = transform;
    }

    public void Setup(DeckView _deckView)
    {
        deckView = _deckView;
    }


    private void CreateCollectUnit()
    {
        // Cards are parented without keeping their world position, so they follow this container's
        // layout.
        var goUnit = Instantiate(Resources.Load("View/DeckView/CollectUnit", typeof(GameObject)), trans, false) as GameObject;
        var collectUnitControl = goUnit.GetComponent<CollectUnitControl>();
        collectUnitControl.canvas.sortingOrder = 3;
        lsCollectUnitControl.Add(collectUnitControl);
    }


    public void RefreshBattleDeck()
    {
        var listUnitCollection = deckView.dataManager.PlayerListUnitData.ListUnitPlayerCollection;

        // An empty collection hides the whole block and returns before isUse is reset or any card
        // is touched.
        if (listUnitCollection.Count <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Sorts the shared list in place by rarity, then type, then cost, where cost is
        // attack_cost for Attack units and defend_cost for the others. For example, two units of
        // equal rarity and type costing 4 and 2 end up as 2 then 4.
        listUnitCollection.Sort((unitA, unitB) =>
        {
            var recordA = ConfigManager.configUnit.GetRecord(unitA.id);
            var recordB = ConfigManager.configUnit.GetRecord(unitB.id);
            var unitRareComparison = recordA.unit_rare.CompareTo(recordB.unit_rare);

            if (unitRareComparison == 0) unitRareComparison = recordA.unit_type.CompareTo(recordB.unit_type);

            var costA = recordA.unit_type == UnitType.Attack ? recordA.attack_cost : recordA.defend_cost;
            var costB = recordB.unit_type == UnitType.Attack ? recordB.attack_cost : recordB.defend_cost;

            if (unitRareComparison == 0) unitRareComparison = costA.CompareTo(costB);


            return unitRareComparison;
        });
        deckView.isUse = false;
        lsCollectUnitControl.ForEach(unit =>
        {
            unit.DisActive();
            unit.gameObject.SetActive(false);
            unit.canvas.sortingOrder = 3;
        });
        // The pool only grows. With 5 cards and 7 units, two are created; with 7 cards and 5
        // units, the last two stay hidden.
        if (listUnitCollection.Count - lsCollectUnitControl.Count > 0)
            //Tạo mặt mất chưa được tạo (unit mới)
            for (var i = lsCollectUnitControl.Count; i < listUnitCollection.Count; i++)
                CreateCollectUnit();

        for (var i = 0; i < listUnitCollection.Count; i++)
        {
            lsCollectUnitControl[i].gameObject.SetActive(true);
            lsCollectUnitControl[i].Setup(listUnitCollection[i], deckView);
        }
    }

    public void OnUse()
    {
        // Order 1 drops the cards under the dark cover while a unit waits to replace a battle
        // slot; DeckViewOnClickCover restores 3.
        foreach (var unit in lsCollectUnitControl) unit.canvas.sortingOrder = 1;
    }

    public void DeckViewOnClickCover()
    {
        foreach (var unit in lsCollectUnitControl) unit.canvas.sortingOrder = 3;
    }

    public void RefreshUnitBattle()
    {
        foreach (var unit in lsCollectUnitControl) unit.DisActive();
    }
}
