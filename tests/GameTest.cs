using System;
using System.IO;
using Firebase.Auth;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game from nothing, with its own save folder, as a new player would.
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Debug.logToConsole = false;
        Debug.exceptionCount = 0;
    }

    // Whether Boot leaves a new player in the tutorial; the tests of the other screens skip it.
    protected bool playTutorial;

    protected void Boot()
    {
        GameHost.Start(saveFolder);
        // The tutorial is dropped before its first step unless the test plays it.
        for (float t = 0f; t < 1f; t += GameHost.FrameStep)
        {
            GameHost.Wait(GameHost.FrameStep);
            if (!playTutorial) DropTutorial();
        }
    }

    protected static void DropTutorial()
    {
        var tutorial = UnityEngine.Object.FindObjectOfType<TutorialManager>();
        if (tutorial != null) UnityEngine.Object.DestroyImmediate(tutorial.gameObject);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
    }
}

// The online save: started with the GAME_ONLINE setting, the cloud functions at the in-process stand-in.
public abstract class OnlineGameTest : GameTest, IDisposable
{
    protected static string UserPath => URLConfig.USERS + "/" + FirebaseAuth.DefaultInstance.CurrentUser.UserId + "/";

    protected OnlineGameTest()
    {
        Environment.SetEnvironmentVariable("GAME_ONLINE", "1");
        Environment.SetEnvironmentVariable("GAME_FUNCTIONS_URL", CloudFunctions.FunctionServer.Address);
    }

    void IDisposable.Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_ONLINE", null);
        Environment.SetEnvironmentVariable("GAME_FUNCTIONS_URL", null);
        Dispose();
    }

    // The player's node as the database file holds it.
    protected JToken Player() =>
        JObject.Parse(File.ReadAllText(Path.Combine(saveFolder, "database.json")))[URLConfig.USERS][FirebaseAuth.DefaultInstance.CurrentUser.UserId];
}
