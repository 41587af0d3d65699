/*
 * Callback signature for the receiver's new GPSStatus, wrapped in event arguments.
 */
namespace DORRELIO.GPS.Core.Events
{
    using DORRELIO.GPS.Core.Objects;
    public delegate void StatusChangedEventHandler(StatusChangedEventArguments e);
}
