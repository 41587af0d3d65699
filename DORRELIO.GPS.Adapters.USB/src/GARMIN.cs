/*
 * Drives a USB satellite receiver through Win32 SetupAPI enumeration and device I/O calls,
 * exposing it as an IGPSUnit and IConfigurable. Open loads GPSSettings and starts one background
 * reader thread. That thread finds the first interface of the configured class, opens it, sends
 * start-session, waits for session-started and asks for product information. The product reply
 * then triggers the command that starts position, velocity and time streaming, whose packets
 * become LocationFix objects. Raw buffers, fixes and a recomputed status are raised as events on
 * the reader thread; a zero handle means disconnected, and 3.5 seconds of silence closes the
 * handle so the loop reconnects.
 */
using System;
using DORRELIO.GPS.Core.Interfaces;
using DORRELIO.GPS.Core.Events;
using System.Threading;
using DORRELIO.GPS.Core.Objects;
using DORRELIO.GPS.Core;
using DORRELIO.GPS.Core.Exceptions;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using DORRELIO.Enterprise.Core.Configuration;
using System.Collections.Generic;

namespace DORRELIO.GPS.Adapters.USB
{
    /// <summary>
    /// Adapter class for interfacing with a USB Garmin GPS
    /// </summary>
    public class GARMIN : IGPSUnit, IConfigurable
    {
        #region "Class Constants"
        /// <summary>
        /// Size of every receive buffer; GetDataFromDevice drops interrupt chunks that would bring
        /// the total to this size or beyond.
        /// </summary>
        private const int MAXIMUM_PACKET_SIZE = 4096;
        /// <summary>
        /// Equal to the 12-byte header, so the reader loop only handles reads long enough to hold
        /// at least one packet header.
        /// </summary>
        private const int MINIMUM_DATAPACKET_SIZE = 12;
        /// <summary>
        /// Negative because TimedOut adds it to the current time: anything older than 3.5 seconds
        /// before now counts as timed out.
        /// </summary>
        private const double DEFAULT_TIMEOUT = -3.5;

        //Offsets for processing incoming packets
        private const int OFFSET_PACKET_TYPE = 0;
        /// <summary>
        /// Every packet starts with a 12-byte header: type byte at 0, 16-bit ID at 4, 32-bit
        /// little-endian data length at 8, with data from byte 12 onwards.
        /// </summary>
        private const int OFFSET_PACKET_ID = 4;
        private const int OFFSET_PACKET_DATALENGTH = 8;
        private const int OFFSET_PACKET_DATA = 12;

        //GPS Packet Lengths
        private const int PACKET_LENGTH_PROTOCOL = 12;
        /// <summary>
        /// Size of the application packets built here, a 12-byte header plus two data bytes; the
        /// same value serves as the byte offset of the software version in the product reply.
        /// </summary>
        private const int PACKET_LENGTH_APPLICATION = 14;
        private const int PACKET_LENGTH_COMMANDDATA = 2;

        //Garmin Packet type - Reception
        private const byte PACKET_TYPE_PROTOCOL = 0x00;
        private const byte PACKET_TYPE_APPLICATION = 0x14;

        //Protocol or Application layer packet identifeir
        private const byte COMMAND_PACKET_ID = 0x0A;

        //Garmin Command Packet - Send
        private const byte GARMIN_PVT_SEND_BEGIN = 0x31; //Tells Garmin unit to start Positioning, Velocitiy, and Time messages
        private const byte GARMIN_PVT_SEND_END = 0x32; //Tells Garmin unit to stop sending Positioning, Velocitiy, and Time messages

        //Garmin Packet ID's - Reception
        private const byte GARMIN_PVT_PACKET_ID = 0x33;
        /// <summary>
        /// Protocol-layer ID that GetDataFromDevice treats as the signal to switch from interrupt
        /// reads to bulk reads.
        /// </summary>
        private const byte GARMIN_DATA_AVAILABLE_PACKET_ID = 0x02;
        private const byte GARMIN_SESSION_START_PACKET_ID = 0x05;
        private const byte GARMIN_SESSION_STARTED_PACKET_ID = 0x06;
        private const byte GARMIN_POWEROFF_PACKET_ID = 0x08;
        private const byte GARMIN_SATELLITEDATA_PACKET_ID = 0x72;
        private const byte GARMIN_PRODUCTINFO_REQUEST_PACKET_ID = 0xFE;
        private const byte GARMIN_PRODUCTINFO_RESPONSE_PACKET_ID = 0xFF;

        //Garmin Command Definitions
        private const int GARMIN_PVT_PACKET_MINIMUM_SIZE = 66;

        //Offsets into the Position, Velocity, and Time packet used for extracting data
        private const int GARMIN_MINIMUM_FIX_COUNT = 1;
        /// <summary>
        /// Offsets count from the start of the whole packet, header included, so the fix field is
        /// data byte 16 and latitude is data byte 26.
        /// </summary>
        private const int FIXOFFSET = 28;
        private const int TOWOFFSET = 30;
        private const int LON_OFFSET = 46;
        private const int LAT_OFFSET = 38;
        private const int EASTVELOCITYOFFSET = 54;
        private const int NORTHVELOCITYOFFSET = 58;
        private const int UPVELOCITYOFFSET = 62;

        /// <summary>
        /// The session-started reply carries the device ID as a 32-bit value at the start of its
        /// data.
        /// </summary>
        private const int OFFSET_DEVICE_ID = 12;

