/*
 * Fills the update notice with localized texts, putting the configured game version in place of
 * '@' in the details, and on Yes opens the store page and hides the notify dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ForceUpdateDialog : BaseDialog {

    public Text txtNotifyDetails;
    public Text txtNotiFyBanner;
    [SerializeField] private Text txtBtn;

    public override void Setup(DialogParam param) {
        txtNotifyDetails.text = ScriptLocalization.Get("KEY_UI_140").Replace("@", ConfigManager.configDefault.versionGame.ToString());
        txtNotiFyBanner.text = ScriptLocalization.Get("KEY_UI_139");
        txtBtn.text = ScriptLocalization.Get("KEY_UI_141");
    }

    public void OnYes()
    {
        Application.OpenURL("http://play.google.com/store/apps/details?id=com.renlara.coz");
        DialogManager.instance.HideDialog(DialogIndex.NotifyDialog);
    }

}
