/*
 * Lets remote clients run named operations through OP, after first checking whether the software
 * key has expired. One service instance serves all callers and may run calls concurrently.
 */
using System;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common.Interface;
using System.ServiceModel;
using Torrozo.Core.RT.Key;
using Torrozo.Core.RT.Event;

namespace Torrozo.Hestia.RT.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class InvokeService : IInvokeService
    {
        public void DoOperation(string operationName, params object[] args)
        {
            try
            {
                // When expired, an event is posted and the operation is skipped entirely.
                if (Singleton<KeyManager>.Instance.IsExpired)
                {
                    EV.PostMessage("System", EventEnum.DefaultSoftwareExpired, "Software is expired. Can not do the operation");
                    return;
                }
                OP.DoOperation(operationName, args);
            }
            catch(Exception ex)
            {
                // Exceptions are logged and not rethrown, so the client receives no fault.
                LOG.Error(string.Format("调用{0}，碰到未处理的WCF操作异常", operationName), ex);
            }
        }
    }
}
