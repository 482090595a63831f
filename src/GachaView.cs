/*
 * Shows the gacha chest list and opens the chest-result dialog. The first Setup instantiates
 * numberGachaShow chest prefabs, pairing chest i with gacha config record i. Later Setups only
 * refresh each chest's amount text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaView : BaseView {
  public List<ChestControl> listChestControl;
  public RectTransform container;
  public override void Setup(ViewParam param) {
    SingletonMono<SystemUIController>.instance.ToggleBlockUITouch(false);
    if (this.listChestControl.Count == 0) {
      // configGacha.records needs at least numberGachaShow entries, since each index is read
      // directly.
      for (int i = 0; i < ConfigManager.configDefault.numberGachaShow; i++) {
        GameObject goChest = (Instantiate(Resources.Load("View/GachaView/Chest", typeof(GameObject))) as GameObject);
        goChest.transform.SetParent(this.container, false);
        ChestControl chestControl = goChest.GetComponent<ChestControl>();
        chestControl.Setup(ConfigManager.configGacha.records[i], this);
        this.listChestControl.Add(chestControl);
      }
    }
    else {
      this.ResetNumberKey();
    }
  }

  public void ResetNumberKey() {
    this.listChestControl.ForEach((ChestControl chest) => {
      chest.SetTextAmount();
    });
  }

  /// <summary>
  /// Passes the opened contents, chest id and prefab name straight to the open-chest dialog.
  /// </summary>
  public void OpenChest(List<OpenChestData> _listOpenChestData, int _chestID, string _chestName) {
    SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.OpenChestDialog, new OpenChestDialogParam() {
      listOpenChestData = _listOpenChestData,
      chestID = _chestID,
      prefabChestName = _chestName
    });
  }

  /// <summary>
  /// Android back returns to the home view after the base handling.
  /// </summary>
  public override void OnBackAndroid() {
    base.OnBackAndroid();
    SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
  }
}
