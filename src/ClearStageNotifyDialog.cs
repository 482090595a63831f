/*
 * Shows which stage the player just completed, and on OK hides itself; once hidden, if the home
 * view is current, it opens the stage chooser with that home view.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ClearStageNotifyDialog : BaseDialog {
    public Text txtNotify;

    public override void Setup(DialogParam param) {
        txtNotify.text = "Stage " + DataManager.instance.PlayerData.playerMissionData.currentStageView + 
                                        " completed!";
	}

    public void OnClickOkButton() {
        if (isActive) {
            // The chooser opens in the hide callback, so it appears only after this dialog is
            // gone.
            DialogManager.instance.HideDialog(index ,()=>{
                if (ViewManager.instance.CurrentView .viewIndex == ViewIndex.HomeView) {
                            DialogManager.instance.ShowDialog(DialogIndex.ChooseStageDialog, new ChooseStageDialogParam {
                                homeView = (HomeView)ViewManager.instance.CurrentView 
                            });
                }
            });
        }
    }
}
