// Stands in for the game's server: the program that runs GameServer.Server on 127.0.0.1 until it is killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>Arguments: [port (default 5080, 0 = a free one)] [folder of the game's data tables].</summary>
        public static void Main(string[] args)
        {
            var server = new Server(args.Length > 1 ? args[1] : null);
            int port = server.Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
