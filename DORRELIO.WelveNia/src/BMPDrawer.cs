/*
 * Draws a cropped, scaled part of an uncompressed BMP file onto a GDI device context one
 * destination row at a time. draw opens the file and has the nested struct parse the headers and
 * work out the padded row length. It checks those values, then builds a one-row BITMAPINFO with
 * setupBitmap, which also loads the palette. Each destination row is mapped to a source row, which
 * is read straight from the file by offset and stretched across the destination width by
 * StretchDIBits. The reader is closed before each return that follows a successful open.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DORRELIO.WelveNia
{
    public class BMPDrawer
    {
        /// <summary>
        /// Per-call parsing state: header values, the padded byte length of one row (scanlen), and
        /// the source crop as first row r0, first column c0 and size w by h in source pixels.
        /// </summary>
        private struct bmpsrc_struct
        {
            public string filename;
            public System.IO.BinaryReader file;
            public int colorTableOffset;
            public int width;
            public int height;
            public short bpp;
            public int bitoffset;

            public int scanlen;

            public int r0;
            public int c0;
            public int w;
            public int h;

            public int compression;

            /// <summary>
            /// Reads header fields in file order from the start of the stream, so it must run
            /// before anything else reads the file; a truncated file makes the reader throw, and
            /// draw closes it and passes the exception on.
            /// </summary>
            public void readHeaders()
            {
                //skip the initial "BM"
                file.
                ReadBytes(10);
                // The signature, file size and reserved fields are behind us, so this is the pixel
                // data offset.
                bitoffset = file.ReadInt32();
                // The info header's size field plus the 14-byte file header gives where the
                // palette starts, right after the info header.
                colorTableOffset = file.ReadInt32() + 14;
                width = file.ReadInt32();
                height = file.ReadInt32();
                // Skips the plane count.
                file.ReadInt16();
                bpp = file.ReadInt16();
                compression = file.ReadInt32();
                // Nothing after the compression field is used.
                file.ReadBytes(10);
                // the scanlines are padded to 32 bits
                long bits = (long)width * bpp;
                // Worked example: width 10 at 24 bpp is 240 bits, rem 16, rounded up to 256 bits,
                // so scanlen is 32 bytes; zero or negative sizes, or a length past int.MaxValue,
                // give 0, which draw rejects.
                long rem = bits % 32;
                if (rem > 0)
                {
                    bits += 32 - rem;
                }
                bits /= 8;
                scanlen = (bits > 0 && bits <= int.MaxValue) ? (int)bits : 0;
            }
        }

        /// <summary>
        /// Returns false on an empty destination (before opening the file), an open failure,
        /// compression, bad sizes, an unsupported depth or a short scanline read; otherwise true.
        /// </summary>
        public static bool draw(string absFileName, System.IntPtr hdc, SRect destRect, FRect fr)
        {
            bmpsrc_struct src;
            src = new bmpsrc_struct();
            // Vertical fractions arrive counted from the bottom; flipping them gives top-down
            // rows, e.g. top 1, bottom 0 becomes rows 0 to height, the whole image.
            fr.top = 1 - fr.top;
            fr.bottom = 1 - fr.bottom;

            if (destRect.width <= 0 || destRect.height <= 0)
            {
                return false;
            }

            src.filename = absFileName;
            try
            {
                src.file = new BinaryReader(File.OpenRead(absFileName));
            }
            catch (Exception ex)
            {
                MessageBox.Show(absFileName, "Unable to open bmp image: " + ex.Message);
                return false;
            }

            try
            {
                src.readHeaders();
            }
            catch
            {
                src.file.Close();
                throw;
            }

            if (src.compression != 0)
            {
                MessageBox.Show("Only uncompress bmp images are supported");
                src.file.Close();
                return false;
            }

            // Rejects widths and row lengths the reads below cannot use, including a single row
            // longer than the whole file.
            if (src.width <= 0 || src.scanlen <= 0 || src.scanlen > src.file.BaseStream.Length)
            {
                src.file.Close();
                Tools.log("Error drawing bmp:" + absFileName);
                return false;
            }

            // Crop in source pixels: with width 400, left 0.25 and right 0.75, c0 is 100 and w is
            // 200.
            src.c0 = (int)(fr.left * src.width);
            src.r0 = (int)(fr.top * src.height);
            int same = (int)(fr.right * src.width); src.w = same - src.c0;
            same = (int)(fr.bottom * src.height); src.h = same - src.r0;

            // Source rows per destination row: 200 cropped rows into 100 destination rows gives
            // zoom 2, so destination row i shows source row r0 + 2i.
            float zoom = (float)src.h / destRect.height;

            GDI.BITMAPINFO bitmapinfo;
            try
            {
                bitmapinfo = setupBitmap(ref src);
            }
            catch
            {
                src.file.Close();
                throw;
            }
            // setupBitmap gives null for depths it has no DIB layout for, such as 16.
            if (bitmapinfo == null)
            {
                src.file.Close();
                Tools.log("Error drawing bmp:" + absFileName);
                return false;
            }

            byte[] lastLine = new byte[src.scanlen];
            byte[] currentLine = new byte[src.scanlen];
            int cached = -1;

            // BLACKONWHITE keeps black pixels when GDI shrinks a monochrome row; COLORONCOLOR
            // drops eliminated pixels for other depths.
            if (src.bpp == 1)
            {
                GDI.SetStretchBltMode(hdc, GDI.StretchBltMode.BLACKONWHITE);
            }
            else
            {
                GDI.SetStretchBltMode(hdc, GDI.StretchBltMode.COLORONCOLOR);
            }

            int i, y;
            bool readFailed = false;
            // Walks destination rows bottom to top, so file offsets grow and seeks mostly move
            // forward.
            for (i = destRect.height - 1; i >= 0; --i)
            {
                y = (int)(src.r0 + zoom * i);
                // Destination rows mapped past the last source row are left undrawn.
                if (y < src.height)
                {
                    // A row can only repeat when zoom is below 1, which is also the only case
                    // where lastLine is kept current.
                    if (y == cached)
                    {
                        System.Array.Copy(lastLine, currentLine, lastLine.Length);
                    }
                    else
                    {
                        // Rows are stored bottom-up, so top-down row y sits at index height - y -
                        // 1 after the pixel data offset; with height 100, y 0 is the last stored
                        // row.
                        src.file.BaseStream.Seek(
                                        src.bitoffset + (long)src.scanlen *
                                        (src.height - y - 1),
                                        SeekOrigin.Begin);
                        byte[] line = src.file.ReadBytes(src.scanlen);
                        // A short read means the file ends early; the loop stops with earlier rows
                        // already drawn and draw returns false.
                        if (line.Length < src.scanlen)
                        {
                            Tools.log("Error reading bmp scanline:" + absFileName);
                            readFailed = true;
                            break;
                        }
                        currentLine = line;
                    }

                    // Draws a one-pixel-high strip: src.w pixels from column c0 of the single-row
                    // DIB stretched to the destination width, leaving horizontal scaling to GDI.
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

                    cached = y;
                    // With zoom of 1 or more consecutive rows always differ, so the copy is
                    // skipped.
                    if (zoom <= 1)
                        System.Array.Copy(currentLine, lastLine, lastLine.Length);
                }
            }

            src.file.Close();

            return !readFailed;
        }

        /// <summary>
        /// Describes a single row of src, as each StretchDIBits call passes one scanline; moves the
        /// stream position, which the row loop reseeks anyway.
        /// </summary>
        private static GDI.BITMAPINFO setupBitmap(ref bmpsrc_struct src)
        {
            GDI.BITMAPINFO bitmapinfo = new GDI.BITMAPINFO();

            int num;
            int ncolors;
            switch (src.bpp)
            {
                case 1: ncolors = 2; break;
                case 2: ncolors = 4; break;
                case 4: ncolors = 16; break;
                case 8: ncolors = 256; break;
                // 24 and 32 bpp pixels carry their own colors, so no palette is loaded.
                case 24: case 32: ncolors = 0; break;
                default: return null;
            }
            bitmapinfo.bmiHeader.biSize = 40;
            bitmapinfo.bmiHeader.biWidth = src.width;
            bitmapinfo.bmiHeader.biHeight = 1;
            bitmapinfo.bmiHeader.biPlanes = 1;
            bitmapinfo.bmiHeader.biBitCount = src.bpp;
            bitmapinfo.bmiHeader.biCompression = 0;
            bitmapinfo.bmiHeader.biSizeImage = 0;
            bitmapinfo.bmiHeader.biXPelsPerMeter = 72;
            bitmapinfo.bmiHeader.biYPelsPerMeter = 72;
            bitmapinfo.bmiHeader.biClrUsed = ncolors;
            bitmapinfo.bmiHeader.biClrImportant = 0;

            if (ncolors < 2) return bitmapinfo;

            // The file's 4-byte palette entries already match the DIB color table layout, so
            // ncolors entries are copied byte for byte.
            src.file.BaseStream.Seek(src.colorTableOffset, SeekOrigin.Begin);
            // just copy the colors
            for (num = 0; num < ncolors; num++)
            {
                bitmapinfo.bmiColorTable[num * 4] = src.file.ReadByte();
                bitmapinfo.bmiColorTable[num * 4 + 1] = src.file.ReadByte();
                bitmapinfo.bmiColorTable[num * 4 + 2] = src.file.ReadByte();
                bitmapinfo.bmiColorTable[num * 4 + 3] = src.file.ReadByte();
            }

            return bitmapinfo;
        }
    }
}
