using System.Collections;
using UnityEngine;

/// <summary>
/// The first start: shows the loading view while the config tables and the player's data load,
/// then opens the menu scene.
/// </summary>
public class BootLoaderManager : SingletonMono<BootLoaderManager>
{
    private IEnumerator Start()
    {
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.LoadingView);
        yield return null;
        ConfigManager.Load();
        SingletonMono<ViewManager>.instance.CurrentView.ActionWithParam(0.3f);
        yield return null;
        bool isDataLoaded = false;
        SingletonMono<DataManager>.instance.InitData(() => isDataLoaded = true, true);
        yield return new WaitUntil(() => isDataLoaded);
        SingletonMono<ViewManager>.instance.CurrentView.ActionWithParam(0.6f);
        yield return null;
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", null);
    }
}
