using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The units the player owns and the battle deck, kept as unit ids in deck order.
/// </summary>
[Serializable]
public class PlayerUnitData
{
    public List<UnitData> listUnitAvailable = new List<UnitData>();
    public List<int> objectListCurrentUnit = new List<int>();

    /// <summary>
    /// The deck's units in deck order; a new list each time.
    /// </summary>
    [JsonIgnore]
    public List<UnitData> ListPlayerCurrentUnit
    {
        get
        {
            List<UnitData> list = new List<UnitData>();
            foreach (int id in objectListCurrentUnit)
            {
                UnitData unit = listUnitAvailable.Find(data => data.id == id);
                if (unit != null)
                {
                    list.Add(unit);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// The owned units that are not in the deck; a new list each time.
    /// </summary>
    [JsonIgnore]
    public List<UnitData> ListUnitPlayerCollection
    {
        get { return listUnitAvailable.FindAll(data => !objectListCurrentUnit.Contains(data.id)); }
    }

    /// <summary>
    /// Cards of an owned unit add to its count; a unit not owned yet joins at level 1 with these
    /// cards, marked new.
    /// </summary>
    public void AddUnitCard(int idUnit, int amount)
    {
        UnitData unit = listUnitAvailable.Find(data => data.id == idUnit);
        if (unit != null)
        {
            unit.currentCardCollect += amount;
        }
        else
        {
            listUnitAvailable.Add(new UnitData
            {
                id = idUnit,
                currentLevel = 1,
                currentCardCollect = amount,
                isNewCard = true
            });
        }
    }

    /// <summary>
    /// With enough cards and a next level, spends the level's cards and raises the level; returns
    /// whether it did. The upgrade item is paid by the caller.
    /// </summary>
    public bool UpgradeUnitCard(int idUnit)
    {
        UnitData unit = listUnitAvailable.Find(data => data.id == idUnit);
        if (unit == null || !unit.isEnoughCardToUpgrade)
        {
            return false;
        }
        unit.currentCardCollect -= unit.numCardNeedToUprade;
        unit.currentLevel++;
        return true;
    }
}
