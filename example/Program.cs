using System;

/// <summary>
/// Starts the game the way the engine would (scene 0, then frames) and reads a user's commands,
/// one a line, from standard input. See README for the commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.WriteLine("> ready");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit")
                break;
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            string output = Host.Run(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
        Host.Server.Dispose();
    }
}
