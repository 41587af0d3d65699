/*
 * Map display item that adds nothing to MapDisplayItems beyond its type.
 */
namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
	public class UnitStatsItem : MapDisplayItems
	{
		public UnitStatsItem()
		{
		}
	}
}
