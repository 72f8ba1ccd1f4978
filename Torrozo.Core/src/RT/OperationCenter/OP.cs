/*
 * Static entry point that passes subscriptions, operation calls and audit records on to the
 * assigned ICommonOperation handler. Every method does nothing when no handler is set, so calls
 * made before one is assigned are lost rather than queued.
 */
using System;

namespace Torrozo.Core.RT.OperationCenter
{
    public class OP
    {
        /// <summary>
        /// Any caller can set the handler, but only OP can read it.
        /// </summary>
        public static ICommonOperation InnerOperationManager { private get; set; }

        public static void Subscribe<T>(T instance, string keyPrefix = null) where T : class
        {
            if (InnerOperationManager != null)
                InnerOperationManager.Subscribe(instance, keyPrefix);
        }

        public static void Subscribe(string key, Func<string, object[], bool> op)
        {
            if (InnerOperationManager != null)
                InnerOperationManager.Subscribe(key, op);
        }

        public static void DoOperation(string operationName, params object[] args)
        {
            if (InnerOperationManager != null)
                InnerOperationManager.DoOperation(operationName, args);
        }

        public static void Record(string chamberId, string operation)
        {
            if (InnerOperationManager != null)
                InnerOperationManager.Record(chamberId, operation);
        }
    }
}
