// The host: does what the Unity player does on a device. It boots the engine stand-in, loads the first
// scene ("Menu"), then reads commands from standard input, one a line (see README.md).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        EngineHost.Boot();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        EngineHost.RunFrames(1);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line.Trim()))
            {
                break;
            }
        }
    }
}
