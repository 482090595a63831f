/*
 * Steps a fresh start through 60 frames, dropping the tutorial each frame, and checks that the
 * loading bar filled while its view was current and that the Buffer scene with its Game object
 * then follows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void StartShowsTheLoadingProgressThenOpensTheMenuScene()
    {
        GameHost.Start(saveFolder);
        float shown = 0f;
        for (int frame = 0; frame < 60; frame++)
        {
            Engine.Step(GameHost.FrameStep);
            DropTutorial();
            var loading = GameHost.Find<LoadingView>();
            if (loading != null && SingletonMono<ViewManager>.instance.CurrentView == loading)
                shown = System.Math.Max(shown, loading.imgLoadingBar.fillAmount);
        }
        Assert.True(shown > 0f);
        Assert.Equal("Buffer", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Game"));
        Assert.Equal(0, Debug.exceptionCount);
    }
}
