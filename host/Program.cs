// The start: plays Unity's part for the game - loads "Main", then runs the commands read from
// standard input, one a line, until "quit", the game quitting, or the end of input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        HostApp.Start();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (Console.IsInputRedirected && line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
            }
            string output = HostApp.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }
}
