using System.Collections;
using UnityEngine;

/// <summary>
/// Event campaign win: the loss counted at the start of the battle becomes a win, then back to the
/// event view.
/// </summary>
public class WinEventDialog : BaseDialog
{
    public override void Setup(DialogParam param)
    {
        SingletonMono<SoundManager>.instance.ChangeVolumeIngameDown();
        StopCoroutine("OnPause");
        StartCoroutine("OnPause");

        SingletonMono<DataManager>.instance.WinEvent();
    }

    IEnumerator OnPause()
    {
        yield return new WaitForSeconds(ConfigManager.configDefault.timeScaleDialog * 2);
        SingletonMono<SoundManager>.instance.WinSFX();
    }

    public void OnClickBack()
    {
        BackToEvent();
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        BackToEvent();
    }

    private void BackToEvent()
    {
        SingletonMono<SoundManager>.instance.MuteAudioSourceIngame();
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.WinEventDialog);
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () => {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EventView);
        });
    }
}
