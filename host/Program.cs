// The start: a console program that does Unity's part. It builds the scenes the editor would hold,
// runs the frame loop and takes typed commands from standard input (see README).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Game.Start(data);
        Console.WriteLine("Ready. Commands: tap, type, move, aim, fire, skill, wait, screen, add, call, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Commands.Run(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e);
            }
        }
        return 0;
    }
}

/// <summary>Opens the game as the player would: the engine, the scenes and the first scene.</summary>
public static class Game
{
    public static void Start(string dataFolder)
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(dataFolder);
        EngineLoop.DataFolder = dataFolder;
        Scenes.Register();
        SceneManager.LoadScene("LoadingScreen");
        EngineLoop.Frame();
    }
}
