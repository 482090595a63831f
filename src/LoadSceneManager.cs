/*
 * A caller starts LoadScence, which runs LoadSceneProgress as a coroutine on this object; the
 * callback comes only after the new scene has loaded and the empty view is shown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene behind the loading view, which shows the progress, then leaves an empty view and
/// calls back.
/// </summary>
public class LoadSceneManager : SingletonMono<LoadSceneManager>
{
    public void LoadScence(string sceneName, Action callback)
    {
        StartCoroutine(LoadSceneProgress(sceneName, callback));
    }

    private IEnumerator LoadSceneProgress(string sceneName, Action callback)
    {
        SingletonMono<DialogManager>.instance.HideAllDialog();
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.LoadingView);
        // Waits one frame so the loading view is drawn before the load starts.
        yield return null;
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            // The view gets a fixed 0.5 on every frame of the load, not the load's real progress,
            // and 1 once it is done.
            SingletonMono<ViewManager>.instance.CurrentView.ActionWithParam(0.5f);
            yield return null;
        }
        SingletonMono<ViewManager>.instance.CurrentView.ActionWithParam(1f);
        yield return null;
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.EmptyView);
        if (callback != null)
        {
            callback();
        }
    }
}
