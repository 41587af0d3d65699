/*
 * Closed is 0, so an unassigned GPSStatus field reads Closed, not NotSet.
 */
namespace DORRELIO.GPS.Core
{
	public enum GPSStatus
	{
		Closed   					= 0,
		OpenFailed					= 1,
		OpenButNoData				= 2,
		DataButNoCoordinates		= 3,
		OK							= 4,
		NotSet						= 5,
	}
}
