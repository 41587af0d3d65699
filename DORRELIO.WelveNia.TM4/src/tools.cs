/*
 * Writes binary fields: an int with its bytes reversed, and a string cut and zero-padded to a
 * fixed width.
 */
using System;
using System.IO;

namespace DORRELIO.WelveNia.TM4 {
    internal class tools {
        /// <summary>
        /// 将整数写入到网络字节序
        /// </summary>
        /// <param name="f">BinaryWriter</param>
        /// <param name="le">要写入的数</param>
        public static void writeBigEndian(BinaryWriter f, int le) {
            byte[] lb = BitConverter.GetBytes(le);
            // GetBytes follows host byte order; on a little-endian host, 0x01020304 is written as
            // 01 02 03 04.
            System.Array.Reverse(lb);
            f.Write(lb);
        }

        /// <summary>
        /// 写入\0结尾的字符串
        /// </summary>
        /// <param name="writer">目标流</param>
        /// <param name="str">源字符串</param>
        /// <param name="writeLen">写入长度</param>
        public static bool writeNTS(System.IO.BinaryWriter writer, string str, int writeLen) {
            int slen = str.Length;
            // A width below one writes nothing and returns false.
            if (writeLen < 1) {
                return false;
            }
            // Cutting to writeLen - 1 keeps room for at least one zero; writeLen 5 with "hello"
            // writes "hell" plus one zero byte.
            if (writeLen <= slen) {
                str = str.Substring(0, writeLen - 1);
            }
            writer.Write(str.ToCharArray());
            writeLen -= str.Length;
            byte[] zero = new byte[writeLen];
            writer.Write(zero); //write zeros util
            return true;
        }
    }
}
