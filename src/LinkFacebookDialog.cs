/*
 * Both handlers close every open dialog through DialogManager and do nothing else.
 */
using UnityEngine;


public class LinkFacebookDialog : BaseDialog {

  public void OnOverWriteOldData() {
    SingletonMono<DialogManager>.instance.HideAllDialog();
  }

  public void OnLoadOldData() {
    SingletonMono<DialogManager>.instance.HideAllDialog();
  }

}
