// Typed commands of the start (see README).
using System;

public static class UiCommands
{
    public static void Run(string[] words)
    {
        Console.WriteLine("Not available yet: " + words[0]);
    }
}
