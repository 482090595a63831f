using System;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The signed-in user's node in the online database: reads and writes of its subtrees (paths from
/// URLConfig) and listeners on them. Callbacks run on the main thread once the database answers.
/// </summary>
public class FirebaseDB : SingletonMono<FirebaseDB>
{
    private DatabaseReference userReference;

    public void SetDatabaseUserReference()
    {
        userReference = FirebaseDatabase.DefaultInstance.RootReference
            .Child(URLConfig.USERS).Child(FirebaseAuth.DefaultInstance.CurrentUser.UserId);
    }

    public void RegisterOnlineDataValueChanged(string path, EventHandler<ValueChangedEventArgs> handler)
    {
        userReference.Child(path).ValueChanged += handler;
    }

    /// <summary>
    /// A missing value is not a success: the response then has no data. A read that fails is marked
    /// failed, apart from a missing value.
    /// </summary>
    public void GetUserObjectData(string path, Action<FirebaseDBResponse> callback)
    {
        userReference.Child(path).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            FirebaseDBResponse response = new FirebaseDBResponse();
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("Read " + path + " failed: " + task.Exception);
                response.isFailed = true;
            }
            else if (task.Result.Exists)
            {
                response.isSuccess = true;
                response.rawData = task.Result.GetRawJsonValue();
            }
            callback(response);
        });
    }

    /// <summary>
    /// An empty path is the user's whole node; null data removes the node.
    /// </summary>
    public void SaveUserObjectData(string path, object data, Action<bool> callback = null)
    {
        DatabaseReference reference = string.IsNullOrEmpty(path) ? userReference : userReference.Child(path);
        reference.SetRawJsonValueAsync(JsonConvert.SerializeObject(data)).ContinueWithOnMainThread(task =>
        {
            bool isSuccess = !task.IsFaulted && !task.IsCanceled;
            if (!isSuccess)
                Debug.LogError("Save " + path + " failed: " + task.Exception);
            if (callback != null)
                callback(isSuccess);
        });
    }
}