        private const string INTERFACE_NAME = "GARMIN USB GPS";
        private readonly Guid INTERFACE_GUID = new Guid("D82D6691-A062-4a71-9BC4-F58ECD34A726");
        #endregion
        #region "Class Variables"
        /// <summary>
        /// Holds the open handle; IntPtr.Zero means no connection, and the reader loop, the status
        /// logic and the send and receive methods all test for it.
        /// </summary>
        private USBDevice _device;
        private Thread _readingThread;
        /// <summary>
        /// Set by Close and checked once per pass of the reader loop; ReaderThread clears it when
        /// it starts.
        /// </summary>
        private bool _end;
        /// <summary>
        /// True once a usable packet has arrived since the handle was last opened; it separates
        /// OpenButNoData from the later statuses.
        /// </summary>
        private bool _dataReceived;
        /// <summary>
        /// Starts as the SetupAPI enumeration index of the chosen interface and is replaced by the
        /// device ID from the session-started reply.
        /// </summary>
        private uint _id;
        private string _path;
        /// <summary>
        /// Written by GetFixCount for every PVT packet examined, including ones that are later
        /// rejected.
        /// </summary>
        private uint _fixCount;
        /// <summary>
        /// Time of the last read at least one header long; it drives the reconnect timeout.
        /// </summary>
        private DateTime _lastDataTime;
        /// <summary>
        /// Time of the last accepted fix; it stays at DateTime.MinValue until one arrives, so
        /// status reads DataButNoCoordinates before the first fix.
        /// </summary>
        private DateTime _lastFixTime;
        private GPSStatus _currentStatus;
        private uint _deviceId;
        /// <summary>
        /// Must be loaded by Open or Initialize before the reader thread enumerates devices.
        /// </summary>
        private GPSSettings _settings;
        /// <summary>
        /// Filled from the product-information reply and null until one has been parsed.
        /// </summary>
        private ProductInformation _productInformation;
        #endregion

