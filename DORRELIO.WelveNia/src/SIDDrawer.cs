/*
 * Draws a MrSID image into a device context through a native library call. draw flips the
 * fractional source rectangle vertically, copies both rectangles into the packed structs the
 * native function expects, and treats a return of 0 as success.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DORRELIO.WelveNia
{
	public class SIDDrawer
	{
		[DllImport("tmsid3.dll",EntryPoint="?sid_draw2@@YAJPADPAUHDC__@@UtagRECT@@UtagFRECT@@@Z")]
		private static extern int sid_draw2(
			string fileName,   //0, for called by DLL, no trailing '\0' is acceptable.
			IntPtr hdc,   
			sidRECT destRect, 
			sidFRECT srcRect);  
		[StructLayout(LayoutKind.Sequential, Pack=4)]   
			private struct sidRECT
		{   
			public int left; 
			public int top; 
			public int right; 
			public int bottom;
		};
		[StructLayout(LayoutKind.Sequential, Pack=4)]   
			private struct sidFRECT
		{   
			public double left; 
			public double top; 
			public double right; 
			public double bottom;
		};

		public static bool draw(string absFileName, IntPtr hdc, SRect destRect, FRect srcRect)
		{
			// Source coordinates are fractions of the image, and top and bottom are measured from
			// the opposite edge, so a top of 0.2 becomes 0.8.
			srcRect.top = 1 - srcRect.top;
			srcRect.bottom = 1 - srcRect.bottom;

			sidRECT sDestRect = new sidRECT();
			sDestRect.left = destRect.left;
			sDestRect.right = destRect.right;
			sDestRect.top = destRect.top;
			sDestRect.bottom = destRect.bottom;

			sidFRECT sSourceRect = new sidFRECT();
			sSourceRect.left = srcRect.left;
			sSourceRect.right = srcRect.right;
			sSourceRect.top = srcRect.top;
			sSourceRect.bottom = srcRect.bottom;

			int ret = 1;
			ret = sid_draw2(absFileName,hdc,sDestRect,sSourceRect);
			// Any non-zero native result is reported as false.
			if (ret != 0)
			{
				return false;
			}
			return true;
		}
	}//	class
}//namespace
