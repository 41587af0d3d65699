/*
 * Receiver input modes: either USB detection or NMEA at a fixed baud rate.
 */
namespace DORRELIO.GPS.Core
{
	/// <summary>
	/// Summary description for GPSFormat.
	/// </summary>
	public enum GPSFormat
	{
        USBAuto,	//USB Auto detect
        NMEA4800,	//NMEA 4800 baud
        NMEA9600	//NMEA 9600 baud
	}
}
