/*
 * Carries the GPSStatus value handed to a StatusChangedEventHandler. The status is fixed at
 * construction and can only be read through CurrentStatus.
 */
namespace DORRELIO.GPS.Core.Objects
{
    /// <summary>
    /// Summary description for StatusChangedEventArguments.
    /// </summary>
    public class StatusChangedEventArguments
    {
        GPSStatus _currentStatus;

        public StatusChangedEventArguments( GPSStatus gpsStatus)
        {
            _currentStatus = gpsStatus;
        }

        public GPSStatus CurrentStatus
        {
            get { return _currentStatus; }
        }
    }
}
