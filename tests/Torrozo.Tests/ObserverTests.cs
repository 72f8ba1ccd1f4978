/*
 * Auto-raise notifier.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.Observer;
using Xunit;

namespace Torrozo.Tests
{
    public class ObserverTests
    {
        [Fact]
        public void EverySubscriberGetsTheAutoRaiseValue()
        {
            var seen = new List<bool>();
            Action<bool> first = v => seen.Add(v);
            Action<bool> second = v => seen.Add(!v);
            // GlobalObserver.Instance is shared by the whole process, so every handler added here
            // is removed again before the test ends.
            GlobalObserver.Instance.OnIsAutoRaiseCahnged += first;
            GlobalObserver.Instance.OnIsAutoRaiseCahnged += second;
            GlobalObserver.Instance.IsAutoRaiseChanged(true);
            GlobalObserver.Instance.OnIsAutoRaiseCahnged -= second;
            GlobalObserver.Instance.IsAutoRaiseChanged(false);
            GlobalObserver.Instance.OnIsAutoRaiseCahnged -= first;
            GlobalObserver.Instance.IsAutoRaiseChanged(true);
            Assert.Same(GlobalObserver.Instance, GlobalObserver.Instance);
            // Trace: the first true reaches both handlers (true, then its negation false), false
            // reaches only first, and the last true reaches none.
            Assert.Equal(new[] { true, false, false }, seen);
        }
    }
}
