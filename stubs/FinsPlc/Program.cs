/*
 * Stand-in for a PLC device on FINS/TCP, run on its own: FinsPlc.exe <port> serves one PLC on
 * 127.0.0.1:<port> (see FinsPlcServer). Lines on stdin read or write its memory in the IO definition
 * address form: "W5.03" prints a WR bit, "W0.01 1" sets it (0 clears), "D300" prints the float at
 * D300/D301, "D300 12.5" sets it. It keeps serving after stdin ends, until the process is stopped.
 */
using System;
using System.Globalization;
using System.Threading;

namespace FinsPlc
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var plc = new FinsPlcServer(int.Parse(args[0]));
            plc.Start();
            Console.WriteLine("FINS PLC stand-in on 127.0.0.1:{0}", plc.Port);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Trim().ToUpper().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                if (parts[0].StartsWith("W"))
                {
                    string[] address = parts[0].Substring(1).Split('.');
                    int word = int.Parse(address[0]);
                    int bit = int.Parse(address[1]);
                    if (parts.Length > 1)
                        plc.SetWrBit(word, bit, parts[1] != "0");
                    Console.WriteLine("{0} = {1}", parts[0], plc.GetWrBit(word, bit) ? 1 : 0);
                }
                else if (parts[0].StartsWith("D"))
                {
                    int address = int.Parse(parts[0].Substring(1));
                    if (parts.Length > 1)
                        plc.SetDFloat(address, float.Parse(parts[1], CultureInfo.InvariantCulture));
                    Console.WriteLine("{0} = {1}", parts[0], plc.GetDFloat(address).ToString(CultureInfo.InvariantCulture));
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
