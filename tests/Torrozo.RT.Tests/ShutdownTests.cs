/*
 * Shutdown: the RT started as the README says (its exe under Mono, from a copy of its files with
 * its own WCF and PLC ports, on an X display of its own) ends its process when its window is
 * closed, in simulator mode and in real PLC mode against two PLC stand-ins.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using FinsPlc;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// Shares the RT collection, so the fixture's in-process RT runs alongside the copied program;
    /// the copy therefore gets its own ports and its own display.
    /// </summary>
    [Collection("RT")]
    public class ShutdownTests
    {
        /// <summary>
        /// Xlib calls used to find a top-level window by title and send it a client message.
        /// </summary>
        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")] private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport("libX11.so.6")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
        [DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);

        // sends the window titled so what a window manager's close sends: WM_PROTOCOLS WM_DELETE_WINDOW
        private static bool CloseWindow(string display, string title)
        {
            // Walks every child of the display's root window and sends the message to each one
            // whose name equals title. Returns true if any send succeeded, and false while no such
            // window exists yet, which the caller retries.
            IntPtr dpy = XOpenDisplay(display), root, parent, children, name;
            int count;
            bool sent = false;
            XQueryTree(dpy, XDefaultRootWindow(dpy), out root, out parent, out children, out count);
            for (int i = 0; i < count; i++)
            {
                // children is an array of count window ids, read one pointer width at a time.
                IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                if (XFetchName(dpy, window, out name) == 0 || Marshal.PtrToStringAnsi(name) != title)
                    continue;
                // The 24 longs give the size of an XEvent. On a 64-bit system each slot holds one
                // field of XClientMessageEvent: type, serial, send_event, display, window,
                // message_type, format, then data.l[0].
                var xevent = new long[24];
                xevent[0] = 33; // ClientMessage
                // send_event is set to true.
                xevent[2] = 1;
                xevent[3] = (long)dpy;
                xevent[4] = (long)window;
                xevent[5] = (long)XInternAtom(dpy, "WM_PROTOCOLS", false);
                // Format 32 makes the data read as longs, so data.l[0] carries the
                // WM_DELETE_WINDOW atom.
                xevent[6] = 32;
                xevent[7] = (long)XInternAtom(dpy, "WM_DELETE_WINDOW", false);
                sent = XSendEvent(dpy, window, false, IntPtr.Zero, xevent) != 0;
            }
            // Flush pushes the queued events out before the connection closes.
            XFlush(dpy);
            XCloseDisplay(dpy);
            return sent;
        }

        /// <summary>
        /// Runs once in simulator mode and once against the two FinsPlcServer instances started
        /// below.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ClosingTheWindowEndsTheProcess(bool simulator)
        {
            // One directory per mode, deleted first so nothing of an earlier run remains.
            string dir = Path.Combine(Path.GetTempPath(), "rt-shutdown-" + simulator);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                // Replaces the base directory prefix with dir: with base "/b/bin/" and file
                // "/b/bin/Config/a.xml", target is dir + "/Config/a.xml".
                string target = dir + file.Substring(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/').Length);
                // a fresh copy: no log, saved configuration or configuration copies of earlier starts
                if (target.Contains("/Logs/") || target.Contains("/Config/PmConfig.xml") || target.Contains("/Config/Bak/"))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            string config = Path.Combine(dir, "Torrozo.Hestia.RT.exe.config");
            // Moves the WCF ports 8760/8761 to 8770/8771, so the copy's services do not meet the
            // fixture's RT. It also moves the PLC ports 9600/9601 to 9610/9611, where the two
            // servers below listen.
            File.WriteAllText(config, File.ReadAllText(config).Replace(":8760/", ":8770/").Replace(":8761/", ":8771/")
                .Replace("\"9600\"", "\"9610\"").Replace("\"9601\"", "\"9611\""));
            string defaults = Path.Combine(dir, "Config", "SCDefaultConfig.xml");
            // Sets the true after the IsSimulatorMode tag's Value to the mode under test; for
            // simulator true the file stays as it is.
            File.WriteAllText(defaults, Regex.Replace(File.ReadAllText(defaults),
                "(<IsSimulatorMode>.*?<Value>)true", "${1}" + simulator.ToString().ToLower()));

            int number = 150;
            // Takes the first display number from 150 up whose socket and lock file are both
            // absent, so Xvfb gets a display no other X server holds.
            while (File.Exists("/tmp/.X11-unix/X" + number) || File.Exists("/tmp/.X" + number + "-lock"))
                number++;
            string display = ":" + number;
            var local = new FinsPlcServer(9610);
            var remote = new FinsPlcServer(9611);
            local.Start();
            remote.Start();
            // -nolisten tcp keeps the X server to local connections.
            var xvfb = Process.Start(new ProcessStartInfo("Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
            Process rt = null;
            try
            {
                var start = new ProcessStartInfo("mono", "Torrozo.Hestia.RT.exe") { UseShellExecute = false, WorkingDirectory = dir };
                start.EnvironmentVariables["DISPLAY"] = display;
                // MONO_IOMAP=all makes Mono resolve file paths regardless of case and backslashes.
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                rt = Process.Start(start);
                // The start counts as finished once the day's log holds "RT initialization
                // finished".
                string log = Path.Combine(dir, "Logs", DateTime.Today.ToString("yyyyMMdd") + ".log");
                Assert.True(RtFixture.WaitFor(() => File.Exists(log) && ReadShared(log).Contains("RT initialization finished"), 60000),
                    "the RT did not start");
                // the start copies its configuration into the new Config/Bak
                Assert.Single(Directory.GetFiles(Path.Combine(dir, "Config", "Bak"), "*.PmConfig.xml"));
                // The window may appear after the log line, so closing is retried until a window
                // titled "Hestia RT" is found.
                Assert.True(RtFixture.WaitFor(() => CloseWindow(display, "Hestia RT"), 10000), "no RT window");
                // WaitForExit returns false if the process still runs after 10 s.
                Assert.True(rt.WaitForExit(10000), "the RT process is still running after its window was closed");
            }
            finally
            {
                // Kills whatever is left whether or not an assert failed, so the display, the
                // ports and the process do not outlive the test.
                if (rt != null && !rt.HasExited)
                    rt.Kill();
                xvfb.Kill();
                local.Stop();
                remote.Stop();
            }
        }

        /// <summary>
        /// Opens with FileShare.ReadWrite so the log can be read while the RT process still holds
        /// it open for writing.
        /// </summary>
        private static string ReadShared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }
    }
}
