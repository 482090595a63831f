/*
 * Shows a localized notice with one button and an optional callback run when that button is
 * pressed.
 */
using UnityEngine;

public class NotifyDialog : BaseDialog {
  public UnityEngine.UI.Text txtNotifyDetails;
  public UnityEngine.UI.Text txtNotiFyBanner;
  System.Action notifyCallback;
  [SerializeField] GameObject goX;
  [SerializeField] UnityEngine.UI.Text txtBtn;

  public override void Setup(DialogParam param) {
    NotifyDialogParam notifyParam = (NotifyDialogParam)param;
    notifyCallback = notifyParam.callbackYes;
    txtNotifyDetails.text = I2.Loc.ScriptLocalization.Get(notifyParam.notifyDetail);
    txtNotiFyBanner.text = I2.Loc.ScriptLocalization.Get(notifyParam.notifyBanner);
    // With no custom label, the button reads KEY_UI_66 when a callback exists and KEY_UI_82 when
    // none does.
    if (string.IsNullOrEmpty(notifyParam.notifyBtnDetails)) {
      if (notifyParam.callbackYes != null) {
        txtBtn.text = I2.Loc.ScriptLocalization.Get("KEY_UI_66");
      } else {
        txtBtn.text = I2.Loc.ScriptLocalization.Get("KEY_UI_82");
        
      }
    } else {
      txtBtn.text = I2.Loc.ScriptLocalization.Get(notifyParam.notifyBtnDetails);
    }
    // The close cross is hidden on every setup.
    goX.SetActive(false);
  }

  public void OnYes() {
    if (notifyCallback != null) {
      notifyCallback();
    }
    // Hides by the fixed NotifyDialog index rather than this instance's index.
    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.NotifyDialog);
  }

  public void OnClose() {
    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.NotifyDialog);
  }

  public override void OnBackAndroid() {
    base.OnBackAndroid();
    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.NotifyDialog);
  }
}
