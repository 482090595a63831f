using System;

/// <summary>
/// The signed-in user: its id and whether it is an anonymous (device) account.
/// </summary>
[Serializable]
public class AuthenticationData
{
    public string uuid;
    public bool isAnonymous;
}