        #region "Constructor"
        /// <summary>
        /// Default ctor.  Initializes all class variables
        /// </summary>
        public GARMIN()
        {
            _device = new USBDevice();
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// Retrieves the GPS USB device from the system
        /// </summary>
        private void RetrieveUSBDevice()
        {
            // Takes the first present interface of the configured class; if none is found, _path
            // and _id keep whatever they held before.
            IList<DeviceInformation> devices = RetrieveUSBDevices(_settings.DeviceID);
            if (devices != null && devices.Count > 0)
            {
                _path = devices[0].DevicePath;
                _id = devices[0].ID;
            }
        }

        /// <summary>
        /// Retrieves all GPS USB devices from the system
        /// </summary>
        /// <param name="classFilter">Filter on Device Guid</param>
        /// <returns>IList of devices</returns>
        private IList<DeviceInformation> RetrieveUSBDevices(Guid classFilter)
        {
            IList<DeviceInformation> devices = new List<DeviceInformation>();
            DeviceInformation device = new DeviceInformation(); ;
            IntPtr hDevInfo;
            USBDevice.SP_DEVICE_INTERFACE_DATA deviceInterfaceData = new USBDevice.SP_DEVICE_INTERFACE_DATA();
            USBDevice.SP_DEVINFO_DATA spDevInfoData = new USBDevice.SP_DEVINFO_DATA();
            uint memberiIndex = 0;

            bool moreDevices = true;
            uint requiredLength = 0;
            byte[] spDetailData = null;

            // Lists the interfaces of this class that are currently present; the list handle is
            // freed when enumeration ends or a detail call fails.
            hDevInfo = USBDevice.SetupDiGetClassDevs(ref classFilter, 0, IntPtr.Zero, USBDevice.DIGCF_PRESENT | USBDevice.DIGCF_INTERFACE_DEVICE);
            memberiIndex = 0;

            while (moreDevices)
            {
                // cbSize must be set before each enumeration call or the API rejects the
                // structure.
                deviceInterfaceData.cbSize = Marshal.SizeOf(deviceInterfaceData);

                //Enumerate the GPS devices
                moreDevices = USBDevice.SetupDiEnumDeviceInterfaces(hDevInfo, 0, ref classFilter, memberiIndex, deviceInterfaceData);

                // Enumeration returns false once memberiIndex passes the last interface, which is
                // the normal way out of this loop.
                if (!moreDevices)
                {
                    USBDevice.SetupDiDestroyDeviceInfoList(hDevInfo);
                    break;
                }
                //Determine the required size needed for the buffer
                USBDevice.SetupDiGetDeviceInterfaceDetail(hDevInfo, deviceInterfaceData, null, 0, ref requiredLength, null);

                // The first detail call, made with no buffer, only reports requiredLength, and the
                // buffer is sized from that value.
                spDetailData = new byte[requiredLength];

                //Pre-allocate and lead the size of the strub - small less than 6 bytes
                spDetailData[0] = 5;  //length for stub, 5
                // The detail structure's leading four-byte size field is set through byte 0 alone,
                // which works because a new array is zeroed and the field is little-endian; the
                // device info structure needs its own size as well.
                spDevInfoData.cbSize = Marshal.SizeOf(spDevInfoData);

                //Gather details about the GPS
                if (!USBDevice.SetupDiGetDeviceInterfaceDetail(hDevInfo, deviceInterfaceData, spDetailData, requiredLength, ref requiredLength, spDevInfoData))
                {
                    USBDevice.SetupDiDestroyDeviceInfoList(hDevInfo);
                    break;
                }

                //Need to remove the leading stub of 4 bytes off the string 
                int i = 0;
                // Shifts the path left over the four-byte size field; for example, requiredLength
                // 100 leaves 96 path bytes at the front of the buffer.
                for (i = 0; i < (requiredLength - 4); i++)
                {
                    spDetailData[i] = spDetailData[i + 4];
                }

                //Translate the byte data into ascii
                string strDevicePath = Encoding.ASCII.GetString(spDetailData, 0, (int)requiredLength - 4);
                // Records the path together with its enumeration index, which is the value
                // RetrieveUSBDevice copies into _id.
                device = new DeviceInformation(strDevicePath, memberiIndex);
                devices.Add(device);

                memberiIndex++;
            }

            return devices;
        }

        /// <summary>
        /// Retrieves all devices connected to the system
        /// </summary>
        /// <returns>IList of all devices</returns>
        private IList<DeviceInformation> RetrieveUSBDevices()
        {
            Guid classFilter = Guid.Empty;
            return RetrieveUSBDevices(classFilter);
        }

        /// <summary>
        /// ThreadProcedure for asynchronously communicating with the device
        /// </summary>
        private void  ReaderThread()
        {
	        int length;
	        // One buffer is reused for every read, so its tail may still hold bytes from earlier,
	        // longer reads.
	        byte[] dataReceived = new byte[MAXIMUM_PACKET_SIZE];

	        _end = false;
            // Starts the timeout clock so the first connection attempt is not treated as stale
            // straight away.
            _lastDataTime = DateTime.Now;

            try
            {
                while (!_end)
                {
                    // Passing NotSet asks UpdateCurrentStatus to derive the status, so
                    // StatusChanged fires on every pass, about ten times a second.
                    UpdateCurrentStatus(GPSStatus.NotSet);

                    Thread.Sleep(100);

                    // With no handle, tries to open the device and run the session handshake; if
                    // that fails it waits 1.5 seconds before the next attempt.
                    if (_device.DeviceHandle == IntPtr.Zero)
                    {
                        InitializeCommunication();
                        if (_device.DeviceHandle == IntPtr.Zero)
                        {
                            Thread.Sleep(1500);
                            continue;
                        }

                        // A fresh connection restarts the timeout and marks that no data has
                        // arrived yet, so status reads OpenButNoData until the first packet.
                        UpdateCurrentStatus(GPSStatus.NotSet);
                        _lastDataTime = DateTime.Now;
                        _dataReceived = false;
                    }

                    // After more than 3.5 seconds without a usable read, the handle is closed so
                    // the next pass reconnects and repeats the handshake.
                    if (TimedOut(_lastDataTime))
                    {
                        DeInitializeDevice();
                        continue;
                    }

                    length = GetDataFromDevice(ref dataReceived);
                    // Shorter reads, including empty ones when nothing is pending, are ignored and
                    // do not reset the timeout.
                    if (length >= MINIMUM_DATAPACKET_SIZE)
                    {
                        _lastDataTime = DateTime.Now;

                        _dataReceived = true;

                        DataReceivedEventArguments dataReceivedEventArguments = new DataReceivedEventArguments(dataReceived, length);

                        // Handlers get the raw bytes before they are parsed, and they run on this
                        // thread.
                        RaiseDataReceivedEvent(dataReceivedEventArguments);

                        //Determine if its a good location packet and then raise position changed event
                        ExamineIncomingPacket(ref dataReceived, length);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Close aborts this thread; the handle is closed and the abort is cancelled so the
                // thread ends normally instead of rethrowing.
                DeInitializeDevice();
                Thread.ResetAbort();
            }
        }

        /// <summary>
        /// Updates the current status determined by Device connected, data receieved, or timeout
        /// </summary>
        private void UpdateCurrentStatus(DORRELIO.GPS.Core.GPSStatus forcedStatus)
        {
            // NotSet acts as a request to compute the status, with checks in order: no
            // handle gives Closed, an open handle with nothing received gives OpenButNoData,
            // a last fix over 3.5 s old gives DataButNoCoordinates, otherwise OK. Any other value is used
            // as given.
            DORRELIO.GPS.Core.GPSStatus newStatus;

            //If a forced status was provided then use it
            if (forcedStatus == DORRELIO.GPS.Core.GPSStatus.NotSet)
            {
                //Must meet these conditions for this status to be valid
                if (_device.DeviceHandle == System.IntPtr.Zero)
                    newStatus = DORRELIO.GPS.Core.GPSStatus.Closed;
                else if (this._dataReceived == false)
                    newStatus = DORRELIO.GPS.Core.GPSStatus.OpenButNoData;
                else if (this.TimedOut(this._lastFixTime))
                    newStatus = DORRELIO.GPS.Core.GPSStatus.DataButNoCoordinates;
                else
                    newStatus = DORRELIO.GPS.Core.GPSStatus.OK;
            }
            else
                newStatus = forcedStatus;  //Use the forced status

            DORRELIO.GPS.Core.Objects.StatusChangedEventArguments e = new DORRELIO.GPS.Core.Objects.StatusChangedEventArguments(newStatus);

            _currentStatus = newStatus;
            // Raised on every call, even when the status is the same as before.
            RaiseStatusChangedEvent(e);
        }

        /// <summary>
        /// Determines whether a given time is older than the timeout period
        /// </summary>
        /// <param name="timeToCheck">Time to check</param>
        /// <returns>true if time has passed, otherwise false</returns>
        private bool TimedOut(DateTime timeToCheck)
        {
            bool didTimeOut = false;

            // Example: with DEFAULT_TIMEOUT at -3.5 and now at 10.0 s, the cutoff is 6.5 s; a time
            // of 6.0 s has timed out and 7.0 s has not.
            if (timeToCheck < DateTime.Now.AddSeconds(DEFAULT_TIMEOUT))
            {
                didTimeOut = true;
            }

            return didTimeOut;
        }

        /// <summary>
        /// Deinitializes the device.  Closes the connection on the device by closing the
        /// handle.  Can be reopend later.
        /// </summary>
        private void DeInitializeDevice()
        {
            // Zeroing the handle is what makes the reader loop reconnect and makes the status fall
            // back to Closed.
            USBDevice.CloseHandle(_device.DeviceHandle);
            _device.DeviceHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Intializes the USB communication between .NET and the Garmin GPS unit
        /// </summary>
        private void InitializeDevice()
        {
            IntPtr handle = IntPtr.Zero;

            //Retrieve the GPS USB device
            RetrieveUSBDevice();

            // Opens the device for reading and writing with FileShare.None; with no device path it
            // reports OpenFailed and leaves the handle untouched.
            if (_path != null && _path != String.Empty)
            {
                handle = USBDevice.CreateFile(Encoding.ASCII.GetBytes(_path), FileAccess.ReadWrite, FileShare.None, 0, FileMode.OpenOrCreate, 0, IntPtr.Zero);
                if (handle == USBDevice.INVALID_HANDLE)
                    handle = IntPtr.Zero;
                _device.DeviceHandle = handle;
            }
            else
            {
                UpdateCurrentStatus(GPSStatus.OpenFailed);
            }
        }

        /// <summary>
        /// Initializes communication with the Device
        /// </summary>
        /// <returns>true if successful</returns>
        private bool InitializeCommunication()
        {
            bool didCommunicationStart = false;
            byte[] dataReceived = new byte[MAXIMUM_PACKET_SIZE];

            InitializeDevice();

            // Handshake order is start session, wait for session-started, then request product
            // information; the product reply, handled later in the reader loop, sends the
            // streaming command.
            if (_device.DeviceHandle != IntPtr.Zero)
            {
                //If device was initialized send the SessionStarted Packet
                SendDataToDevice(CreateStartSessionPacket());

                //Wait until device responds to SessionStarted packet
                int length;
                // Reads until a packet with the session-started ID arrives or the timeout passes;
                // any other packets read meanwhile are discarded without raising events.
                DateTime sessionStartTime = DateTime.Now;
                do
                {
                    length = GetDataFromDevice(ref dataReceived);
                }
                while (GetPacketID(dataReceived) != GARMIN_SESSION_STARTED_PACKET_ID && !TimedOut(sessionStartTime));

                if (GetPacketID(dataReceived) != GARMIN_SESSION_STARTED_PACKET_ID)
                {
                    DeInitializeDevice();
                    return didCommunicationStart;
                }

                //Examine the session started packet
                ExamineIncomingPacket(ref dataReceived, length);

                //Request Product Information
                SendDataToDevice(CreateProductRequestPacket());

                // Success means the requests were sent, not that product information has arrived.
                didCommunicationStart = true;
            }

            return didCommunicationStart;
        }

        /// <summary>
        /// Examine the packets received and sort out the longitude and latitude values
        /// </summary>
        /// <param name="dataReceived">Incoming packet</param>
        /// <param name="length">Length of packet</param>
        private void ExamineIncomingPacket(ref byte[] dataReceived, int length)
        {
            // One read may hold several packets back to back; each is cut out using its header's
            // data length and dispatched by its ID.
            int remainingLength = length;
            int offset = 0;
            byte[] sentence = null;
            byte[] packetHeader = null;
            int individualSentenceLength = 0;
            int type = GetPacketID(dataReceived);

            while (remainingLength > 0)
            {
                packetHeader = new byte[PACKET_LENGTH_PROTOCOL];

                Array.Copy(dataReceived, offset, packetHeader, 0, PACKET_LENGTH_PROTOCOL);

                // Packet size is the header plus the declared data; for example, data length 54
                // gives a 66-byte packet, and the next one starts 66 bytes later.
                individualSentenceLength = GetPacketDataLength(packetHeader) + PACKET_LENGTH_PROTOCOL;

                sentence = new byte[individualSentenceLength];
                Array.Copy(dataReceived, offset, sentence, 0, individualSentenceLength);

                offset = (int)offset + individualSentenceLength;

                // The loop ends once offset reaches or passes the read length.
                remainingLength = (int)length - offset;

                switch (GetPacketID(sentence))
                {
                    case GARMIN_PVT_PACKET_ID:
                        ParseGarminPvtPacket(sentence, individualSentenceLength);
                        break;
                    case GARMIN_SESSION_STARTED_PACKET_ID:
                        ParseSessionStartedPacket(sentence, individualSentenceLength);
                        break;
                    case GARMIN_SATELLITEDATA_PACKET_ID:
                        ParseSatellitDataPacket(sentence, individualSentenceLength);
                        break;
                    case GARMIN_PRODUCTINFO_RESPONSE_PACKET_ID:
                        ParseProductInformationPacket(sentence, individualSentenceLength);
                        break;
                    // IDs with no handler are skipped.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Extracts the packet ID from the packet received
        /// </summary>
        /// <param name="dataReceived">The packet</param>
        /// <returns>the Packet ID value</returns>
        private UInt16 GetPacketID(byte[] dataReceived)
        {
            // Reads bytes 4 and 5 as a little-endian value, so the 0xFF product-reply ID matches
            // as 255.
            UInt16 packetID = BitConverter.ToUInt16(dataReceived, 4);
            return packetID;
        }

        /// <summary>
        /// Extracts the packat data length from the packet received
        /// </summary>
        /// <param name="dataReceived">The packet</param>
        /// <returns>the packet datalength</returns>
        private int GetPacketDataLength(byte[] dataReceived)
        {
            // Reads the 32-bit little-endian data length at bytes 8 to 11.
            int length = BitConverter.ToInt32(dataReceived, 8);
            return length;
        }

        private uint GetDeviceID(byte[] dataReceived)
        {
            uint deviceID = BitConverter.ToUInt32(dataReceived, OFFSET_DEVICE_ID);
            return deviceID;
        }
        /// <summary>
        /// Extracts the Packet Type from the data received
        /// </summary>
        /// <param name="dataReceived">the packet</param>
        /// <returns>the Packet Type identifier</returns>
        private byte GetPacketType(byte[] dataReceived)
        {
            byte type = dataReceived[OFFSET_PACKET_TYPE];
            return type;
        }

        /// <summary>
        /// Gets the fix count in the packet.  Used for determining the validity of the data.
        /// </summary>
        /// <param name="dataReceived">Packet</param>
        /// <returns>fix count</returns>
        private UInt16 GetFixCount(byte[] dataReceived)
        {
            // Also stores the count in _fixCount as a side effect.
            UInt16 fixCount = BitConverter.ToUInt16(dataReceived, FIXOFFSET);
            _fixCount = fixCount;
            return fixCount;
        }

       /// <summary>
        /// Get the latitude value in the packet
        /// </summary>
        /// <param name="dataReceived">Packet</param>
        /// <returns>latitude</returns>
        private double GetLatitude(byte[] dataReceived)
        {
            double latitude;
            // Position is carried as a double in radians; for example, 0.5 rad becomes about 28.65
            // degrees.
            latitude = BitConverter.ToDouble(dataReceived, LAT_OFFSET) * 180 / Math.PI;
            return latitude;
        }

        /// <summary>
        /// Gets the longitude value in the packet
        /// </summary>
        /// <param name="dataReceived">Packet</param>
        /// <returns>longitude</returns>
        private double GetLongitude(byte[] dataReceived)
        {
            double longitude;
            longitude = BitConverter.ToDouble(dataReceived, LON_OFFSET) * 180 / Math.PI;
            return longitude;
        }

        /// <summary>
        /// Gets the speed value in the packet
        /// </summary>
        /// <param name="dataReceived">Packet</param>
        /// <returns>speed</returns>
        private double GetSpeed(byte[] dataReceived)
        {
            double speed;
            float eastVelocity;
            float northVelocity;
            float upVelocity;

            // Combines the three velocity components into one magnitude, and taking absolute
            // values first does not change the result. Example: east 3, north 4 and up 0 m/s give
            // 5 m/s, about 11.18 after conversion.
            eastVelocity = Math.Abs(BitConverter.ToSingle(dataReceived, EASTVELOCITYOFFSET));
            northVelocity = Math.Abs(BitConverter.ToSingle(dataReceived, NORTHVELOCITYOFFSET));
            upVelocity = Math.Abs(BitConverter.ToSingle(dataReceived, UPVELOCITYOFFSET));

            speed = Math.Sqrt((eastVelocity * eastVelocity) + (northVelocity * northVelocity) + (upVelocity * upVelocity));

            speed *= 2.2369; //Converting from MPS to Miles/Hour

            return speed;
        }

        /// <summary>
        /// Gets data from the GPS Device
        /// </summary>
        /// <param name="dataReceived">collection of bytes received</param>
        /// <returns>int.  length of the data returned</returns>
        private int GetDataFromDevice(ref byte[] dataReceived)
        {
            uint bytesSent = 0;
            int length = 0;
            // Each interrupt transfer lands here first and is then appended to dataReceived.
            byte[] tempBuffer = new byte[MAXIMUM_PACKET_SIZE];
            byte packetType = 0;
            UInt16 packetID = 0;

            if (_device.DeviceHandle != IntPtr.Zero)
            {
                //Request data from the device
                do
                {
                    bytesSent = 0;
                    // Asynchronous interrupt read: a transfer that exactly fills ASYNC_DATA_SIZE
                    // means more may follow, so reading continues until a shorter or empty one
                    // arrives.
                    USBDevice.DeviceIoControl(_device.DeviceHandle, _device.IOCTL_ASYNC_IN, null, 0, tempBuffer, USBDevice.ASYNC_DATA_SIZE, ref bytesSent, null);
                    // Chunks that would bring the total to MAXIMUM_PACKET_SIZE or more are dropped
                    // whole, not truncated.
                    if (((uint)length + bytesSent) < MAXIMUM_PACKET_SIZE)
                    {
                        Array.Copy(tempBuffer, 0, dataReceived, length, bytesSent);
                        length = (int)(length + bytesSent);
                    }
                }
                while (bytesSent == USBDevice.ASYNC_DATA_SIZE);

                // Header fields are read from the buffer even when nothing arrived, which is why
                // length is checked below.
                packetID = GetPacketID(dataReceived);
                packetType = GetPacketType(dataReceived);

                // A protocol-layer data-available packet means the real data is waiting on the
                // bulk pipe; it is read with ReadFile until an empty read and replaces what was
                // collected so far.
                if (length > 0 && packetType == PACKET_TYPE_PROTOCOL && packetID == GARMIN_DATA_AVAILABLE_PACKET_ID)
                {
                    length = 0;
                    do  //Start reading from the buffer
                    {
                        USBDevice.ReadFile(_device.DeviceHandle, tempBuffer, MAXIMUM_PACKET_SIZE, ref bytesSent, null);

                        Array.Copy(tempBuffer, 0, dataReceived, length, bytesSent);
                        length = (int)(length + bytesSent);
                    }
                    while (bytesSent > 0);
                }
            }

            return length;
        }

        /// <summary>
        /// Sends data to the GPS Device
        /// </summary>
        /// <param name="packetToSend">the packet to send</param>
        private void SendDataToDevice(byte[] packetToSend)
        {
            uint numBytes = 0;
            uint bytesWritten = 0;

            if (_device.DeviceHandle != IntPtr.Zero)
            {
                numBytes = (uint)packetToSend.Length;
                USBDevice.WriteFile(_device.DeviceHandle, packetToSend, numBytes, ref bytesWritten, null);

                // A write that ends exactly on an ASYNC_DATA_SIZE boundary is followed by a
                // zero-length write to mark the end of the transfer; a bytesWritten of 0 also
                // meets this test.
                if ((bytesWritten % USBDevice.ASYNC_DATA_SIZE) == 0)
                {   //We need to send a zero length packet.
                    USBDevice.WriteFile(_device.DeviceHandle, null, 0, ref bytesWritten, null);
                }
            }
        }
        #region "Packet Parsing"

        /// <summary>
        /// Parses the Garmin PVT packets.  Parsing is less descriptive that it should be.
        /// </summary>
        /// <param name="packet">the GPS Packet to parse</param>
        /// <param name="length">length of the packet</param>
        private void ParseGarminPvtPacket(byte[] packet, int length)
        {
            // Accepts the packet only if it is long enough for every field read, has the PVT ID
            // and has a fix count above GARMIN_MINIMUM_FIX_COUNT, so counts of 0 and 1 are
            // rejected.
            if (length >= GARMIN_PVT_PACKET_MINIMUM_SIZE && GetPacketID(packet) == GARMIN_PVT_PACKET_ID && GetFixCount(packet) > GARMIN_MINIMUM_FIX_COUNT)
            {
                LocationFix location = null;
                try
                {
                    location = new LocationFix(GetLatitude(packet), GetLongitude(packet), GetSpeed(packet));
                }
                catch
                {
                    // Any failure while decoding or building the fix drops this packet without an
                    // event.
                    location = null;
                }

                if (location != null)
                {
                    // Records the fix time that UpdateCurrentStatus uses to choose between OK
                    // and DataButNoCoordinates.
                    _lastFixTime = DateTime.Now;
                    PositionReceivedEventArguments e = new PositionReceivedEventArguments(location);
                    RaisePositionReceivedEvent(e);
                }
            }
        }

        /// <summary>
        /// Parses the SessionStarted Garmin packets.  Mostly used for detemining the device identifier used by the GPS
        /// </summary>
        /// <param name="packet">the GPS Packet to parse</param>
        /// <param name="length">length of the packet</param>
        private void ParseSessionStartedPacket(byte[] packet, int length)
        {
            if (GetPacketID(packet) == GARMIN_SESSION_STARTED_PACKET_ID)
            {
                // The device ID replaces the enumeration index held in _id.
                _deviceId = GetDeviceID(packet);
                _id = _deviceId;
            }
        }

        /// <summary>
        /// Parses the Garmin SatelliteData packets.  
        /// </summary>
        /// <param name="packet">the GPS Packet to parse</param>
        /// <param name="length">length of the packet</param>
        private void ParseSatellitDataPacket(byte[] packet, int length)
        {

        }

        /// <summary>
        /// Parses the Garmin Product Information packets.  
        /// </summary>
        /// <param name="packet">the GPS Packet to parse</param>
        /// <param name="length">length of the packet</param>
        private void ParseProductInformationPacket(byte[] packet, int length)
        {
            // Parsing failures are ignored and the streaming command is sent afterwards either
            // way, so streaming begins only once a product reply has been dispatched here.
            try
            {
                if (GetPacketID(packet) == GARMIN_PRODUCTINFO_RESPONSE_PACKET_ID)
                {
                    string[] productDescription;
                    UInt16 productID = 0;
                    Int16 softwareVersion = 0;

                    // The data starts with a 16-bit product ID at byte 12 and a signed 16-bit
                    // software version at byte 14.
                    productID = BitConverter.ToUInt16(packet, OFFSET_PACKET_DATA);
                    softwareVersion = BitConverter.ToInt16(packet, PACKET_LENGTH_APPLICATION);

                    // Bytes from 16 to the end are ASCII text split on NUL characters, so each
                    // NUL-terminated string becomes one entry and a trailing NUL yields an empty
                    // last entry.
                    productDescription = System.Text.Encoding.ASCII.GetString(packet, (16), packet.Length - (16)).Split("\0".ToCharArray());
                    ProductInformation productInfo = new ProductInformation(productID, softwareVersion, productDescription);
                    _productInformation = productInfo;
                }
            }
            catch
            {

            }

            //Once the program gets here send the command to start sending Position, Velocity, and Time information
            SendDataToDevice(CreateStartRealTimePositionPacket());
        }

        #endregion
        #region "Packet Creation"

        /// <summary>
        /// Creates the Start Session packet for communication with the GPS Device
        /// </summary>
        /// <returns>byte[] packet to start session</returns>
        private byte[] CreateStartSessionPacket()
        {
            // A 12-byte protocol header with zero data length; only type and ID are set and every
            // other byte stays zero.
            byte[] packet = new byte[PACKET_LENGTH_PROTOCOL];

            packet[OFFSET_PACKET_TYPE] = PACKET_TYPE_PROTOCOL;
            packet[OFFSET_PACKET_ID] = GARMIN_SESSION_START_PACKET_ID;

            return packet;
        }

        /// <summary>
        /// Creates the product information request packet
        /// </summary>
        /// <returns>byte[] packet of the product request</returns>
        private byte[] CreateProductRequestPacket()
        {
            // A 14-byte application-layer request whose remaining bytes, including the data
            // length, stay zero.
            byte[] packet = new byte[PACKET_LENGTH_APPLICATION];
            packet[0] = PACKET_TYPE_APPLICATION;
            packet[OFFSET_PACKET_ID] = GARMIN_PRODUCTINFO_REQUEST_PACKET_ID;

            return packet;
        }

        /// <summary>
        /// Creates the packet to commence the End of Session and Off mode on the device
        /// </summary>
        /// <returns>byte[] packet of the power off packet</returns>
        private byte[] CreateTurnOffPowerPacket()
        {
            byte[] packet = new byte[PACKET_LENGTH_APPLICATION];

            packet[OFFSET_PACKET_TYPE] = PACKET_TYPE_APPLICATION;
            packet[OFFSET_PACKET_ID] = COMMAND_PACKET_ID;
            // Command packets declare two data bytes: the command code goes in the first and the
            // second stays zero, forming a 16-bit little-endian value.
            packet[OFFSET_PACKET_DATALENGTH] = PACKET_LENGTH_COMMANDDATA;
            packet[OFFSET_PACKET_DATA] = GARMIN_POWEROFF_PACKET_ID;
            return packet;
        }

        /// <summary>
        /// Creates the packet to start the Position, Velocity, and Time messages
        /// </summary>
        /// <returns>byte[] packet to start the Position, Velocity, and Time messages</returns>
        private byte[] CreateStartRealTimePositionPacket()
        {
            byte[] packet = new byte[PACKET_LENGTH_APPLICATION];

            packet[OFFSET_PACKET_TYPE] = PACKET_TYPE_APPLICATION;
            packet[OFFSET_PACKET_ID] = COMMAND_PACKET_ID;
            packet[OFFSET_PACKET_DATALENGTH] = PACKET_LENGTH_COMMANDDATA;
            // Same layout as the power-off packet, carrying the begin-streaming command instead.
            packet[OFFSET_PACKET_DATA] = GARMIN_PVT_SEND_BEGIN;
            return packet;
        }

        /// <summary>
        /// Creates the packet to stop the Position, Velocity, and Time messages
        /// </summary>
        /// <returns>byte[] packet to stop the Position, Velocity, and Time messages</returns>
        private byte[] CreateStopRealTimePositionPacket()
        {
            byte[] packet = new byte[PACKET_LENGTH_APPLICATION];

            packet[OFFSET_PACKET_TYPE] = PACKET_TYPE_APPLICATION;
            packet[OFFSET_PACKET_ID] = COMMAND_PACKET_ID;
            packet[OFFSET_PACKET_DATALENGTH] = PACKET_LENGTH_COMMANDDATA;
            packet[OFFSET_PACKET_DATA] = GARMIN_PVT_SEND_END;
            return packet;
        }
        #endregion

        #endregion

        #region "IGpsUnit implementation"

        /// <summary>
        /// Returns the name of the interface or device
        /// </summary>
        public override string ToString()
        {
            return INTERFACE_NAME;
        }

        /// <summary>
        /// The unique name of the interface or device
        /// </summary>
        public string InterfaceName
        {
            get { return INTERFACE_NAME; }
        }

        /// <summary>
        /// Unique Identifing Number
        /// </summary>
        public Guid ID
        {
            // A fixed GUID identifying this adapter type, independent of the device class held in
            // the settings.
            get { return INTERFACE_GUID; }
        }

        /// <summary>
        /// Opens up the USB connection
        /// </summary>
        public void Open()
        {
            try
            {
                // Any load failure, a missing file included, writes a default settings file and
                // continues with the defaults; if that save fails, its exception reaches the
                // caller.
                _settings = GPSSettings.Load();
            }
            catch
            {
                _settings = new GPSSettings();
                GPSSettings.Save(_settings);
            }

            // Only one reader thread is ever started, so calling Open again while it runs only
            // reloads the settings.
            if (_readingThread == null)
            {
                ThreadStart threadDelegate = new ThreadStart(ReaderThread);

                // Create the reader thread. This does not start the thread.
                _readingThread = new Thread(threadDelegate);
                _readingThread.Name = "USB GPS Reader";
                _readingThread.Start();
            }
        }

        /// <summary>
        /// Close the USB communication
        /// </summary>
        public void Close()
        {
           // Set before the abort so the loop would also stop on its own at the next pass.
           _end = true;

           if (_readingThread != null)
           {
               _readingThread.Abort();
               // Join waits until the abort handler has closed the handle.
               _readingThread.Join();
               _readingThread = null;
           }

            // Raised on the caller's thread once the reader has stopped.
            UpdateCurrentStatus(GPSStatus.Closed);
        }

        /// <summary>
        /// Initializes the GPS USB connection without actually opening it uyp
        /// </summary>
        public void Initialize()
        {
            // Unlike Open, a load failure here reaches the caller as SettingsAccessException, and
            // no thread is started.
            _settings = GPSSettings.Load(); 
        }

        /// <summary>
        /// Turn offs the End of Session and Puts in in OFF mode
        /// </summary>
        public void PowerOff()
        {
            // Stops streaming first and then powers off; both calls do nothing when no handle is
            // open.
            SendDataToDevice(CreateStopRealTimePositionPacket());
            SendDataToDevice(CreateTurnOffPowerPacket());
        }

        /// <summary>
        /// Product Information
        /// </summary>
        public ProductInformation ProductInfo
        {
            get { return _productInformation; }
        }

        /// <summary>
        /// Positon Received Event
        /// </summary>
        public event PositionReceievedEventHandler PositionReceived;

        /// <summary>
        /// Status Changed Event
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Data Received Event
        /// </summary>
        public event DataReceivedEventHandler DataReceived;

        /// <summary>
        /// Single point for raising synchronous PositionReceived events
        /// </summary>
        /// <param name="args"></param>
        private void RaisePositionReceivedEvent(PositionReceivedEventArguments args)
        {
            try
            {
                // Handlers run synchronously on the raising thread, usually the reader thread, and
                // their exceptions propagate back to it.
                if (PositionReceived != null)
                {
                    PositionReceived(args);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Single point for raising synchronous StatusChanged events
        /// </summary>
        /// <param name="args"></param>
        private void RaiseStatusChangedEvent(StatusChangedEventArguments args)
        {
            try
            {
                if (StatusChanged != null)
                {
                    StatusChanged(args);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Single point for raising synchronous DataReceived events
        /// </summary>
        /// <param name="args"></param>
        private void RaiseDataReceivedEvent(DataReceivedEventArguments args)
        {
            try
            {
                if (DataReceived != null)
                {
                    DataReceived(args);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
        #region "IConfigurable Implementation"

        /// <summary>
        /// Gets the current configuration information
        /// </summary>
        /// <returns>A collection containing the current settings</returns>
        public DataProviderParameterTypeCollection GetCurrentConfiguration()
        {
            // create our return value
            DataProviderParameterTypeCollection collection = new DataProviderParameterTypeCollection();
            DataProviderParameterType temp;

            try
            {
                // Reads the saved file rather than the settings loaded by Open, so it reflects the
                // last save.
                GPSSettings settings = GPSSettings.Load();
                // device selection
                temp = new DataProviderParameterType();
                temp.DataType = DataProviderParameterDataType.Text;
                temp.ParameterName = "DeviceID";
                temp.ParameterValues = new string[] { settings.DeviceID.ToString() };
                temp.PublicName = "DeviceID";
                collection.Add(temp);
            }
            catch
            {
                //return Device default settings
                return GetInitialConfiguration();
            }

            return collection;
        }

        /// <summary>
        /// Gets the config values that should be shown the first time the device is installed 
        /// </summary>
        /// <returns>The first time settings</returns>
        public DataProviderParameterTypeCollection GetInitialConfiguration()
        {
            DataProviderParameterTypeCollection collection = new DataProviderParameterTypeCollection();
            DataProviderParameterType temp;
            // device selection
            temp = new DataProviderParameterType();
            temp.DataType = DataProviderParameterDataType.Text;
            temp.ParameterName = "DeviceID";
            // Same GUID as the built-in default in GPSSettings, so first-time and reset
            // configurations agree.
            temp.ParameterValues = new string[] { new Guid("2C9C45C2-8E7D-4C08-A12D-816BBAE722C0").ToString() };
            temp.PublicName = "DeviceID";
            collection.Add(temp);

            return collection;
        }

        /// <summary>
        /// Saves the configuration to the persistent store
        /// </summary>
        /// <param name="parameters">Parameters used to configure the data provider</param>
        public void SetCurrentConfiguration(DataProviderParameterTypeCollection parameters)
        {
            // Starts from default settings and ignores parameters with unknown names, so a
            // collection without DeviceID saves the default.
            GPSSettings settings = new GPSSettings();

            foreach (DataProviderParameterType parameter in parameters)
            {
                switch (parameter.ParameterName)
                {
                    case "DeviceID":
                        // Only the first value is used; a string that is not a GUID throws
                        // FormatException here, outside the try below.
                        settings.DeviceID = new Guid(parameter.ParameterValues[0]);
                        break;
                }
            }

            try
            {
                // The running adapter keeps its current settings until Open or Initialize loads
                // them again.
                GPSSettings.Save(settings);
            }
            catch (Exception e)
            {
                throw new SettingsAccessException(e);
            }
        }
        #endregion
    }
}
