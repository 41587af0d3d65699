/*
 * Integer screen position in pixels, copied by value.
 */
namespace DORRELIO.WelveNia
{
	public struct SPoint
	{
		public int x;
		public int y;
	
		public SPoint(int X,int Y)
		{
			this.x = X;
			this.y = Y;
		}
	}
}
