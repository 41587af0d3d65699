/*
 * Lists the device interfaces of one interface class through Windows SetupAPI and returns each
 * interface's device path as a DeviceInformation. RetrieveUSBDevices opens a device information
 * set and walks it by member index. For each interface it enumerates the entry, asks for the
 * detail size, fetches the detail into a byte buffer, drops the buffer's four-byte header and
 * decodes the rest as ASCII. The set is destroyed when enumeration stops. The kernel32 imports,
 * the control code and DeviceHandle serve code that holds a device handle; this class never opens
 * or closes that handle itself.
 */
#region USING DIRECTIVES

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

using DORRELIO.GPS.Core.Interfaces;
using DORRELIO.GPS.Core.Objects;
using DORRELIO.GPS.Core.Exceptions;

#endregion

namespace DORRELIO.GPS.Core
{
    /// <summary>
    /// Summary description for USBDevice.
    /// </summary>
    public class USBDevice
    {
        // Constants Definition
        //
        public const uint DIGCF_PRESENT = 2;
        public const uint DIGCF_INTERFACE_DEVICE = 16;
        public const uint FILE_DEVICE_UNKNOWN = 34;
        public const uint FILE_ANY_ACCESS = 0;
        public const int FILE_FLAG_OVERLAPPED = 1073741824;
        public const int DIGCF_DEVICEINTERFACE = 16;

        /// <summary>
        /// Raw handle read and written only through DeviceHandle. Nothing in this class assigns or
        /// releases it, so its lifetime belongs to whatever code sets it.
        /// </summary>
        private IntPtr DEVICE_FILE_HANDLE;

        /// <summary>
        /// Built once per instance by CTL_CODE from device type 34, function 0x850, the buffered
        /// method and any access, giving 0x222140 (see CTL_CODE).
        /// </summary>
        public readonly uint IOCTL_ASYNC_IN = CTL_CODE(FILE_DEVICE_UNKNOWN, 0x850, (uint)FileMethod.BUFFERED, FILE_ANY_ACCESS);

        //
        // Type Declaration
        //
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public class SP_DEVINFO_DATA
        {
            /// <summary>
            /// Must hold Marshal.SizeOf of this class before it goes to
            /// SetupDiGetDeviceInterfaceDetail; RetrieveUSBDevices sets it on every pass.
            /// </summary>
            public int              cbSize;
            public Guid             ClassGuid;
            public uint             DevInst;
            public uint             Reserved;
        }

        /// <summary>
        /// These records are classes with sequential, one-byte-packed layout, so the imports
        /// receive a pointer to each instance.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public class SP_DEVICE_INTERFACE_DATA
        {
            public int              cbSize;
            public Guid             InterfaceClassGuid;
            public uint             Flags;
            public uint             Reserved;
        }

        /// <summary>
        /// Passed as the overlapped argument of the ReadFile, WriteFile and DeviceIoControl
        /// imports; hEvent is pointer-sized while the other fields are 32-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]  
        public class OVERLAPPED
        {  
            public uint Internal;  
            public uint InternalHigh;  
            public uint Offset;  
            public uint OffsetHigh;  
            public IntPtr hEvent;
        }

        public const int ASYNC_DATA_SIZE = 64;
        /// <summary>
        /// Handle value -1, which CreateFile returns on failure, kept for comparing against handles
        /// such as DeviceHandle.
        /// </summary>
        public static IntPtr INVALID_HANDLE = new IntPtr(-1);

        //
        // Kernel Function Declaration
        //
        [DllImport("setupapi.dll", SetLastError=true)]
        		public static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, uint Enumerator, IntPtr hwndParent, uint Flags);
		
		/// <summary>
		/// Fills DevInterfaceData for the interface at MemberIndex and returns false once
		/// MemberIndex runs past the last interface, which ends the loop in RetrieveUSBDevices.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError=true)]
		public static extern bool SetupDiEnumDeviceInterfaces(IntPtr DeviceInfoList, uint DeviceInfoData, ref Guid InterfaceClassGuid, uint MemberIndex, SP_DEVICE_INTERFACE_DATA DevInterfaceData);

		/// <summary>
		/// Called twice per interface: first with a null buffer to learn RequiredSize, then with a
		/// buffer of that size to receive the detail bytes.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError=true)]
		public static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr DeviceInfoSet, SP_DEVICE_INTERFACE_DATA DevInterfaceData, byte [] DetailData, uint DataSize, ref uint RequiredSize, SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", SetLastError=true)]
        		public static extern bool SetupDiDestroyDeviceInfoList (IntPtr DeviceInfoSet);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern bool ReadFile(IntPtr hFile, byte[] buf , uint numberOfBytesToRead, ref uint numberOfBytesRed, OVERLAPPED overlapped);
		
		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern bool WriteFile(IntPtr hFile, byte[] buf, uint numberOfBytesToWrite, ref uint numberOfBytesWritten, OVERLAPPED overlapped);
		
		/// <summary>
		/// Takes the file name as raw bytes rather than a string, so no string marshaling is
		/// applied to it.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
        public static extern IntPtr CreateFile(byte[] filename, [MarshalAs(UnmanagedType.U4)] FileAccess fAccess, [MarshalAs(UnmanagedType.U4)] FileShare fShare, int securityAttributes, [MarshalAs(UnmanagedType.U4)] FileMode fMode, int flags, IntPtr template);

