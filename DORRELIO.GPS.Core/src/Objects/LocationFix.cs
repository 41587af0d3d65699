/*
 * Read-only position reading whose latitude, longitude, speed and heading are set only by its
 * constructors. The shorter constructors chain to the four-argument one and fill any omitted speed
 * and heading with 0, so new LocationFix(1.5, 2.5) has speed 0 and heading 0.
 */
namespace DORRELIO.GPS.Core.Objects
{
    /// <summary>
    /// Summary description for LocationFix.
    /// </summary>
    public class LocationFix
    {
        double _latitude = 0.0;
        double _longitude = 0.0;
        double _speed = 0.0;
        double _heading = 0.0;

        public LocationFix() : this(0, 0, 0, 0)
        {
        }
        
        public LocationFix(double latitude, double longitude)
            : this(latitude, longitude, 0, 0)
        {
        }

        public LocationFix(double latitude, double longitude, double speed)
            : this(latitude, longitude, speed, 0)
        {
        }

        /// <summary>
        /// Every constructor ends here. Values are stored as given with no range check, so any
        /// latitude, longitude or heading is accepted.
        /// </summary>
        public LocationFix(double latitude, double longitude, double speed, double heading)
        {
            _latitude = latitude;
            _longitude = longitude;
            _speed = speed;
            _heading = heading;
        }

        public double Latitude
        {
            get { return _latitude; }
        }

        public double Longitude
        {
            get { return _longitude; }
        }

        public double Speed
        {
            get { return _speed; }
        }

        public double Heading
        {
            get { return _heading; }
        }

    }

}
