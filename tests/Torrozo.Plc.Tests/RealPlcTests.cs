/*
 * Real PLC mode: the RT's PLC entity (GroupFinsDataDevice, two FINS/TCP connections at the addresses
 * of App.config) against two PLC stand-ins (stubs/FinsPlc) with the shipped IO definitions. Outputs
 * set in the RT reach the stand-in's WR and D areas; inputs written into the stand-in reach the RT's
 * IO and stay (the RT's writes do not cover them); a read or write that the PLC ends with an error
 * code fails; a PLC that goes away is reported in the log and reconnected when it is back.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using FinsPlc;
using Torrozo.Common.Util;
using Torrozo.Core.RT.PLC;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.PLC;
using Torrozo.RT;
using Xunit;

namespace Torrozo.Plc.Tests
{
    public class PlcFixture : IDisposable
    {
        public FinsPlcServer Local { get; private set; }
        public FinsPlcServer Remote { get; private set; }

        public PlcFixture()
        {
            Local = new FinsPlcServer(int.Parse(ConfigurationManager.AppSettings["LocalPlcPort"]));
            Remote = new FinsPlcServer(int.Parse(ConfigurationManager.AppSettings["RemotePlcPort"]));
            Local.Start();
            Remote.Start();

            RtApplication.InitializeIoGroups();
            Assert.True(Singleton<PLCEntity>.Instance.Initialize(), "the PLC entity did not connect");
        }

        public void Dispose()
        {
            Singleton<PLCEntity>.Instance.Terminate();
            Singleton<IOGroupManager>.Instance.Terminate();
            Local.Stop();
            Remote.Stop();
        }
    }

    public class RealPlcTests : IClassFixture<PlcFixture>
    {
        private readonly PlcFixture _plc;

        public RealPlcTests(PlcFixture plc)
        {
            _plc = plc;
        }

        private static T Io<T>(string name) where T : class
        {
            return Singleton<IOGroupManager>.Instance.GetIO<T>(name);
        }

        private static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > ms)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        private static string LogSince(long position)
        {
            using (var stream = new FileStream(PathManager.GetLogDir() + DateTime.Today.ToString("yyyyMMdd") + ".log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = position;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        private static long LogLength()
        {
            return new FileInfo(PathManager.GetLogDir() + DateTime.Today.ToString("yyyyMMdd") + ".log").Length;
        }

        [Fact]
        public void OutputsReachTheStandInAndItsInputsReachTheRt()
        {
            // DO_buzzer W5.12 of the chamber PLC
            Io<DOAccessor>("DO_buzzer").Value = true;
            Assert.True(WaitFor(() => _plc.Local.GetWrBit(5, 12)), "DO not in WR5.12");
            Io<DOAccessor>("DO_buzzer").Value = false;
            Assert.True(WaitFor(() => !_plc.Local.GetWrBit(5, 12)), "DO not cleared in WR5.12");
            // AO_rf_power_setpoint D116
            Io<AOAccessor>("AO_rf_power_setpoint").Value = 150.25f;
            Assert.True(WaitFor(() => _plc.Local.GetDFloat(116) == 150.25f), "AO not in D116");

            // DI_EMO_reset_signal W0.01 and AI_chamber_pressure_fb D308 of the chamber PLC
            _plc.Local.SetWrBit(0, 1, true);
            _plc.Local.SetDFloat(308, 101325.5f);
            Assert.True(WaitFor(() => Io<DIAccessor>("DI_EMO_reset_signal").Value), "DI W0.01 not in the RT");
            Assert.True(WaitFor(() => Io<AIAccessor>("AI_chamber_pressure_fb").Value == 101325.5f), "AI D308 not in the RT");
            // the RT's own writes (AO from D100) leave the inputs alone
            Thread.Sleep(300);
            Assert.True(_plc.Local.GetWrBit(0, 1), "W0.01 overwritten");
            Assert.Equal(101325.5f, _plc.Local.GetDFloat(308));
            Assert.Equal(101325.5f, Io<AIAccessor>("AI_chamber_pressure_fb").Value);

            // DI_Signal_LS_IN_motor_origin W3.00 of the platform PLC
            _plc.Remote.SetWrBit(3, 0, true);
            Assert.True(WaitFor(() => Io<DIAccessor>("DI_Signal_LS_IN_motor_origin").Value), "DI W3.00 not in the RT");
        }

        [Fact]
        public void AnErrorEndCodeOfThePlcFailsTheReadAndTheWrite()
        {
            // the stand-in ends a frame for the CIO area with an error code
            var device = new FinsDataDevice("127.0.0.1", 0, 8, BlockType.CIO, 0, 8, BlockType.CIO, 0, 2, BlockType.D, 0, 2, BlockType.D, _plc.Local.Port);
            Assert.True(device.Open());
            Assert.Null(device.Read<PLC_INPUT_DATA>());
            Assert.False(device.IsOpened);
            Assert.True(device.Open());
            Assert.False(device.Write(new PLC_OUTPUT_DATA { DO = new byte[8], AO = new float[2] }));
            device.Close();
        }

        [Fact]
        public void ALostPlcIsReportedAndReconnected()
        {
            string local = "PLC 127.0.0.1:" + _plc.Local.Port;
            long position = LogLength();
            _plc.Local.Stop();
            try
            {
                Assert.True(WaitFor(() => LogSince(position).Contains("连接异常， " + local)), "the lost PLC was not reported");
            }
            finally
            {
                _plc.Local.Start();
            }
            Assert.True(WaitFor(() => LogSince(position).Contains("连接成功，" + local)), "the PLC was not reconnected");

            _plc.Local.SetWrBit(0, 2, true);
            Assert.True(WaitFor(() => Io<DIAccessor>("DI_main_power_contact").Value), "DI W0.02 not in the RT after the reconnection");
        }
    }
}
