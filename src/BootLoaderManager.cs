using System.Collections;
using UnityEngine;

/// <summary>
/// The first start: shows the loading view while the game's data loads, then opens the menu scene.
/// </summary>
public class BootLoaderManager : SingletonMono<BootLoaderManager>
{
    private IEnumerator Start()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.LoadingView);
        yield return null;
        SingletonMono<ViewManager>.instance.CurrentView.ActionWithParam(0.5f);
        yield return null;
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", null);
    }
}
