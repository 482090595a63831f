// Stand-in for the device mail-composer plugin's SendEmail component: there is no phone mail service here, so it answers unavailable.
using UnityEngine;

public class SendEmail : MonoBehaviour
{
    public bool IsMailServiceAvailable() => false;

    public void SendPlainTextMail()
    {
        Debug.LogWarning("SendEmail: no mail service on this device");
    }
}
