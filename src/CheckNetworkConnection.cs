using System;
using UnityEngine;

/// <summary>
/// Looks at the device's network once a second and tells the listeners whether there is one. The
/// lost-connection overlay shows from when the network goes until it is back.
/// </summary>
public class CheckNetworkConnection : SingletonMono<CheckNetworkConnection>
{
    public GameObject goLostConnect;

    public event Action<bool> NetworkChangeEvent;

    private bool isHaveNetwork = true;
    private float timer;

    private void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (timer < 1f) return;
        timer = 0f;

        bool hasNetwork = Application.internetReachability != NetworkReachability.NotReachable;
        if (hasNetwork != isHaveNetwork)
        {
            isHaveNetwork = hasNetwork;
            goLostConnect.SetActive(!hasNetwork);
        }
        if (NetworkChangeEvent != null)
            NetworkChangeEvent(hasNetwork);
    }
}
