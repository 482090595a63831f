// Stand-in for the game's cloud functions (its server, not rebuilt): answers postItem and
// changePointRank in process at local://functions/ (Start mounts it, host API), over the database
// stand-in's tree. The caller is the user whose id the request's bearer token holds.
using System;
using System.Text;
using BestHTTP;
using Firebase.Database;
using Newtonsoft.Json.Linq;

namespace CloudFunctions
{
    public static class FunctionServer
    {
        public const string Address = "local://functions/";
        private static Type itemTypes;

        // itemTypes: the game's item type enum, whose names key the player's item amounts.
        public static void Start(Type itemTypes)
        {
            FunctionServer.itemTypes = itemTypes;
            HTTPManager.Mount(Address, Answer);
        }

        private static HTTPResponse Answer(HTTPRequest request)
        {
            string token = request.GetFirstHeaderValue("Authorization");
            if (token == null || !token.StartsWith("Bearer ")) return new HTTPResponse(401, "no user");
            DatabaseReference player = FirebaseDatabase.DefaultInstance.RootReference
                .Child("users").Child(token.Substring("Bearer ".Length)).Child("playerData");
            JObject body = JObject.Parse(Encoding.UTF8.GetString(request.RawData ?? new byte[0]));
            switch (request.Uri.AbsolutePath.Trim('/'))
            {
                case "postItem":
                    string item = Enum.GetName(itemTypes, body.Value<int>("itemType"));
                    if (item == null) return new HTTPResponse(400, "no such item");
                    int amount = body.Value<int>("amount");
                    player.Child("playerInventoryData/items/" + item).SetRawJsonValueAsync(amount.ToString());
                    return new HTTPResponse(200, amount.ToString());
                case "changePointRank":
                    DatabaseReference rank = player.Child("playerMultiPlayerData/rankPoint");
                    DataSnapshot snapshot = rank.GetValueAsync().Result;
                    // Points never go below 0; the answer is the part of a loss that found no points
                    // (0 or less), so the caller knows how much was really taken.
                    int point = (snapshot.Exists ? int.Parse(snapshot.GetRawJsonValue()) : 0) + body.Value<int>("pointChange");
                    rank.SetRawJsonValueAsync(Math.Max(0, point).ToString());
                    return new HTTPResponse(200, Math.Min(0, point).ToString());
            }
            return new HTTPResponse(404, "no such function");
        }
    }
}
