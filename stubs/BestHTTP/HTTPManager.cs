// Stand-in for BestHTTP's HTTPManager: there is no network here. A request reaches only a server
// mounted in process (Mount, host API) at the start of its address, and is answered, or fails for
// want of a server, at the start of the next frame, where its callback runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly Dictionary<string, Func<HTTPRequest, HTTPResponse>> servers = new Dictionary<string, Func<HTTPRequest, HTTPResponse>>();

        public static void Mount(string address, Func<HTTPRequest, HTTPResponse> server) => servers[address] = server;

        public static HTTPRequest SendRequest(HTTPRequest request)
        {
            request.State = HTTPRequestStates.Processing;
            Engine.NextFrame(() =>
            {
                Func<HTTPRequest, HTTPResponse> server = null;
                foreach (var pair in servers)
                    if (request.Uri.OriginalString.StartsWith(pair.Key, StringComparison.Ordinal)) server = pair.Value;
                if (server != null)
                {
                    request.Response = server(request);
                    request.State = HTTPRequestStates.Finished;
                }
                else request.State = HTTPRequestStates.Error;
                request.Callback?.Invoke(request, request.Response);
            });
            return request;
        }
    }
}
