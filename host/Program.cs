using System;
using UnityEngine;

namespace GameHost
{
    public static class Program
    {
        // Starts on the splash scene and plays the commands read from standard input, one a line.
        public static void Main()
        {
            Game game = new Game();
            game.Start();
            string line;
            while ((line = Console.ReadLine()) != null && game.Run(line))
            {
            }
            Runtime.Quit();
        }
    }
}
