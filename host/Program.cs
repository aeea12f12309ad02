// The start: loads the menu and reads the player's commands, one a line, until quit or the end
// of input. Saved progress goes to the file named by the first argument (playerprefs.txt).
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Debug.writer = args.Length > 1 && args[1] == "--log" ? Console.Error : System.IO.TextWriter.Null;
            Driver.Launch(args.Length > 0 ? args[0] : "playerprefs.txt");
            Console.WriteLine(Driver.Look());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine(Driver.Command(line));
            }
            EngineLoop.Quit();
        }
    }
}
