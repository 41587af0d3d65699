/*
 * Draws a cropped, scaled part of a TIFF image onto a GDI device context one row at a time, using
 * libtiff through P/Invoke for tags and scanline decoding. draw opens the file, reads size, depth,
 * strip and photometric tags over default values, and asks setupBitmap for a one-row BITMAPINFO
 * whose palette comes from the photometric type. Destination rows are then walked top to bottom.
 * Each is mapped to a source row, which is decoded, byte-swapped when RGB and stretched across the
 * destination width with StretchDIBits. Source rows are only requested in rising order, and the
 * handle is closed before each return after opening.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DORRELIO.WelveNia
{
    public class TIFFDrawer
    {
        /// <summary>
        /// Values are the standard TIFF tag numbers passed to TIFFGetField.
        /// </summary>
        private enum Tags
        {
            IMAGEWIDTH = 256,
            IMAGELENGTH = 257,
            BITSPERSAMPLE = 258,
            COMPRESSION = 259,
            ROWSPERSTRIP = 278,
            PHOTOMETRIC = 262,
            COLORMAP = 320
        }

        /// <summary>
        /// Declaration order gives values 0 to 3, matching TIFF's photometric codes for
        /// white-is-zero, black-is-zero, RGB and palette, so libtiff's value lands directly in this
        /// enum.
        /// </summary>
        private enum Photometrics
        {
            GRAYWHITE,
            GRAYBLACK,
            RGB,
            PALETTE
        }

        /// <summary>
        /// Per-call state: the libtiff handle, tag values, decoded row length in bytes, whether
        /// rows may be read in any order, and the crop as r0, c0, w, h in source pixels.
        /// </summary>
        private struct tifsrc_struct
        {
            public string filename;
            public System.IntPtr file;
            public int rps;
            public int width;
            public int height;
            public Photometrics pi;
            public short bpp;
            public int scanlen;

            public bool random;

            public int r0;
            public int c0;
            public int w;
            public int h;
            public short compression;
        }


        [DllImport("libtiff.dll", EntryPoint = "TIFFOpen")]
        private static extern System.IntPtr TIFFOpen(string filename, string mode);

        /// <summary>
        /// TIFFGetField is variadic in C; each overload passes the pointer type one tag fills.
        /// </summary>
        [DllImport("libtiff.dll", EntryPoint = "TIFFGetField")]
        private static extern int TIFFGetField(System.IntPtr hTiff, Tags tag, ref int val32);

        [DllImport("libtiff.dll", EntryPoint = "TIFFGetField")]
        private static extern int TIFFGetField(System.IntPtr hTiff, Tags tag, ref short val16);

        [DllImport("libtiff.dll", EntryPoint = "TIFFGetField")]
        private static extern int TIFFGetField(System.IntPtr hTiff, Tags tag, ref Photometrics pi);

        /// <summary>
        /// Overload for the color map, which fills three channel tables.
        /// </summary>
        [DllImport("libtiff.dll", EntryPoint = "TIFFGetField")]
        private static extern int TIFFGetField(System.IntPtr hTiff, Tags tag, ref ushort[] red, ref ushort[] green, ref ushort[] blue);


        [DllImport("libtiff.dll", EntryPoint = "TIFFClose")]
        private static extern void TIFFClose(System.IntPtr hTiff);

        [DllImport("libtiff.dll", EntryPoint = "TIFFScanlineSize")]
        private static extern int TIFFScanlineSize(System.IntPtr hTiff);

        [DllImport("libtiff.dll", EntryPoint = "TIFFReadScanline")]
        private static extern int TIFFReadScanline(System.IntPtr hTiff,
        [MarshalAs(UnmanagedType.LPArray)] byte[] bits, uint row, ushort zero);

        /// <summary>
        /// Same contract as BMPDrawer.draw: fr is the crop as fractions with vertical values
        /// counted from the bottom, and false comes from an empty destination, an open failure, an
        /// unsupported depth or a failed scanline read.
        /// </summary>
        public static bool draw(string absFileName, System.IntPtr hdc, SRect destRect, FRect fr)
        {
            tifsrc_struct src = new tifsrc_struct();

            fr.top = 1 - fr.top;
            fr.bottom = 1 - fr.bottom;

            if (destRect.width <= 0 || destRect.height <= 0)
            {
                return false;
            }

            src.filename = absFileName;

            // TIFFOpen gives a null pointer when the file cannot be opened.
            src.file = TIFFOpen(src.filename, "r");
            if (src.file == System.IntPtr.Zero)
            {
                MessageBox.Show(absFileName, "Unable to open tif image");
                Tools.log("Unable to open img " + absFileName);
                return false;
            }

            bool rgb = false;

            // Starting values that stand unless TIFFGetField fills the field.
            src.width = 0; src.height = 0; src.bpp = 1; src.rps = 1; src.pi = Photometrics.PALETTE;

            TIFFGetField(src.file, Tags.IMAGEWIDTH, ref src.width);
            TIFFGetField(src.file, Tags.IMAGELENGTH, ref src.height);
            TIFFGetField(src.file, Tags.BITSPERSAMPLE, ref src.bpp);
            TIFFGetField(src.file, Tags.ROWSPERSTRIP, ref src.rps);
            TIFFGetField(src.file, Tags.PHOTOMETRIC, ref src.pi);
            if (src.pi == Photometrics.RGB)
            {
                rgb = true;
            }

            // Decoded bytes per row; both row buffers are sized from this.
            src.scanlen = TIFFScanlineSize(src.file);

            src.compression = 0;
            TIFFGetField(src.file, Tags.COMPRESSION, ref src.compression);
            // Compression 1 means none; a compressed image with several rows per strip is marked
            // non-random so skipped rows get decoded in order below.
            if (src.compression > 1 && src.rps > 1)
                src.random = false;
            else
                src.random = true;

            src.c0 = (int)(fr.left * src.width);
            src.r0 = (int)(fr.top * src.height);
            int same = (int)(fr.right * src.width); src.w = same - src.c0;
            same = (int)(fr.bottom * src.height); src.h = same - src.r0;

            byte tmp;

            // Source rows per destination row; 300 cropped rows over 100 destination rows gives
            // zoom 3.
            float zoom = (float)src.h / destRect.height;

            // setupBitmap sets src.bpp to 24 for RGB, so the bpp test below sees the DIB depth.
            GDI.BITMAPINFO bitmapinfo = setupBitmap(ref src);
            if (bitmapinfo == null)
            {
                TIFFClose(src.file);
                Tools.log("Error drawing tif:" + absFileName);
                return false;
            }

            byte[] lastLine = new byte[src.scanlen];
            byte[] currentLine = new byte[src.scanlen];
            int cached = -1;

            if (src.bpp == 1)
            {
                GDI.SetStretchBltMode(hdc, GDI.StretchBltMode.BLACKONWHITE);
            }
            else
            {
                GDI.SetStretchBltMode(hdc, GDI.StretchBltMode.COLORONCOLOR);
            }

            bool readFailed = false;
            // Top to bottom, so source rows only rise, which sequential decoding of compressed
            // strips relies on.
            for (int i = 0; i < destRect.height; ++i)
            {
                int realRow = (int)(src.r0 + zoom * i);
                if (realRow < src.height)
                {
                    //reading one by one is more efficient
                    if (!src.random && realRow > cached + 1 && realRow % src.rps != 0)
                    {
                        // Decodes each row from the one after the last read up to the target; with
                        // rps 8, cached 3 and realRow 6, rows 4 and 5 are read first, while a
                        // strip-start target such as 8 skips this.
                        for (int num = cached + 1; num < realRow; ++num)
                        {
                            if (TIFFReadScanline(src.file, currentLine, (uint)num, 0) != 1)
                            {
                                Tools.log("Error reading Tif scanline:" + absFileName);
                                readFailed = true;
                                break;
                            }
                        }
                        if (readFailed)
                            break;
                    }

                    // lastLine already holds this row decoded and byte-swapped.
                    if (cached == realRow)
                    {
                        System.Array.Copy(lastLine, currentLine, lastLine.Length);
                    }
                    else if (TIFFReadScanline(src.file, currentLine, (uint)realRow, 0) != 1)
                    {
                        Tools.log("Error reading Tif scanline(2):" + absFileName);
                        readFailed = true;
                        break;
                    }

                    // TIFF stores RGB samples red first while a 24-bit DIB wants blue first, so
                    // bytes 0 and 2 of each triple swap; a row copied from lastLine was saved
                    // after its swap, so it is left alone.
                    if (rgb && realRow != cached)
                    {
                        for (int num = 0; num < src.scanlen; num += 3)
                        {
                            tmp = currentLine[num];
                            currentLine[num] = currentLine[num + 2];
                            currentLine[num + 2] = tmp;
                        }
                    }

                    // One-row strip: src.w pixels from column c0 stretched to the destination
                    // width.
                    same = (int)GDI.StretchDIBits(
                            hdc,
                            destRect.left,
                            i + destRect.top,
                            destRect.width,
                            1,
                            src.c0,
                            0,
                            src.w,
                            1,
                            currentLine,
                            bitmapinfo,
                            0,
                            (uint)GDI.rasterOpCode.SRCCOPY);

                    cached = realRow;
                    // lastLine only matters when rows can repeat, which needs zoom below 1.
                    if (zoom <= 1)
                        System.Array.Copy(currentLine, lastLine, lastLine.Length);
                }
            }

            TIFFClose(src.file);

            return !readFailed;
        }

        /// <summary>
        /// Takes src by ref because RGB images get bpp set to 24, one 24-bit pixel each; returns
        /// null for depths without a DIB layout.
        /// </summary>
        private static GDI.BITMAPINFO setupBitmap(ref tifsrc_struct src)
        {
            GDI.BITMAPINFO bitmapinfo = new GDI.BITMAPINFO();
            int num;
            int ncolors;

            if (src.pi == Photometrics.RGB)
                src.bpp = 24;

            switch (src.bpp)
            {
                case 1: ncolors = 2; break;
                case 2: ncolors = 4; break;
                case 4: ncolors = 16; break;
                case 8: ncolors = 256; break;
                case 24: case 32: ncolors = 0; break;
                default: return null;
            }

            bitmapinfo.bmiHeader.biSize = 40;
            bitmapinfo.bmiHeader.biWidth = src.width;
            bitmapinfo.bmiHeader.biHeight = 1;
            bitmapinfo.bmiHeader.biPlanes = 1;
            bitmapinfo.bmiHeader.biBitCount = src.bpp;
            bitmapinfo.bmiHeader.biCompression = 0;
            bitmapinfo.bmiHeader.biSizeImage = src.width;
            bitmapinfo.bmiHeader.biXPelsPerMeter = 72;
            bitmapinfo.bmiHeader.biYPelsPerMeter = 72;
            bitmapinfo.bmiHeader.biClrUsed = ncolors;
            bitmapinfo.bmiHeader.biClrImportant = 0;

            // RGB and 32-bit images need no palette.
            if (ncolors < 2) return bitmapinfo;

            switch (src.pi)
            {
                // White-is-zero: index 0 is white and the top index black, so the ramp is written
                // from the top entry down; with 4 colors, entries 3, 2, 1 get 0, 85, 170.
                case Photometrics.GRAYWHITE:
                    for (num = 0; num < ncolors - 1; ++num)
                    {
                        int tmp = 256 * num / (ncolors - 1);
                        bitmapinfo.bmiColorTable[(ncolors - 1 - num) * 4] = (byte)tmp;
                        bitmapinfo.bmiColorTable[(ncolors - 1 - num) * 4 + 1] = (byte)tmp;
                        bitmapinfo.bmiColorTable[(ncolors - 1 - num) * 4 + 2] = (byte)tmp;
                        bitmapinfo.bmiColorTable[(ncolors - 1 - num) * 4 + 3] = 0;
                    }
                    // The loop stops one short because 256 * (ncolors - 1) / (ncolors - 1) is 256,
                    // which wraps to 0 as a byte; the white entry is set here instead.
                    bitmapinfo.bmiColorTable[0] =
                        bitmapinfo.bmiColorTable[1] =
                        bitmapinfo.bmiColorTable[2] = 255;
                    bitmapinfo.bmiColorTable[3] = 0; //not necessary
                    break;
                // Black-is-zero: the ramp rises with the index, e.g. with 256 colors entry 128
                // gets 128, and the last entry is set to 255 after the loop for the same byte-wrap
                // reason.
                case Photometrics.GRAYBLACK:
                    for (num = 0; num < ncolors - 1; ++num)
                    {
                        int tmp = 256 * num / (ncolors - 1);
                        bitmapinfo.bmiColorTable[num * 4] = (byte)tmp;
                        bitmapinfo.bmiColorTable[num * 4 + 1] = (byte)tmp;
                        bitmapinfo.bmiColorTable[num * 4 + 2] = (byte)tmp;
                        bitmapinfo.bmiColorTable[num * 4 + 3] = (byte)tmp;
                    }
                    bitmapinfo.bmiColorTable[(ncolors - 1) * 4] =
                        bitmapinfo.bmiColorTable[(ncolors - 1) * 4 + 1] =
                        bitmapinfo.bmiColorTable[(ncolors - 1) * 4 + 2] = 255;
                    bitmapinfo.bmiColorTable[(ncolors - 1) * 4 + 3] = 0; //not necessary
                    break;
                // libtiff's color map holds 16-bit channel values; shifting right by 8 keeps the
                // high byte, e.g. 0xFF00 becomes 255, stored in blue, green, red order.
                case Photometrics.PALETTE:
                    ushort[] red = new ushort[ncolors];
                    ushort[] green = new ushort[ncolors];
                    ushort[] blue = new ushort[ncolors];
                    TIFFGetField(src.file, Tags.COLORMAP, ref red, ref green, ref blue);
                    for (num = 0; num < ncolors; num++)
                    {
                        bitmapinfo.bmiColorTable[num * 4] = (byte)(blue[num] >> 8);
                        bitmapinfo.bmiColorTable[num * 4 + 1] = (byte)(green[num] >> 8);
                        bitmapinfo.bmiColorTable[num * 4 + 2] = (byte)(red[num] >> 8);
                        bitmapinfo.bmiColorTable[num * 4 + 3] = 0;
                    }
                    break;
            }
            return bitmapinfo;
        }
    }
}
