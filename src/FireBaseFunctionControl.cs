using System;
using System.Text;
using BestHTTP;
using Firebase.Auth;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Posts to the game's cloud functions as the signed-in user, the data as JSON. An answered request
/// goes to onResponse whatever its status (the caller checks IsSuccess); one that gets no answer goes
/// to onError. The loading image shows while it waits, unless isShowLoading is false.
/// </summary>
public class FireBaseFunctionControl : SingletonMono<FireBaseFunctionControl>
{
    public void OnPost(string url, object data, bool isShowLoading = true, Action<HTTPResponse> onResponse = null, Action<HTTPRequest> onError = null)
    {
        if (isShowLoading)
            SingletonMono<SystemUIController>.instance.ToggleLoadingImage(true);
        HTTPRequest request = new HTTPRequest(new Uri(url, UriKind.RelativeOrAbsolute), HTTPMethods.Post, (req, res) =>
        {
            if (isShowLoading)
                SingletonMono<SystemUIController>.instance.ToggleLoadingImage(false);
            if (req.State == HTTPRequestStates.Finished)
            {
                Debug.Log("Post " + url + ": " + res.StatusCode + " " + res.DataAsText);
                if (onResponse != null)
                    onResponse(res);
            }
            else
            {
                Debug.LogError("Post " + url + " failed: " + req.State);
                if (onError != null)
                    onError(req);
            }
        });
        request.SetHeader("Content-Type", "application/json");
        request.SetHeader("Authorization", "Bearer " + FirebaseAuth.DefaultInstance.CurrentUser.UserId);
        request.RawData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
        request.Send();
    }
}
