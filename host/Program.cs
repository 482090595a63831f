// dotnet run --project host: boots the game and reads commands from standard input.
using System;

public static class Program
{
    public static int Main()
    {
        // Boots the game and lets it run for 1f through GameHost.Wait before the first screen is
        // printed.
        GameHost.Start();
        GameHost.Wait(1f);
        Console.WriteLine(GameHost.Screen());
        string line;
        // The loop ends when standard input closes, because ReadLine then returns null.
        while ((line = Console.ReadLine()) != null)
        {
            bool running;
            try
            {
                running = GameHost.Execute(line);
            }
            catch (Exception e)
            {
                // A failed command prints its message after "! " and skips the screen print, and
                // reading goes on.
                Console.WriteLine("! " + e.Message);
                continue;
            }
            Console.WriteLine(GameHost.Screen());
            // The screen is printed first, so the last command's result still shows when Execute
            // returns false.
            if (!running) break;
        }
        if (!UnityEngine.Application.isQuitting) UnityEngine.Application.Quit();
        return 0;
    }
}
