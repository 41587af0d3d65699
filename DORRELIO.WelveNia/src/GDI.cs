/*
 * Low-level drawing helpers that work on a Windows device context (HDC) through GDI calls, plus a
 * few Windows Forms and System.Drawing paths. drawLabel writes rotated, multi-line text.
 * DrawSymbol walks a symbol's list of typed entries and draws polylines, circles, rectangles and
 * transparent bitmaps, rotated around an anchor point. FillArea fills a map entity one vertical
 * screen column at a time, using map-space intersections. DrawBitmap and drawImage hand raster
 * data to StretchDIBits or to a drawer chosen by file extension. Color overloads turn a
 * System.Drawing.Color into a GDI COLORREF through RGB before calling the native function.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DORRELIO.WelveNia
{
	public class GDI
	{
		[DllImport("user32.dll", EntryPoint="MessageBox")]    //导入OldMesBox函，DllImport属性来至“using System.Runtime.InteropServices;”.
		public static extern int OldMesBox(
			IntPtr hWnd,
			string text,
			string title,
			uint opt
			); 

		#region enum

		/// <summary>
		/// Raster mix modes for SetROP2; FillArea selects R2_COPYPEN so the pen color replaces the
		/// destination pixels.
		/// </summary>
		public enum drawingMode
		{
			R2_BLACK       = 1,   /*  0       */
			R2_NOTMERGEPEN = 2,   /* DPon     */
			R2_MASKNOTPEN  = 3,   /* DPna     */
			R2_NOTCOPYPEN  = 4,   /* PN       */
			R2_MASKPENNOT  = 5,   /* PDna     */
			R2_NOT         = 6,   /* Dn       */
			R2_XORPEN      = 7,   /* DPx      */
			R2_NOTMASKPEN  = 8,   /* DPan     */
			R2_MASKPEN     = 9,   /* DPa      */
			R2_NOTXORPEN   = 10,  /* DPxn     */
			R2_NOP         = 11,  /* D        */
			R2_MERGENOTPEN = 12,  /* DPno     */
			R2_COPYPEN     = 13,  /* P        */
			R2_MERGEPENNOT = 14,  /* PDno     */
			R2_MERGEPEN    = 15,  /* DPo      */
			R2_WHITE       = 16,  /*  1       */
			R2_LAST        = 16
		}

		public enum Transparency
		{
			TRANSPARENT = 1,
			OPAQUE = 2
		}

		/// <summary>
		/// Ternary raster operation codes; DrawBitmap casts SRCCOPY to uint for StretchDIBits.
		/// </summary>
		public enum rasterOpCode
		{
			SRCCOPY     =	0x00CC0020, /* dest = source                   */
			SRCPAINT    = 0x00EE0086, /* dest = source OR dest           */
			SRCAND      = 0x008800C6, /* dest = source AND dest          */
			SRCINVERT   = 0x00660046, /* dest = source XOR dest          */
			SRCERASE    = 0x00440328, /* dest = source AND (NOT dest )   */
			NOTSRCCOPY  = 0x00330008, /* dest = (NOT source)             */
			NOTSRCERASE = 0x001100A6, /* dest = (NOT src) AND (NOT dest) */
			MERGECOPY   = 0x00C000CA, /* dest = (source AND pattern)     */
			MERGEPAINT  = 0x00BB0226, /* dest = (NOT source) OR dest     */
			PATCOPY     = 0x00F00021, /* dest = pattern                  */
			PATPAINT    = 0x00FB0A09, /* dest = DPSnoo                   */
			PATINVERT   = 0x005A0049, /* dest = pattern XOR dest         */
			DSTINVERT   = 0x00550009, /* dest = (NOT dest)               */
			BLACKNESS   = 0x00000042, /* dest = BLACK                    */
			WHITENESS   = 0x00FF0062  /* dest = WHITE                    */
		}

		public enum OutputPrecision
		{
			DEFAULT        = 0,
			STRING         = 1,
			CHARACTER      = 2,
			STROKE         = 3,
			TT             = 4,
			DEVICE         = 5,
			RASTER         = 6,
			TT_ONLY        = 7,
			OUTLINE        = 8,
			SCREEN_OUTLINE = 9,
			PS_ONLY        = 10
		}

		public enum ClipPrecision
		{
			DEFAULT  = 0,
			CHARCTER = 1,
			STROKE   = 2
		}

		public enum Quality
		{
			DEFAULT = 0,
			DRAFT   = 1,
			PROOF   = 2
		}

		public enum Family //控制字符间隔
		{
			DONTCARE   = 0,
			ROMAN      = 0x10, 
			SWISS      = 0x20, 
			MODERN     = 0x30, 
			SCRIPT     = 0x40, 
			DECORATIVE = 0x50
		}

		public enum StretchBltMode
		{
			BLACKONWHITE = 1, 
			WHITEONBLACK = 2, 
			COLORONCOLOR = 3
		}

		/// <summary>
		/// Style, end-cap, join and type flags are meant to be OR-ed; the *_MASK values pick out
		/// each group, and several groups share the value 0.
		/// </summary>
		public enum PenStyles
		{
			PS_SOLID         = 0,
			PS_DASH          = 1,
			PS_DOT           = 2,
			PS_DASHDOT       = 3,
			PS_DASHDOTDOT    = 4,
			PS_NULL          = 5,
			PS_INSIDEFRAME   = 6,
			PS_USERSTYLE     = 7,
			PS_ALTERNATE     = 8,
			PS_STYLE_MASK    = 0x0000000F,

			PS_ENDCAP_ROUND  = 0x00000000,
			PS_ENDCAP_SQUARE = 0x00000100,
			PS_ENDCAP_FLAT   = 0x00000200,
			PS_ENDCAP_MASK   = 0x00000F00,

			PS_JOIN_ROUND    = 0x00000000,
			PS_JOIN_BEVEL    = 0x00001000,
			PS_JOIN_MITER    = 0x00002000,
			PS_JOIN_MASK     = 0x0000F000,

			PS_COSMETIC      = 0x00000000,
			PS_GEOMETRIC     = 0x00010000,
			PS_TYPE_MASK     = 0x000F0000
		}
		#endregion

		#region struct
		/// <summary>
		/// Pack=1 keeps the 2-byte bfType directly followed by bfSize, so the struct lays out as 14
		/// bytes with no padding.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
			public struct BITMAPFILEHEADER 
		{ 
			public Int16  bfType; 
			public Int32  bfSize; 
			public Int16  bfReserved1; 
			public Int16  bfReserved2; 
			public Int32  bfOffBits; 
		} 

		//	位图信息头 
		[StructLayout(LayoutKind.Sequential, Pack=1)]
			public struct BITMAPINFOHEADER
		{	
			public int biSize;
			public int biWidth; 
			public int biHeight; 
			public short biPlanes; 
			public short biBitCount;
			public int biCompression; 
			public int biSizeImage; 
			public int biXPelsPerMeter; 
			public int biYPelsPerMeter; 
			public int biClrUsed; 
			public int biClrImportant;
		};

		//	RGBQUAD 
		public struct RGBQUAD 
		{ 
			public byte rgbBlue; 
			public byte rgbGreen; 
			public byte rgbRed; 
			public byte rgbReserved; 
		} 

		public struct POINT 
		{
			public int x;
			public int y;
		}

		/// <summary>
		/// Matches the layout that GetObject fills for a bitmap handle; DrawTransparentBitmap reads
		/// only bmWidth and bmHeight from it.
		/// </summary>
		public struct BITMAP
		{
			public int bmType; 
			public int bmWidth; 
			public int bmHeight; 
			public int bmWidthBytes; 
			public short bmPlanes; 
			public short bmBitsPixel; 
			public IntPtr bmBits; 
		};
		#endregion

		#region APIs
		[DllImport("gdi32.dll") ]
		public static extern int SetROP2(IntPtr hdc, drawingMode fnDrawMode);

		/// <summary>
		/// The last argument is passed as 0 by every caller here, so no previous position is
		/// returned.
		/// </summary>
		[DllImport("gdi32.dll") ]
		public static extern bool MoveToEx(IntPtr hdc,int X,int Y,int oldp);

		[DllImport("gdi32.dll" )]
		public static extern bool LineTo(IntPtr hdc,int nXEnd,int nYEnd);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePen(int fnPenStyle,int nWidth,int crColor);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(int  crColor);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc,IntPtr hgdiobj);

		[DllImport("gdi32.dll",CharSet=CharSet.Auto)]
		public static extern bool TextOut(IntPtr hdc, int x,int y,string s,int sLen);

		[DllImport("gdi32.dll",CharSet=CharSet.Auto)]
		public static extern bool Ellipse(IntPtr hdc,int x1,int y1 ,int x2, int y2 );

		[DllImport("gdi32.dll",CharSet=CharSet.Auto) ]
		public static extern IntPtr CreateFont(int  height,      int  width,      int  angle1, 
			int  angle2,   int  weight,     int  italic, 
			int  underline, int strikeout, int  charSet, 
			OutputPrecision  outputPrecision,  ClipPrecision  clipPrecision,  Quality  quality,  Family  family,  string  font); 

		[DllImport("gdi32.dll")]
		public static extern uint SetTextAlign(IntPtr hdc,TMEnt.TextAlignment align); 

		[DllImport("gdi32.dll")]
		public static extern int SetBkMode(IntPtr hdc,Transparency trans);

		[DllImport("gdi32.dll")]
		public static extern int SetBkColor(IntPtr hdc,int color); 

		[DllImport("gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc,int color); 

		[DllImport("gdi32.dll")]
		public static extern int SetStretchBltMode(IntPtr hdc,StretchBltMode mode);

		[DllImport("gdi32.dll") ]
		public static extern int SetPixel(IntPtr hdc,int x,int y,int color);

		[DllImport("gdi32.dll") ]
		public static extern int GetPixel(IntPtr hdc,int x,int y);

		[DllImport("gdi32.dll") ]
		public static extern int SetMapMode(IntPtr hdc,int mode);

		[DllImport("gdi32.dll") ]
		public static extern int GetMapMode(IntPtr hdc);

		[DllImport("gdi32.dll") ]
		public static extern bool DPtoLP(IntPtr hdc,ref POINT pt,int count);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcdest, 
			int xdest,
			int ydest, 
			int width,
			int height, 
			IntPtr hdcsrc, 
			int xsrc,
			int ysrc, 
			int rasterop);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc,
			int width, 
			int height); 

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateBitmap(int width, 
			int height,
			short planes, 
			short bitsPerPixel,
			IntPtr bits);

		[DllImport("gdi32.dll")]
		public static extern int GetObject(IntPtr hObj, int size, ref BITMAP bmStruct);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern uint StretchDIBits(IntPtr hdc, 
			int XDest, int YDest, 
			int nDestWidth, int nDestHeight,
			int XSrc,int YSrc,
			int nSrcWidth, int nSrcHeight,
			IntPtr lpBits,
			BITMAPINFO lpBitsInfo,
			uint iUsage,
			uint dwRop); 

		[DllImport("gdi32.dll")]
		public static extern uint StretchDIBits(IntPtr hdc, 
			int XDest, int YDest, 
			int nDestWidth, int nDestHeight,
			int XSrc,int YSrc,
			int nSrcWidth, int nSrcHeight,
			[MarshalAs(UnmanagedType.LPArray)] byte[] bits,
			BITMAPINFO lpBitsInfo,
			uint iUsage,
			uint dwRop); 

		#endregion
		//绘制透明图片
		public static void DrawTransparentBitmap(IntPtr hdc,IntPtr hBitmap,int xStart,int yStart,Color bkColor)
		{
			// Copies every pixel whose color is not bkColor one by one with GetPixel/SetPixel, so
			// that color shows as transparent; the match is exact, and a pixel one step off is
			// drawn. The caller keeps ownership of hBitmap.
			BITMAP bm;
			IntPtr hOffscreenDC;//临时DC
			int currentColor;
			int bkColorRef = RGB(bkColor.R,bkColor.G,bkColor.B);
			// The bitmap must be selected into a DC compatible with the target before GetPixel can
			// read it.
			hOffscreenDC = GDI.CreateCompatibleDC(hdc);
			GDI.SelectObject(hOffscreenDC,hBitmap);

			//取得先前创建的位图信息（主要为了取得长宽）
			bm = new BITMAP();
			GDI.GetObject(hBitmap,Marshal.SizeOf(typeof(BITMAP)),ref bm);
			//进行循环
			for (int x = 0; x < bm.bmWidth;x++)
				for (int y = 0;y < bm.bmHeight;y++) 
				{
					//取得当前点的颜色值
					currentColor = GDI.GetPixel(hOffscreenDC,x,y);
					//如果颜色值不是背景色，则调用SetPixel将颜色值
					//输出到目标DC的指定位置
					//否则循环继续
					if(currentColor != bkColorRef)
					{
						// Each source pixel (x, y) lands at (xStart + x, yStart + y); the bitmap
						// is never scaled.
						GDI.SetPixel(hdc,(int)(xStart+ x),(int)(yStart+y),currentColor);
					}
				}
			//删除临时DC
			GDI.DeleteDC(hOffscreenDC);
		}//DrawTransparentBitmap

		/// <summary>
		/// The control that DrawLine draws on; DrawLine does nothing until setPrimaryDisplay has
		/// been called.
		/// </summary>
		internal static UserControl m_viewer = null;
		public static void setPrimaryDisplay(UserControl viewer)
		{
			m_viewer = viewer;
		}

		public static void DrawLine(int vx1, int vy1, int vx2, int vy2, Color color)
		{
			if (m_viewer == null)
				return;
			// Draws through the viewer's own Graphics and not through an HDC, so it works outside
			// the paint cycle.
			Graphics g = m_viewer.CreateGraphics();
			Pen pen = new Pen(color,1);
			g.DrawLine(pen,vx1,vy1, vx2, vy2);
			pen.Dispose();
			g.Dispose();
		}

		public static void drawLabel(IntPtr hdc, string text, SPoint pt,int height,int angle,
			TMEnt.TextAlignment alignment, string fontName, bool bold)
		{
			// Null or empty text, or a height below 2 pixels, draws nothing and creates no font.
			if (text == null || text.Length < 1)
				return;

			if (height < 2)
			{	// too small or negative
				return;
			}

			int fontWeight = 400;
			if (bold)
				fontWeight = 700;

			// angle is given to CreateFont as both escapement and orientation, in tenths of a
			// degree, so 900 draws text turned 90 degrees.
			IntPtr hFont = GDI.CreateFont(height,0,angle,angle,fontWeight,0,0,0,0,OutputPrecision.TT,ClipPrecision.DEFAULT,             
				Quality.DRAFT,Family.MODERN ,fontName);
			// The old font is kept so it can be selected back before hFont is deleted at the end.
			IntPtr oldFont	= GDI.SelectObject(hdc, hFont);
			GDI.SetTextAlign(hdc,alignment);

			//special treatment required: TextOut does not accept '\r' or '\n' in its string parameter.
			if (text.IndexOf('\r') >= 0)  
			{
				int x = pt.x;
				int y = pt.y;
				int dx, dy;
				string tokenStr;
				char[] seps = {'\r'};
				// Splitting on '\r' leaves the '\n' of each "\r\n" pair at the start of the next
				// token; the loop strips it. Text that holds only '\n' takes the single TextOut
				// branch.
				string[] tokens = text.Split(seps);

				// Each line steps one font height along the direction angle minus 90 degrees. With
				// angle 0, cos(-90°)=0 and sin(-90°)=-1, so dx=0 and dy=-height; because y -= dy,
				// every following line sits height pixels lower.
				dx = (int)(Math.Cos((0.1 * angle - 90) * Math.PI / 180) * height);
				dy = (int)(Math.Sin((0.1 * angle - 90) * Math.PI / 180) * height);

				foreach (string sub in tokens) 
				{
					tokenStr = sub;
					if (tokenStr.Length > 0 && tokenStr[0] == '\n')
					{
						tokenStr = tokenStr.Remove(0,1);
					}
					GDI.TextOut(hdc, x, y, tokenStr, tokenStr.Length);
					x += dx;
					y -= dy;
				} 
			}
			else
			{
				GDI.TextOut(hdc, pt.x, pt.y, text, text.Length);
			}

			GDI.SelectObject(hdc, oldFont);
			GDI.DeleteObject(hFont);
		}

		public static IntPtr CreatePen(int fnPenStyle, int nWidth, Color color)
		{
			return CreatePen(fnPenStyle,nWidth,RGB(color.R,color.G,color.B));
		}

		public static IntPtr CreateSolidBrush(Color color)
		{
			return CreateSolidBrush(RGB(color.R,color.G,color.B));
		}

		public static void SetBkColor(IntPtr hdc, Color color)
		{
			SetBkColor(hdc,RGB(color.R,color.G,color.B));
		}

		public static void SetTextColor(IntPtr hdc, Color color)
		{
			SetTextColor(hdc,RGB(color.R,color.G,color.B));
		}

		/// <summary>
		/// Builds a GDI COLORREF laid out as 0x00BBGGRR, for example R=255, G=0, B=0 gives
		/// 0x0000FF.
		/// </summary>
		public static int RGB(int R, int G, int B)
		{
			return ((B<<16) | (G<<8) | R); 
		}

		/// <summary>
		/// A class, so it is marshaled by reference to StretchDIBits; the color table is marshaled
		/// as a fixed block of 1024 bytes (256 four-byte entries).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class BITMAPINFO 
		{ 
			public BITMAPINFOHEADER bmiHeader; 
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=1024)]
			public byte[] bmiColorTable; 
			public const int BI_RGB =0;

			public BITMAPINFO()
			{
				// The array must hold exactly 1024 bytes to match SizeConst on the by-value array.
				bmiColorTable = new byte[1024];
			}
		}

		public static void DrawBitmap(IntPtr hdc, Bitmap bm, SRect destRect)
		{
			BITMAPINFO bmpInfo = new BITMAPINFO();
			Color c = bm.GetPixel(0,0);
			// Declares a 24-bit uncompressed DIB of the bitmap's size; the LockBits call below
			// asks for the same 24bpp format, so the header matches the locked rows.
			bmpInfo.bmiHeader.biSize = 40;
			bmpInfo.bmiHeader.biWidth = bm.Width;
			bmpInfo.bmiHeader.biHeight = bm.Height;
			bmpInfo.bmiHeader.biPlanes = 1;
			bmpInfo.bmiHeader.biBitCount = 24;
			bmpInfo.bmiHeader.biCompression = 0;
			bmpInfo.bmiHeader.biSizeImage = 0;

			bmpInfo.bmiColorTable[0] = 255;
			bmpInfo.bmiColorTable[1] = 0;
			bmpInfo.bmiColorTable[2] = 128;

			System.Drawing.Imaging.BitmapData bmpData = null;
			Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
			bmpData = bm.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly,
				System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			// A positive biHeight marks the rows as bottom-up, but the locked rows run top-down.
			// Starting at destRect.bottom with a negative height mirrors the output vertically, so
			// the image stands upright and fills destRect.
			StretchDIBits(hdc, 
				destRect.left,destRect.bottom,
				destRect.width,-destRect.height,
				0, 0,
				bm.Width, bm.Height,
				bmpData.Scan0,
				bmpInfo,
				GDI.BITMAPINFO.BI_RGB,
				(uint)rasterOpCode.SRCCOPY);

			// The bits stay locked only for the StretchDIBits call.
			bm.UnlockBits(bmpData);
			return;
		}

		//绘制街景符号
		public static void DrawSymbol(IntPtr hdc, TMSymbol sym, SPoint pt, float pixelsPerUnit, 
			float angle, ref int returnHeight)
		{
			// maxY and minY start at 0, so the reported height always spans the anchor point.
			// Polyline, circle and bitmap entries widen it; rectangle entries do not.
			int i, x, y;
			int maxY = 0;
			int minY = 0;

			if (sym == null || sym.Data == null)
				return;

			// sym.Data holds pairs: an int[] whose first element is the entry type, followed by
			// that entry's data. A null type ends the list, and an empty type array skips its
			// pair.
			for (i = 0; i < sym.Data.Length; i += 2)
			{
				if (sym.Data[i] == null)
					break;
				int[] symType = ((int[])sym.Data[i]);
				if (symType.Length < 1)
					continue;
				switch (symType[0])
				{
					case 1:
					case 2:
						// Types 1 and 2 are polylines. Each point is scaled by pixelsPerUnit,
						// rotated around the anchor by angle in radians, and joined with
						// MoveToEx/LineTo.
						SPoint[] push = ((SPoint[])sym.Data[i+1]);
						for (int j = 0;j < push.Length;j++)
						{
							x = (int)(push[j].x * pixelsPerUnit);
							y = (int)(push[j].y * pixelsPerUnit);
							if (angle != 0)
							{
								if (x != 0 || y != 0)
								{
									// The rotation goes through polar form. For example (10, 0)
									// with angle π/2 has radius 10 and angle2 π/2, which gives (0,
									// 10) after the int casts.
									double radius = Math.Sqrt(Math.Pow(x,2) + Math.Pow(y,2));
									double angle2 = Math.Atan2(y,x) + angle;
									x = (int)(radius * Math.Cos(angle2));
									y = (int)(radius * Math.Sin(angle2));
								}
							}
							if (y > maxY)
								maxY = y;
							if (y < minY)
								minY = y;
							if (j == 0)
								GDI.MoveToEx(hdc,pt.x + x,pt.y + y,0);
							else
								GDI.LineTo(hdc,pt.x + x,pt.y + y);
						}//for(j)
						break;

					case 3:
						// Type 3 is a circle: the data is its center, and the radius comes from
						// symType[1], scaled but not rotated.
						SPoint circle = (SPoint)sym.Data[i+1];
						x = (int)(circle.x * pixelsPerUnit);
						y = (int)(circle.y * pixelsPerUnit);

						if (angle != 0)
						{
							if (x != 0 || y != 0)
							{
								double radius = Math.Sqrt(Math.Pow(x,2) + Math.Pow(y,2));
								double angle2 = Math.Atan2(y,x) + angle;
								x = (int)(radius * Math.Cos(angle2));
								y = (int)(radius * Math.Sin(angle2));
							}
						}
						int radius2 = (int)(symType[1] * pixelsPerUnit);

						if (y + radius2 > maxY)
							maxY = y + radius2;
						if (y - radius2 < minY)
							minY = y - radius2;

						GDI.Ellipse(hdc,(int)(pt.x + x - radius2),(int)(pt.y + y - radius2),(int)(pt.x + x + radius2),(int)(pt.y + y + radius2));
						break;

					
					// Type 5 is a bitmap. Setting pixelsPerUnit to 1 draws it at its native pixel
					// size, and this also holds for every later entry of the same symbol.
					case 5:
						Bitmap bm = (Bitmap)sym.Data[i+1];
						SRect rect = new SRect();
						pixelsPerUnit = 1;
						x = (int)(bm.Width * pixelsPerUnit);
						y = (int)(bm.Height * pixelsPerUnit);
						// An empty bitmap skips straight to the next pair through the outer for
						// loop.
						if ( x < 1 || y < 1)
							continue;
			
						if (y > maxY)
							maxY = y;
						if (y < minY)
							minY = y;

						// Only left and top are used to place the bitmap; with them its top-left
						// corner sits half its size up and left of the anchor.
						rect.left = pt.x - x / 2;
						rect.right = pt.x + x;
						rect.top = pt.y - y / 2;
						rect.bottom = pt.y + y;
						 
						IntPtr hBitmap = bm.GetHbitmap();
						// The top-left pixel's color is taken as the background and left out by
						// DrawTransparentBitmap; the GDI handle is deleted right after drawing.
						Color color = bm.GetPixel(0,0);
						GDI.DrawTransparentBitmap(hdc,hBitmap,rect.left,rect.top,color);
						GDI.DeleteObject(hBitmap);
						break;

					case 4:			// rectangle
						// Type 4 builds a closed outline from two opposite corners. Corners (0,0)
						// and (4,2) give (0,0),(4,0),(4,2),(0,2),(0,0).
						SPoint[] rects = (SPoint[])sym.Data[i+1];
						SPoint[] points = new SPoint[5];
						points[0] = rects[0];
						points[4] = rects[0];
						points[2] = rects[1];
						points[1].x = rects[1].x;
						points[1].y = rects[0].y;
						points[3].x = rects[0].x;
						points[3].y = rects[1].y;
						for (int j = 0;j < points.Length;j++)
						{
							x = (int)(points[j].x * pixelsPerUnit);
							y = (int)(points[j].y * pixelsPerUnit);

							if (angle != 0)
							{
								if (x != 0 || y != 0)
								{
									double radius = Math.Sqrt(Math.Pow(x,2) + Math.Pow(y,2));
									double angle2 = Math.Atan2(y,x) + angle;
									x = (int)(radius * Math.Cos(angle2));
									y = (int)(radius * Math.Sin(angle2));
								}
							}

							if (j == 0)
								GDI.MoveToEx(hdc,pt.x + x,pt.y + y,0);
							else
								GDI.LineTo(hdc,pt.x + x,pt.y + y);
						}
						break;
				}//switch

			}//for(i)
			// Worked example: polyline y values from -5 to 8 give returnHeight 13, measured in
			// pixels after scaling and rotation.
			returnHeight = maxY - minY;
		}

		public static void FillArea(IntPtr hdc, TMEnt E, TMView view, Color fillColor)
		{
			if (E == null)
				return;

			int left,right,i,y,numberOfIntersections,j;
			double utmx;

			// Only the part of the entity's extents inside the view is scanned; if they do not
			// overlap, nothing is drawn and no pen is created.
			MRect Rmap = E.GetExtents();
			Rmap = Rmap.IntersectionOf(view.mapRect);
			if (Rmap.IsEmpty())
				return;

			SRect Rscr = view.MapToScreen(Rmap);
			left = Rscr.left;
			right = Rscr.right;

			// The fill is drawn as 1-pixel vertical pen strokes in fillColor; the old pen is
			// selected back and the new one deleted at the end.
			IntPtr hNewPen = GDI.CreatePen(0,1,fillColor);
			IntPtr hOldPen = GDI.SelectObject(hdc,hNewPen);

			GDI.SetROP2(hdc,drawingMode.R2_COPYPEN);
			double[] intersections;
			double[] oldIntersections = null;

			int gaps = 1;

			// One column per screen x strictly between left and right, so the edge columns are not
			// filled. Each column is turned into a map x and sliced against the entity.
			for (i = left + 1;i < right;i+=gaps)
			{
				utmx = view.ScreenxToMap(i);
				intersections = Geom.SliceArea(E,utmx);
				numberOfIntersections = intersections.Length;

				if (numberOfIntersections >= 2)
				{
					// An odd count cannot be paired into spans, so the previous column's
					// intersections are used again. If there are none yet, the column is skipped.
					if (numberOfIntersections % 2 > 0)
					{
						if (oldIntersections == null || oldIntersections.Length < 2)
							continue;
						intersections = new double[oldIntersections.Length];
						oldIntersections.CopyTo(intersections,0);
						numberOfIntersections = intersections.Length;
					}

					// Stores a copy of the crossings used for this column, which later odd-count
					// columns fall back to.
					oldIntersections = new double[intersections.Length];
					intersections.CopyTo(oldIntersections,0);

					// Crossings are read in bottom/top pairs and clipped to the view. For example
					// [10,20,30,40] with view bottom 15 and top 35 draws spans 15–20 and 30–35.
					// The loop stops at the first span that starts above the view top.
					for (j = 0;j < numberOfIntersections-1; j += 2)
					{
						if (intersections[j] > view.mapRect.top)
							break;
						if (intersections[j+1] > view.mapRect.top)
							intersections[j+1] = view.mapRect.top;
						if (intersections[j] < view.mapRect.bottom)
							intersections[j] = view.mapRect.bottom;
						if (intersections[j+1] < view.mapRect.bottom)
							continue;

						y = view.MapyToScreen(intersections[j]);			// bottom
						GDI.MoveToEx(hdc,i,y,0);
						y = view.MapyToScreen(intersections[j+1]);			// top
						GDI.LineTo(hdc,i,y);
					}
				}
			}
			GDI.SelectObject(hdc,hOldPen);
			GDI.DeleteObject(hNewPen);
		}

		public static bool drawImage(IntPtr hdc, string absFileName, SRect dest, FRect source)
		{
			// The format is chosen from the upper-cased name. IndexOf > 0 needs the extension text
			// after the first character, the checks run TIF, SID, BMP in order, and a ".TIFF" name
			// matches ".TIF".
			string str = absFileName.ToUpper();
			if (str.IndexOf(".TIF") > 0)
			{
				return TIFFDrawer.draw(absFileName, hdc, dest, source);
			}
			else if (str.IndexOf(".SID") > 0)
			{
				return SIDDrawer.draw(absFileName, hdc, dest, source);
			}
			else if (str.IndexOf(".BMP") > 0)
			{
				return BMPDrawer.draw(absFileName, hdc, dest, source);
			}
			// Unknown types are logged and reported as not drawn.
			Tools.log("unknown image type: " + absFileName);
			return false;
		}

	}
}
