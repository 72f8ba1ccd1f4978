/*
 * Lazily builds one shared notifier on first access and passes each on/off value for auto-raise to
 * every handler subscribed to its event.
 */
using System;

namespace Torrozo.Core.Observer
{
    public class GlobalObserver
    {
        private static GlobalObserver instance;
        private GlobalObserver() { }
        public static GlobalObserver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalObserver();
                }
                return instance;
            }
        }
        public event Action<bool> OnIsAutoRaiseCahnged;
        public void IsAutoRaiseChanged(bool isAuto)
        {
            // With no subscribers the event is null, so nothing runs.
            OnIsAutoRaiseCahnged?.Invoke(isAuto);
        }
    }
}
