/*
 * Holds a symbol as a unit choice plus an untyped Data array of primitives such as int arrays,
 * SPoint arrays and bitmaps. Clone copies each array and bitmap, so a copy can be changed on its
 * own.
 */
using System;
using System.Drawing;

namespace DORRELIO.WelveNia
{
	/// <summary>
	/// Options:
	///   A TMSymbol is built from a set of primitives generally orgainzed by some parent feature
	///   such as a TMPoint, TMPolyline, or TMArea.  The coordinates of the primitives can be in screen pixel 
	///   coordinate or in 'world' coordinates such as feet.  This affects how the primitives are scalled
	///   and may be used to draw patterns on the ground at the appropriate size (like your drive way), for instance.
	/// </summary>
	public class TMSymbol : ICloneable 
	{
		public enum SymbolUnits 
		{
			Pixels = 0,
			TenthsOfFoot
		};
		public SymbolUnits Units;		// whether measurements for these elements are in screen units or Map units.
		public object[] Data;

		public int MaxDiameter 
		{
			get { return 1; } 
		}
		
		/// <summary>
		/// Uses pixel units, with Data holding an int array followed by the bitmap.
		/// </summary>
		public static TMSymbol FromBitmap(Bitmap bmp)
		{
			TMSymbol result = new TMSymbol();
			result.Units = SymbolUnits.Pixels;
			result.Data = new object[]{new int[]{5, 0}, bmp};
			return result;
		}

		/// <summary>
		/// Every Data element must be non-null, because its type is checked with GetType. Arrays
		/// are copied with Array.Clone, bitmaps with Bitmap.Clone, and other objects are shared by
		/// reference.
		/// </summary>
		public object Clone()
		{
			TMSymbol result = new TMSymbol();
			result.Units = this.Units;
			result.Data = new object[this.Data.Length];
			for (int i=0; i<this.Data.Length; i++) 
			{
				if (this.Data[i].GetType() == typeof(int[])) 
				{
					int[] tmp = (int[])this.Data[i];
					result.Data[i] = tmp.Clone();
				}
				else if (this.Data[i].GetType() == typeof(SPoint[])) 
				{
					SPoint[] tmp = (SPoint[])this.Data[i];
					result.Data[i] = tmp.Clone();
				}
				else if (this.Data[i].GetType() == typeof(Bitmap)) 
				{
					Bitmap tmp = (Bitmap)this.Data[i];
					result.Data[i] = tmp.Clone();
				}
				else
				{
					result.Data[i] = this.Data[i];
				}
			}
			return result;
		}
	}
}
