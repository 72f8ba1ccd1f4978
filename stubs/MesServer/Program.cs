/*
 * Stand-in for the MES server, written from the client's calls: console start.
 *   MesServer.exe <port> [<lot>=<recipe>[:<tag>[:<component>,<component>...]] ...]
 * serves the given lots on 127.0.0.1:<port> until the process is ended.
 */
using System;
using System.Threading;

namespace MesStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new MesServer(int.Parse(args[0]));
            for (int i = 1; i < args.Length; i++)
            {
                string[] lot = args[i].Split(new[] { '=' }, 2);
                string[] parts = lot[1].Split(':');
                server.AddLot(lot[0], parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2].Split(',') : new string[0]);
            }
            server.Start();
            Console.WriteLine("MES stand-in on {0}", server.ProxyAddress);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
