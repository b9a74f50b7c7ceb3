using System;

/// <summary>
/// Starts the game (or the scene named as the first argument) and reads typed commands from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "Game");
        Console.WriteLine("Type help for the commands.");
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            string output = Host.Execute(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
        return 0;
    }
}
