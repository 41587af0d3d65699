/*
 * Holds one device interface path and its ID, which RetrieveUSBDevices sets to the interface's
 * member index. The parameterless constructor and Clear both leave an empty path and ID 0.
 */
namespace DORRELIO.GPS.Core.Objects
{
    public class DeviceInformation
    {
        private string _devicePath;
        private uint _id;

        public DeviceInformation():this(string.Empty, 0)
        {
        }
        
        public DeviceInformation(string devicePath, uint id)
        {
            _devicePath = devicePath;
            _id = id;
        }

        public void Clear()
        {
            _devicePath = string.Empty;
            _id = 0;
        }

        public string DevicePath
        {
            get { return _devicePath; }
            set { _devicePath = value; }
        }

        public uint ID
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
