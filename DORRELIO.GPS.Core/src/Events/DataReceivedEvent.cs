/*
 * Callback signature for raw data arguments, which may carry a GPSException.
 */
using DORRELIO.GPS.Core.Objects;

namespace DORRELIO.GPS.Core.Events
{
    public delegate void DataReceivedEventHandler(DataReceivedEventArguments e);
}
