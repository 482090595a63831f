/*
 * Asks the player for a name, prefilled from the first four characters of the auth uuid, and saves
 * it and refreshes the top bar only when its length is 6 to 32; otherwise a label pulses.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EnterNameDialog : BaseDialog {

    [SerializeField] private InputField inputFieldName;
    [SerializeField] private RectTransform lblRequire;

    private bool isAnimPlaying;

    public override void Setup(DialogParam param) {
        // Substring(0,4) needs a uuid of at least four characters; the prefill is 11 characters
        // long, so it passes the length check.
        inputFieldName.text = "Player " + AuthenticationController.instance.CurrentAuthenticationData.uuid.Substring(0,4);
    }

    public void OnClickOk() {
        // Presses during the pulse are ignored; the flag clears when the second tween ends, 0.4 s
        // after it starts.
        if (isAnimPlaying) {
            return;
        }
        if (inputFieldName.text.Length < 6 || inputFieldName.text.Length > 32) {
            isAnimPlaying = true;
            lblRequire.localScale = Vector3.zero;
            lblRequire.DOScale(2, 0.2f);
            lblRequire.DOScale(1, 0.2f).SetDelay(0.2f).OnComplete(() => {
                isAnimPlaying = false;
            });
            return;
        }
        DataManager.instance.PlayerData.playerInfoData.playerName = inputFieldName.text;
        DataManager.instance.SaveInfoData();
        SystemUIController.instance.topController.Setup();
        DialogManager.instance.HideDialog(index);
    }
}
