/*
 * Declares a WCF contract with one operation, a name plus untyped arguments, which may include
 * ModuleName or bool arrays.
 */
using System.ServiceModel;

namespace Torrozo.Hestia.Common.Interface
{
    [ServiceContract]
    [ServiceKnownType(typeof(Torrozo.Hestia.Common.ModuleName))]
    [ServiceKnownType(typeof(bool[]))]
    public interface IInvokeService
    {
        [OperationContract]
        void DoOperation(string operationName, params object[] args);
    }
}
