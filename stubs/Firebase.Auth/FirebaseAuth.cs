// Stand-in for Firebase Auth: one anonymous local user, made on first use and kept in PlayerPrefs;
// SignOut forgets it, so the next use makes a new one.
using System;
using UnityEngine;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        private const string KeyUserId = "FirebaseAuthUserId";

        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public FirebaseUser CurrentUser
        {
            get
            {
                if (!PlayerPrefs.HasKey(KeyUserId)) PlayerPrefs.SetString(KeyUserId, Guid.NewGuid().ToString("N"));
                return new FirebaseUser(PlayerPrefs.GetString(KeyUserId));
            }
        }

        public void SignOut() => PlayerPrefs.DeleteKey(KeyUserId);
    }

    public class FirebaseUser
    {
        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }
    }
}
