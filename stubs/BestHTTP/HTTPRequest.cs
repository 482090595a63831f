// Stand-in for BestHTTP's HTTPRequest: an address, a method, headers and a raw body; Send hands it to
// the stand-in's HTTPManager, which calls the callback when it is answered or has failed.
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public enum HTTPRequestStates { Initial, Processing, Finished, Error }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public OnRequestFinishedDelegate Callback { get; }
        public byte[] RawData { get; set; }
        public HTTPRequestStates State { get; internal set; }
        public HTTPResponse Response { get; internal set; }

        public void SetHeader(string name, string value) => headers[name] = value;

        public string GetFirstHeaderValue(string name) => headers.TryGetValue(name, out var value) ? value : null;

        public HTTPRequest Send()
        {
            HTTPManager.SendRequest(this);
            return this;
        }
    }
}
