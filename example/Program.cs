using System;
using UnityEngine;

/// <summary>
/// The example host: starts the game and reads one command a line from the input until quit.
/// Log lines print as they happen.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Engine.LogHandler = (condition, stackTrace, type) => Console.WriteLine("[" + type + "] " + condition);
        Host.Start(args);
        Console.WriteLine(Host.USAGE);
        string line;
        while (Engine.Running && (line = Console.ReadLine()) != null)
        {
            string output = Host.Run(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
        return 0;
    }
}
