/*
 * Asks before quitting the application.
 */
using UnityEngine;

public class NotifyQuitDialog : BaseDialog {
  public void OnYes() {
    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.NotifyQuitDialog);
    // The dialog is hidden before Application.Quit, which does nothing inside the Unity editor.
    Application.Quit();
  }

  public void OnClose() {
    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.NotifyQuitDialog);
  }

  public override void OnBackAndroid() {
    base.OnBackAndroid();
    SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.NotifyQuitDialog);
  }


}
