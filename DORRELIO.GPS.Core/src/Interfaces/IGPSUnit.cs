/*
 * Contract for a receiver implementation: lifecycle calls, identity and product details, and
 * events that raise raw data, positions and status changes. It also extends IConfigurable, so
 * implementers must supply that interface's members as well.
 */
using System;

using DORRELIO.Enterprise.Core.Configuration;
using DORRELIO.GPS.Core.Events;

namespace DORRELIO.GPS.Core.Interfaces
{
    using DORRELIO.GPS.Core.Objects;

    public interface IGPSUnit : IConfigurable
    {
        string              InterfaceName { get; }
        Guid                ID { get; }
        ProductInformation  ProductInfo{ get; }

        void                Open();
        void                Close();
        void                PowerOff();
        void                Initialize();

        event PositionReceievedEventHandler PositionReceived;
        event StatusChangedEventHandler StatusChanged;
        event DataReceivedEventHandler DataReceived;
    }

}
