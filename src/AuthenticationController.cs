using System;
using UnityEngine;

/// <summary>
/// Sign-in services are not rebuilt: the user is an anonymous local account whose uuid is made on
/// first use and kept in PlayerPrefs, so it stays the same across starts.
/// </summary>
public class AuthenticationController : SingletonMono<AuthenticationController>
{
    private const string KeyUUID = "AuthenticationUUID";

    private AuthenticationData currentAuthenticationData;

    public AuthenticationData CurrentAuthenticationData
    {
        get
        {
            if (currentAuthenticationData == null)
            {
                if (!PlayerPrefs.HasKey(KeyUUID))
                {
                    PlayerPrefs.SetString(KeyUUID, Guid.NewGuid().ToString());
                    PlayerPrefs.Save();
                }
                currentAuthenticationData = new AuthenticationData
                {
                    uuid = PlayerPrefs.GetString(KeyUUID),
                    isAnonymous = true
                };
            }
            return currentAuthenticationData;
        }
    }
}
