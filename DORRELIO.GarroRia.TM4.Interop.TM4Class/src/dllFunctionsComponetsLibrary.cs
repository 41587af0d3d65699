/*
 * Declares two fixed-layout records that the interop marshaler copies into flat unmanaged memory
 * when members of this partial class pass them to native code. Every string is an inline buffer of
 * fixed size with one byte per character under the default ANSI character set, and every number
 * sits at a fixed byte offset, so the byte layout, not the C# names, is the contract with the
 * native side. With 4-byte packing the layer record takes 2572 bytes and the link record 260
 * bytes. Both types are private, so only members of dllFunctions can build and pass them, and
 * nothing here checks counts, ranges or lengths before marshaling.
 */
namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
    using System.Runtime.InteropServices;

    public partial class dllFunctions
    {
        /// <summary>
        /// Sequential layout keeps declaration order and Pack=4 caps alignment at 4 bytes, so the
        /// offsets traced below hold only while no field is added, removed, reordered or resized;
        /// one more character in any SizeConst shifts every later field away from where the native
        /// reader expects it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtAppendLayer
        {
            /// <summary>
            /// Bytes 0 to 3; the record gives it no range or default, so a default-constructed
            /// struct carries zero here.
            /// </summary>
            public int actionType;
            /// <summary>
            /// Bytes 4 to 35; ByValTStr copies at most SizeConst minus one characters and then a
            /// terminator, so a 40-character layer name arrives as its first 31 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
            public string layerName;
            /// <summary>
            /// Bytes 36 to 163, so at most 127 characters of the path survive; a longer path is
            /// cut, not rejected.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x80)]
            public string pathFile;
            /// <summary>
            /// Offset 164 is already 4-aligned, so no padding comes before it. The struct always
            /// carries all one hundred name and length slots whatever this count says, and nothing
            /// here keeps the two in step.
            /// </summary>
            public int fieldCount;
            /// <summary>
            /// The hundred name slots start at offset 168 and take 20 bytes each, so fieldNameN
            /// starts at 168 + 20*N, for example fieldName10 at 368; each holds at most 19
            /// characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName0;
            /// <summary>
            /// Because the slots are separate fields, each one is its own inline fixed buffer, and
            /// a slot left unset still takes up its 20 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName3;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName4;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName5;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName6;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName7;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName8;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName9;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName10;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName11;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName12;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName13;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName14;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName15;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName16;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName17;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName18;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName19;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName20;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName21;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName22;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName23;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName24;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName25;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName26;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName27;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName28;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName29;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName30;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName31;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName32;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName33;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName34;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName35;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName36;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName37;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName38;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName39;
            /// <summary>
            /// fieldName40 starts at 168 + 800 = 968; the offsets climb evenly because 20 is a
            /// multiple of 4, so no padding falls between slots.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName40;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName41;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName42;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName43;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName44;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName45;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName46;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName47;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName48;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName49;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName50;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName51;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName52;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName53;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName54;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName55;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName56;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName57;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName58;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName59;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName60;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName61;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName62;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName63;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName64;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName65;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName66;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName67;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName68;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName69;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName70;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName71;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName72;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName73;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName74;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName75;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName76;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName77;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName78;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName79;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName80;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName81;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName82;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName83;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName84;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName85;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName86;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName87;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName88;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName89;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName90;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName91;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName92;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName93;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName94;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName95;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName96;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName97;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName98;
            /// <summary>
            /// The last name slot covers bytes 2148 to 2167 (168 + 2000 - 1), so the length block
            /// that follows starts at 2168, again 4-aligned.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
            public string fieldName99;
            /// <summary>
            /// The lengths form their own block after all hundred names rather than sitting beside
            /// each name, so fieldLengthN is at 2168 + 2*N: fieldLength0 at 2168, fieldLength1 at
            /// 2170.
            /// </summary>
            public short fieldLength0;
            /// <summary>
            /// Two-byte shorts pack with no gaps because their alignment is below the pack limit; a
            /// length above 32767 has to be cast to fit and then wraps to a negative number.
            /// </summary>
            public short fieldLength1;
            public short fieldLength2;
            public short fieldLength3;
            public short fieldLength4;
            public short fieldLength5;
            public short fieldLength6;
            public short fieldLength7;
            public short fieldLength8;
            public short fieldLength9;
            public short fieldLength10;
            public short fieldLength11;
            public short fieldLength12;
            public short fieldLength13;
            public short fieldLength14;
            public short fieldLength15;
            public short fieldLength16;
            public short fieldLength17;
            public short fieldLength18;
            public short fieldLength19;
            public short fieldLength20;
            public short fieldLength21;
            public short fieldLength22;
            public short fieldLength23;
            public short fieldLength24;
            public short fieldLength25;
            public short fieldLength26;
            public short fieldLength27;
            public short fieldLength28;
            public short fieldLength29;
            public short fieldLength30;
            public short fieldLength31;
            public short fieldLength32;
            public short fieldLength33;
            public short fieldLength34;
            public short fieldLength35;
            public short fieldLength36;
            public short fieldLength37;
            public short fieldLength38;
            public short fieldLength39;
            /// <summary>
            /// fieldLength40 is at 2168 + 80 = 2248.
            /// </summary>
            public short fieldLength40;
            public short fieldLength41;
            public short fieldLength42;
            public short fieldLength43;
            public short fieldLength44;
            public short fieldLength45;
            public short fieldLength46;
            public short fieldLength47;
            public short fieldLength48;
            public short fieldLength49;
            public short fieldLength50;
            public short fieldLength51;
            public short fieldLength52;
            public short fieldLength53;
            public short fieldLength54;
            public short fieldLength55;
            public short fieldLength56;
            public short fieldLength57;
            public short fieldLength58;
            public short fieldLength59;
            public short fieldLength60;
            public short fieldLength61;
            public short fieldLength62;
            public short fieldLength63;
            public short fieldLength64;
            public short fieldLength65;
            public short fieldLength66;
            public short fieldLength67;
            public short fieldLength68;
            public short fieldLength69;
            public short fieldLength70;
            public short fieldLength71;
            public short fieldLength72;
            public short fieldLength73;
            public short fieldLength74;
            public short fieldLength75;
            public short fieldLength76;
            public short fieldLength77;
            public short fieldLength78;
            public short fieldLength79;
            public short fieldLength80;
            public short fieldLength81;
            public short fieldLength82;
            public short fieldLength83;
            public short fieldLength84;
            public short fieldLength85;
            public short fieldLength86;
            public short fieldLength87;
            public short fieldLength88;
            public short fieldLength89;
            public short fieldLength90;
            public short fieldLength91;
            public short fieldLength92;
            public short fieldLength93;
            public short fieldLength94;
            public short fieldLength95;
            public short fieldLength96;
            public short fieldLength97;
            public short fieldLength98;
            /// <summary>
            /// The last length covers bytes 2366 and 2367, closing the 200-byte block at 2368.
            /// </summary>
            public short fieldLength99;
            /// <summary>
            /// Bytes 2368 to 2567, which no field of this record reads or writes; its size still
            /// decides where layerNumber lands.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=200)]
            public string future;
            /// <summary>
            /// Offset 2568, which makes the total 2572 bytes; as the last field it moves whenever
            /// any size above it changes.
            /// </summary>
            public int layerNumber;
        }

        /// <summary>
        /// Here Pack=4 matters most: it lets the two doubles start at offset 12, whereas natural
        /// 8-byte alignment would move them to 16 and shift every later offset as well as the total
        /// size of 260 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        private struct udtAppendLink
        {
            /// <summary>
            /// Bytes 0 to 3; it shares its name with the last field of the layer record, but
            /// nothing here ties the two values together.
            /// </summary>
            public int layerNumber;
            /// <summary>
            /// A single byte at offset 4, so only values 0 to 255 fit.
            /// </summary>
            public byte entityType;
            /// <summary>
            /// A 3-byte buffer at bytes 5 to 7 that fills the gap after entityType, so entitySize
            /// starts at offset 8; it can carry at most 2 characters and a terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
            public string unused1;
            /// <summary>
            /// Bytes 8 to 11, 4-aligned directly after the filler.
            /// </summary>
            public int entitySize;
            /// <summary>
            /// An 8-byte double at bytes 12 to 19, placed there by the 4-byte pack rather than by
            /// natural 8-byte alignment; as floating point, whole numbers above 2^53 can no longer
            /// all be held exactly.
            /// </summary>
            public double entityNumber;
            /// <summary>
            /// Bytes 20 to 27, directly after entityNumber with no gap.
            /// </summary>
            public double nextEntityNumber;
            /// <summary>
            /// Bytes 28 to 31.
            /// </summary>
            public int featureNumber;
            /// <summary>
            /// Bytes 32 to 35; the record defines no named bits, so any meaning comes from the
            /// values callers put here.
            /// </summary>
            public int flags;
            /// <summary>
            /// Bytes 36 to 67, so at most 31 characters of the name, the same limit as layerName.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
            public string name;
            /// <summary>
            /// Bytes 68 to 259: a 192-byte buffer holding at most 191 characters of text; as the
            /// last field it sets the total size of 260 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0xc0)]
            public string command;
        }
    }
}
