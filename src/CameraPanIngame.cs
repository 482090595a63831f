using UnityEngine;

/// <summary>
/// The battle camera's pan; a card drag turns it off while it lasts.
/// </summary>
public class CameraPanIngame : MonoBehaviour
{
    public bool isDisable;
}
