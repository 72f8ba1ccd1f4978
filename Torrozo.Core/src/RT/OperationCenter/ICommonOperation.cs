/*
 * The handler behind OP: keeps the operations by name and runs them.
 */
using System;

namespace Torrozo.Core.RT.OperationCenter
{
    public interface ICommonOperation
    {
        void Subscribe<T>(T instance, string keyPrefix) where T : class;
        void Subscribe(string key, Func<string, object[], bool> op);
        void DoOperation(string operationName, params object[] args);
        void Record(string chamberId, string operation);
    }
}
