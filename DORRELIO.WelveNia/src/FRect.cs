/*
 * Four float edges with no behavior; the edge comments give their page-relative scale.
 */
namespace DORRELIO.WelveNia
{

	public struct FRect
	{
		public float left;		// These are in page alignment units
		public float right;		// from top left is 0,0 and bottom right = 1,1
		public float top;		// x1,y1 (left,top) to x2, y2 (right, bottom)
		public float bottom;
	}
}