		[DllImport("kernel32.dll", SetLastError=true)]
        public static extern bool CloseHandle(IntPtr hObject);

		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern bool DeviceIoControl(IntPtr hDevice, uint IoControlCode, byte [] InBuffer, uint InBufSize, byte [] OutBuffer, uint OutBufSize, ref uint BytesReturned, OVERLAPPED OverLapped);

        /// <summary>
        /// Packs a control code: device type from bit 16 up, access at bit 14, function at bit 2
        /// and method in the low bits. Example: type 34 (0x22), access 0, function 0x850 and method
        /// 0 give 0x220000 | 0x2140 = 0x222140. No field is masked, so an oversized function or
        /// access spills into the neighbouring bits.
        /// </summary>
        private static uint CTL_CODE(uint deviceType, uint function, uint method, uint access)
        {
            uint val = (uint)((deviceType << 16) | ((uint)access << 14) | ((uint)function << 2) | ((uint)method));
            return val;
        }

        /// <summary>
        /// Transfer method held in the low two bits of a control code; only BUFFERED is used here.
        /// </summary>
        private enum FileMethod
        {
            BUFFERED = 0,
            IN_DIRECT = 1,
            OUT_DIRECT = 2,
            NEITHER = 3
        }

        /// <summary>
        /// Returns one DeviceInformation per interface whose detail is read. The list is empty if
        /// the first enumeration fails. Any failure, including a detail failure on a single
        /// interface, stops the walk and returns what was collected so far.
        /// </summary>
        public IList<DeviceInformation> RetrieveUSBDevices(Guid classFilter)
        {
            IList<DeviceInformation> deviceList = new List<DeviceInformation>();
            DeviceInformation info = new DeviceInformation();
            IntPtr    hardwareDeviceInfo = IntPtr.Zero;
            SP_DEVICE_INTERFACE_DATA    deviceInterfaceData = new SP_DEVICE_INTERFACE_DATA();
            SP_DEVINFO_DATA deviceInfoData = new SP_DEVINFO_DATA();
            uint        memberIndex = 0;
            bool success = true;
            uint requiredSize = 0;
            byte[] deviceInterfaceDetailDataBuffer = null;

            // DIGCF_PRESENT with DIGCF_DEVICEINTERFACE asks only for devices attached now,
            // selected by the interface class in classFilter. The set must be freed with
            // SetupDiDestroyDeviceInfoList, which both exits from the loop below do.
            hardwareDeviceInfo = SetupDiGetClassDevs(ref classFilter, 0, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
            memberIndex = 0;

            while (success)
            {
                // Reset on every pass because SetupAPI checks cbSize before it fills the record.
                deviceInterfaceData.cbSize = Marshal.SizeOf(deviceInterfaceData);
                success = SetupDiEnumDeviceInterfaces(hardwareDeviceInfo, 0, ref classFilter, memberIndex, deviceInterfaceData);
                if (!success)
                {
                    SetupDiDestroyDeviceInfoList(hardwareDeviceInfo);
                    break;
                }
                
                // *** THIS CALL WILL FAIL BUT WILL RETURN A REQUIREDSIZE.
                SetupDiGetDeviceInterfaceDetail(hardwareDeviceInfo, deviceInterfaceData, null, 0, ref requiredSize, null);
                // The buffer takes exactly the size the probing call reported, for example 60
                // bytes.
                deviceInterfaceDetailDataBuffer = new byte[requiredSize];
                deviceInterfaceDetailDataBuffer[0] = 5;

                deviceInfoData.cbSize = Marshal.SizeOf(deviceInfoData);

                // Fills the buffer and deviceInfoData. requiredSize is passed by ref and may be
                // rewritten, and the rest of this pass uses its final value.
                success = SetupDiGetDeviceInterfaceDetail(hardwareDeviceInfo, deviceInterfaceData, deviceInterfaceDetailDataBuffer, requiredSize, ref requiredSize, deviceInfoData);
                if (!success)
                {
                    SetupDiDestroyDeviceInfoList(hardwareDeviceInfo);
                    break;
                }

                int i;
                // Shifts every byte left by four to drop the record's leading size field, so the
                // path starts at offset 0; with requiredSize 60, bytes 4..59 move to 0..55.
                for (i = 0; i < (requiredSize - 4); i++)
                {
                    deviceInterfaceDetailDataBuffer[i] = deviceInterfaceDetailDataBuffer[i + 4];
                }

                // Decodes only the shifted part, which is bytes 0..55 when requiredSize is 60.
                string deviceInfo = System.Text.Encoding.ASCII.GetString(deviceInterfaceDetailDataBuffer, 0, (int)requiredSize - 4);

                // The member index becomes the ID, so IDs run 0, 1, 2 in enumeration order with no
                // gaps, since any failure ends the loop.
                info = new DeviceInformation(deviceInfo, memberIndex);
                deviceList.Add(info);

                memberIndex++;
            }
            return deviceList;
        }

        /// <summary>
        /// Passes the zeroed Guid to RetrieveUSBDevices(Guid) and returns that list unchanged.
        /// </summary>
        public IList<DeviceInformation> RetrieveUSBDevices()
        {
            // initialize all guid bytes to zero.
            Guid classFilter = Guid.Empty;
 
            return RetrieveUSBDevices(classFilter);
        }
        
        /// <summary>
        /// Plain get and set with no validation; setting a new value does not close the handle held
        /// before.
        /// </summary>
        public IntPtr DeviceHandle
        {
            get { return DEVICE_FILE_HANDLE; }
            set { DEVICE_FILE_HANDLE = value; }
            
        }

        
    }
}
