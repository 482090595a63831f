/*
 * Lists the units the player does not own yet, reusing a pool of lock cards created from a prefab
 * under this transform. Setup must supply the DeckView before RefreshLock reads its data manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class LockDeckControl : MonoBehaviour {
  private DeckView deckView;
  private Transform trans;
  private List<LockUnitControl> lstLockUnit = new List<LockUnitControl>();
  private List<UnitData> lstUnit = new List<UnitData>();

  private void Awake() {
    this.trans = this.transform;
  }

  public void Setup(DeckView _deckView) {
    this.deckView = _deckView;
  }

  private void CreateLockUnit() {
    GameObject goLockUnit = Object.Instantiate(Resources.Load("View/DeckView/LockUnit", typeof(GameObject)), this.trans, false) as GameObject;
    LockUnitControl lockUnit = goLockUnit.GetComponent<LockUnitControl>();
    this.lstLockUnit.Add(lockUnit);
  }

  public void RefreshLock() {
    List<int> li = new List<int>();
    using (List<ConfigUnitRecord>.Enumerator enumerator = ConfigManager.configUnit.records.GetEnumerator()) {
      while (enumerator.MoveNext()) {
        ConfigUnitRecord configUnit = enumerator.Current;
        // A config unit is locked when no available UnitData has the same id.
        if (!this.deckView.dataManager.PlayerListUnitData.listUnitAvailable.Exists((UnitData data) => {
          return data.id == configUnit.id;
        })) {
          li.Add(configUnit.id);
        }
      }
    }
    // With nothing locked, the whole panel is hidden and the pool is left untouched.
    if (li.Count <= 0) {
      base.gameObject.SetActive(false);
      return;
    }
    this.lstLockUnit.ForEach((LockUnitControl unit) => {
      unit.gameObject.SetActive(false);
    });
    // The pool only grows. With 3 pooled and 5 locked, 2 more are created; with 2 locked, the
    // extra 3 stay hidden.
    if (li.Count - this.lstLockUnit.Count > 0) {
      for (int i = this.lstLockUnit.Count; i < li.Count; i++) {
        this.CreateLockUnit();
      }
    }
    for (int i = 0; i < li.Count; i++) {
      this.lstLockUnit[i].gameObject.SetActive(true);
      this.lstLockUnit[i].Setup(li[i], this.deckView);
    }
  }
}
