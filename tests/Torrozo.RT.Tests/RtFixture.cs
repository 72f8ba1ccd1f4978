/*
 * Starts the RT program once, as its window does (RtApplication in simulator mode), and waits
 * until the route manager is idle. All RT tests share it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Torrozo.Core.Util;
using Torrozo.RT;
using Torrozo.RT.Module;
using Xunit;

namespace Torrozo.RT.Tests
{
    public class RtFixture : IDisposable
    {
        public RtApplication App { get; private set; }

        public RtFixture()
        {
            App = new RtApplication();
            Assert.True(WaitFor(() => Singleton<RouteManager>.Instance.Running, 30000), "the RT did not finish its start");
        }

        public void Dispose()
        {
            App.Terminate();
        }

        public static bool WaitFor(Func<bool> condition, int ms = 5000)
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
    }

    [CollectionDefinition("RT")]
    public class RtCollection : ICollectionFixture<RtFixture>
    {
    }
}
