/*
 * Downloads an event image from Firebase Storage and turns it into a Sprite kept in dataImage.
 * Start calls Init to bind the EventReward folder. InitImage then starts a coroutine that asks
 * DowdloadByteArray for the file named in the event game info and retries every ten seconds until
 * the callback sets dataImage.
 */
using System;
using System.Collections;
using System.IO;
using Firebase.Extensions;
using Firebase.Storage;
using UnityEngine;

public class FirebaseStorageManager : SingletonMono<FirebaseStorageManager>
{
    private FirebaseStorage storage;

    public StorageReference eventImageRef;

    public Sprite dataImage;

    private void Start()
    {
        this.Init();
    }

    /// <summary>
    /// Must run before any download, since DowdloadByteArray resolves names under eventImageRef.
    /// </summary>
    public void Init()
    {
        this.storage = FirebaseStorage.GetInstance("gs://YOUR_STORAGE_BUCKET.appspot.com");
        this.eventImageRef = this.storage.GetReference("EventReward");
    }

    public void InitImage()
    {
        // The coroutine is started by its method name, so renaming RunDownloadImage breaks this
        // call.
        base.StartCoroutine("RunDownloadImage");
    }

    private IEnumerator RunDownloadImage()
    {
        // Each pass starts a new download even if an earlier one is still pending, so a slow reply
        // can lead to repeat requests.
        while (this.dataImage == null)
        {
            this.DowdloadByteArray(SingletonMono<EventGameManager>.instance.eventGameInfo.event_image, delegate (byte[] _data)
            {
                if (_data != null)
                {
                    Texture2D texture2D = new Texture2D(1024, 1024, TextureFormat.DXT5Crunched, false);
                    // LoadImage resizes the texture to the decoded image, so the rect below uses
                    // its real size.
                    texture2D.LoadImage(_data);
                    texture2D.Apply();
                    dataImage = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100f);
                }
            });
            yield return new WaitForSeconds(10f);
            Debug.LogError("Redownload Image...");
        }
        yield return null;
    }

    public void DowdloadByteArray(string downloadURL, Action<byte[]> callback)
    {
        Debug.LogError("Download URL: " + downloadURL);
        StorageReference storageReference = this.eventImageRef.Child(downloadURL);
        // Downloads over 1048576 bytes (1 MiB) fail and reach the fault branch. The result is handled
        // on the main thread, where the callback may make the texture and the sprite.
        storageReference.GetBytesAsync(1048576L).ContinueWithOnMainThread(delegate (System.Threading.Tasks.Task<byte[]> task)
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("Image data download failed! Ex:" + task.Exception);
            }
            else
            {
                byte[] result = task.Result;
                Debug.LogError("Image data download done!");
                if (callback != null)
                {
                    callback(result);
                }
            }
        });
    }
}
