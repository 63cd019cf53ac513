using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the channel to a service of the appserver
    /// </summary>
    /// <typeparam name="T">The contract of the service</typeparam>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The channel to the service
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// Creates the channel to the address + port
        /// </summary>
        /// <param name="address">The address e.g. net.tcp://localhost</param>
        /// <param name="port">The port e.g. :8732/KGnAniv/KGnAniveBD/KGnAniveWCF</param>
        public ServiceWrapper(String address, String port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None)
                                                             , new EndpointAddress(address + port));
            // Must come before CreateChannel, which opens the factory; its description cannot
            // change after that.
            KnownTypesBehavior.AddTo(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    /// <summary>
    /// Serializes each operation with its known types (the ServiceKnownType attributes of the contract),
    /// which Mono's WCF leaves out of the serializers of synchronous operations
    /// </summary>
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operation;

        private KnownTypesBehavior(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        /// <summary>
        /// Adds the behavior to every operation of the contract that has none yet
        /// </summary>
        public static void AddTo(ContractDescription contract)
        {
            // Operations already holding a DataContractSerializerOperationBehavior, this class
            // included, are skipped, so calling AddTo twice adds nothing.
            foreach (OperationDescription operation in contract.Operations)
                if (operation.Behaviors.Find<DataContractSerializerOperationBehavior>() == null)
                    operation.Behaviors.Add(new KnownTypesBehavior(operation));
        }

        public override XmlObjectSerializer CreateSerializer(Type type, String name, String ns, IList<Type> knownTypes)
        {
            // The knownTypes passed in are ignored in favour of the operation's KnownTypes.
            return base.CreateSerializer(type, name, ns, operation.KnownTypes);
        }
    }
}
