/*
 * Shows a localized yes/no prompt and runs the stored callback only on yes.
 */
using UnityEngine;

public class NotifyConfirmDialog : BaseDialog {  
  [SerializeField] UnityEngine.UI.Text txtBanner;
  [SerializeField] UnityEngine.UI.Text txtDescription;
  System.Action callback;

  public override void Setup(DialogParam param) {
    // The param must be a NotifyDialogParam; any other type throws InvalidCastException.
    NotifyDialogParam notifyParam = (NotifyDialogParam)param;
    callback = notifyParam.callbackYes;
    // The banner and detail fields are localization keys, not display text.
    txtBanner.text = I2.Loc.ScriptLocalization.Get(notifyParam.notifyBanner);
    txtDescription.text = I2.Loc.ScriptLocalization.Get(notifyParam.notifyDetail);
  }

  public void OnClickYes(){
    if (callback != null) {
      // The callback runs before the dialog hides, so it may open another dialog first.
      callback();
    }

    SingletonMono<DialogManager>.instance.HideDialog(index);
  }
  public void OnClickNo() {
    SingletonMono<DialogManager>.instance.HideDialog(index);
  }
}
