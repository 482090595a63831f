using System;
using System.IO;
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

    protected void Boot()
    {
        GameHost.Start(saveFolder);
        GameHost.Wait(1f);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
    }
}
