using System;

/// <summary>
/// Rewarded videos. There is no ad network here, so no video is ever available and the callback
/// gets false.
/// </summary>
public class AdsManager : SingletonMono<AdsManager>
{
    public void ShowRewardedVideo(Action<bool> callback)
    {
        callback(false);
    }
}
