/*
 * Keeps the subscribed operations by name and runs the one asked for with its arguments. An
 * instance's public methods of the form bool M(string, object[]) are subscribed as
 * "prefix.M". Unknown operations and failures are logged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Torrozo.Core.RT.Log;

namespace Torrozo.Core.RT.OperationCenter
{
    public class OperationManager : ICommonOperation
    {
        /// <summary>
        /// The lock guards only the dictionary; operations run outside it, so an operation can
        /// subscribe or call DoOperation itself.
        /// </summary>
        private readonly object _locker = new object();
        private readonly Dictionary<string, Func<string, object[], bool>> _operations = new Dictionary<string, Func<string, object[], bool>>();

        public void Subscribe<T>(T instance, string keyPrefix) where T : class
        {
            // Public instance methods are enumerated, inherited ones included.
            foreach (MethodInfo method in instance.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                // With throwOnBindFailure false, a method whose signature does not fit
                // Func<string, object[], bool> yields null and is skipped.
                var op = Delegate.CreateDelegate(typeof(Func<string, object[], bool>), instance, method, false) as Func<string, object[], bool>;
                if (op != null)
                    Subscribe(string.IsNullOrEmpty(keyPrefix) ? method.Name : keyPrefix + "." + method.Name, op);
            }
        }

        public void Subscribe(string key, Func<string, object[], bool> op)
        {
            lock (_locker)
            {
                // A key that is already subscribed is replaced.
                _operations[key] = op;
            }
        }

        public void DoOperation(string operationName, params object[] args)
        {
            Func<string, object[], bool> op;
            lock (_locker)
            {
                _operations.TryGetValue(operationName, out op);
            }
            if (op == null)
            {
                LOG.Warning("Operation {0} is not defined", operationName);
                return;
            }
            // The operation gets its own name as the first argument. A false result is logged,
            // while an exception is not caught here.
            if (!op(operationName, args))
                LOG.Warning("Operation {0} failed", operationName);
        }

        public void Record(string chamberId, string operation)
        {
            // Only logs the pair as "chamberId: operation".
            LOG.Info(string.Format("{0}: {1}", chamberId, operation));
        }
    }
}
