using UnityEngine;

/// <summary>
/// The layer above views and dialogs: a full-screen block that stops touches while a screen
/// changes, and the loading image shown while waiting on the server.
/// </summary>
public class SystemUIController : SingletonMono<SystemUIController>
{
    public GameObject goBlockTouch;

    public GameObject goLoadingImage;

    public Camera viewCamera;

    public void ToggleBlockUITouch(bool isBlock)
    {
        goBlockTouch.SetActive(isBlock);
    }

    public void ToggleLoadingImage(bool isShow)
    {
        goLoadingImage.SetActive(isShow);
    }
}
