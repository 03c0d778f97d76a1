// Stands in for the Unity player: starts the game on tsSignIn and reads the player's commands on standard input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Start();
            Console.WriteLine("ready: show | call <Type>[#n].<Method> [args] | set <Type>[#n].<field> <text> | wait <seconds> | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!Host.Execute(line, Console.Out)) break;
            return 0;
        }
    }
}
