using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown while an opponent is searched for. Cancelling stops the search, until the match is being
/// made and the cancel button goes away.
/// </summary>
public class SearchingForOpponentDialog : BaseDialog
{
    [SerializeField]
    private Button btnCancel;

    public override void Setup(DialogParam param)
    {
        btnCancel.gameObject.SetActive(true);
    }

    public void DisableCancel()
    {
        btnCancel.gameObject.SetActive(false);
    }

    public void OnCancel()
    {
        if (!btnCancel.gameObject.activeSelf) return;
        NetworkManager.GetInstance().StopSearching();
        SingletonMono<DialogManager>.instance.HideDialog(index);
    }

    public override void OnBackAndroid()
    {
        OnCancel();
    }
}
