/*
 * Serial link: bytes written by one RS232 reach another over a pseudo-terminal pair made by
 * socat; a silent line times out as false.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Torrozo.Core.RT.Communication;
using Xunit;

namespace Torrozo.Tests
{
    public class SerialLinkTests
    {
        [Fact]
        public void BytesCrossAPseudoTerminalPairAndASilentLineTimesOut()
        {
            // Filled from the socat output callback, which runs apart from the test thread, so
            // every access takes a lock.
            var ptys = new List<string>();
            // With -d -d socat reports each of the two linked pseudo-terminals on standard error
            // in a PTY is line; raw and echo=0 pass bytes unchanged and stop them echoing back.
            var socat = new Process
            {
                StartInfo = new ProcessStartInfo("socat", "-d -d pty,raw,echo=0 pty,raw,echo=0")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                },
            };
            socat.ErrorDataReceived += (s, e) =>
            {
                // Data is null when the stream closes, so that call is skipped.
                var m = e.Data == null ? null : Regex.Match(e.Data, @"PTY is (\S+)");
                if (m != null && m.Success)
                    lock (ptys) ptys.Add(m.Groups[1].Value);
            };
            socat.Start();
            socat.BeginErrorReadLine();
            try
            {
                // Both paths must be known before the ports are built; 5000 bounds the wait.
                Assert.True(IoInterlockTests.WaitFor(() => { lock (ptys) return ptys.Count == 2; }, 5000), "socat gave no pty pair");
                var sender = new RS232(ptys[0], 9600, 8);
                var receiver = new RS232(ptys[1], 9600, 8);
                Assert.True(sender.Open(), sender.ErrorString);
                Assert.True(receiver.Open(), receiver.ErrorString);
                // A second Open on a port already open fails and sets ErrorString.
                Assert.False(sender.Open());
                Assert.Contains("already opened", sender.ErrorString);

                // The frame includes a zero byte, which must arrive like any other.
                byte[] frame = { 0x02, 0x41, 0x00, 0x03 };
                sender.WriteBytes(frame);
                byte value = 0;
                foreach (byte expected in frame)
                {
                    Assert.True(receiver.ReadByte(ref value));
                    Assert.Equal(expected, value);
                }
                // With the line silent, ReadByte returns false and leaves value at 0.
                Assert.False(receiver.ReadByte(ref value));
                Assert.Equal(0, value);

                Assert.True(sender.Close());
                Assert.True(receiver.Close());
                Assert.False(receiver.IsOpen());
                // A path with no device behind it fails to open.
                Assert.False(new RS232("/dev/no-such-port", 9600, 8).Open());
            }
            finally
            {
                // Killing socat in finally removes the pseudo-terminals even when an assertion
                // fails.
                socat.Kill();
                socat.WaitForExit(2000);
            }
        }
    }
}
