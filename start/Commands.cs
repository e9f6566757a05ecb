// The host's commands: what a player does on the device (wait, look at the screen, quit).
using System;
using System.Globalization;
using UnityEngine;

public static class Commands
{
    /// <summary>Runs one command line; false when the host should stop.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "quit":
                EngineHost.Quit();
                return false;
            case "wait":
                EngineHost.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return true;
            case "screen":
                Console.Write(ScreenText.Describe());
                return true;
        }
        Console.WriteLine("Unknown command: " + line);
        return true;
    }
}
