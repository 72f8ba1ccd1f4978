/*
 * Mono's WCF gives the known types of an operation ([ServiceKnownType] on the contract) to the
 * serializers of asynchronous operations only. Set on a synchronous operation, this attribute
 * gives them to its serializers too, on the service's side and on the client's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Torrozo.Hestia.Common.Interface
{
    [AttributeUsage(AttributeTargets.Method)]
    public class KnownTypesBehaviorAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription operation, BindingParameterCollection parameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operation, ClientOperation client)
        {
            OperationDescription copy;
            Serializer(operation, out copy).ApplyClientBehavior(copy, client);
        }

        public void ApplyDispatchBehavior(OperationDescription operation, DispatchOperation dispatch)
        {
            OperationDescription copy;
            Serializer(operation, out copy).ApplyDispatchBehavior(copy, dispatch);
        }

        public void Validate(OperationDescription operation)
        {
        }

        /// <summary>
        /// The formatter takes the serializer behaviour of the operation it is built for: a copy of
        /// the operation whose one behaviour passes the known types on. The copy replaces the
        /// formatter the default behaviour, applied before this one, has built.
        /// </summary>
        private static IOperationBehavior Serializer(OperationDescription operation, out OperationDescription copy)
        {
            copy = new OperationDescription(operation.Name, operation.DeclaringContract) { SyncMethod = operation.SyncMethod };
            foreach (MessageDescription message in operation.Messages)
                copy.Messages.Add(message);
            foreach (Type type in operation.KnownTypes)
                copy.KnownTypes.Add(type);
            var serializer = new KnownTypesSerializer(copy);
            copy.Behaviors.Add(serializer);
            return serializer;
        }

        private class KnownTypesSerializer : DataContractSerializerOperationBehavior
        {
            private readonly OperationDescription _operation;

            public KnownTypesSerializer(OperationDescription operation)
                : base(operation)
            {
                _operation = operation;
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return base.CreateSerializer(type, name, ns, _operation.KnownTypes);
            }
        }
    }
}
