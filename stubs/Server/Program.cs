// The game server stand-in as a program of its own: dotnet run --project stubs/Server [HTTPPORT SOCKETPORT]
using System;
using System.Threading;

namespace Stubs.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int http = args.Length > 1 ? int.Parse(args[0]) : 18081, socket = args.Length > 1 ? int.Parse(args[1]) : 18082;
            GameServer server = GameServer.Start(http, socket, GameServer.DataFile);
            Console.WriteLine("server stand-in on http://127.0.0.1:" + server.HttpPort + " and socket " + server.SocketPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
