/*
 * Runs a background thread that opens a serial port from saved settings, reads NMEA lines and
 * turns GGA sentences into LocationFix objects. Open writes or loads the settings and starts the
 * thread once. The thread reopens a closed port, closes one that has been silent for 3.5 seconds,
 * and publishes status on every pass. Each usable line goes to DataReceived before it is parsed. A
 * parsed fix raises PositionReceived and refreshes the fix time that the status logic reads.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.Threading;
using System.IO.Ports;
using DORRELIO.GPS.Core;
using DORRELIO.GPS.Core.Events;
using DORRELIO.GPS.Core.Interfaces;
using DORRELIO.GPS.Core.Objects;
using DORRELIO.GPS.Core.Exceptions;
using DORRELIO.GPS.Adapters;

using DORRELIO.Enterprise.Core.Configuration;

namespace DORRELIO.GPS.Adapters {
	public class Serial: IGPSUnit, DORRELIO.Enterprise.Core.Configuration.IConfigurable{
		#region Constants
		//defines what the maximum packet size is.
		private const Int32 MAXIMUM_PACKET_SIZE = 4096;
		//defines what the minimum size of a Data Packet is.
		private const Int32 MINIMUM_DATAPACKET_SIZE = 12;
		/// <summary>
		/// TimedOut adds this to the current time, so it must stay negative; its size is the
		/// allowed silence in seconds.
		/// </summary>
		private const double DEFAULT_TIMEOUT = -3.5;

		//defines the general packet structure for GARMIN.
		private const int OFFSET_PACKET_TYPE = 0;
		private const int OFFSET_PACKET_ID = 4;

		//packet defs 
		private const byte PACKET_TYPE_PROTOCOL = 0x00;
		private const byte PACKET_TYPE_APPLICATION = 20;
		private const ushort GARMIN_PVT_SEND_BEGIN = 49;
		private const ushort GARMIN_PVT_SEND_END = 50;
		private const ushort GARMIN_PVT_PACKET_ID = 51;
		private const ushort GARMIN_DATA_AVAILABLE_PACKET_ID = 2;
		private const ushort GARMIN_SESSION_STARTED_PACKET_ID = 6;

		//GARMIN
		private const int GARMIN_PVT_PACKET_MINIMUM_SIZE = 66;
		private const int GARMIN_MINIMUM_FIX_COUNT = 1;
		private const int FIXOFFSET = 28;
		private const int TOWOFFSET = 30;
		private const int EASTVELOCITYOFFSET = 54;
		private const int NORTHVELOCITYOFFSET = 58;
		private const int UPVELOCITYOFFSET = 62;

		//Device ID packet offsets
		private const int OFFSET_DEVICE_ID = 12;

		//NMEA Constants
		private const int GPGGA_SENTENCE_SIZE = 76;
		/// <summary>
		/// Fixed column positions in a GPGGA line; the minutes are read at fixed positions just
		/// after these degree fields.
		/// </summary>
		private const int LAT_OFFSET = 18;
		private const int LON_OFFSET = 30;

		//Interface name
		private const string INTERFACE_NAME = "SERIAL GPS";
		#endregion

		#region Members
		private readonly Guid INTERFACE_GUID;

		//Attributes of the receiver.
		private GPSSettings _settings;
		/// <summary>
		/// Open uses these only to write the settings file; the port itself is opened from
		/// _settings.
		/// </summary>
		private string _comPort; private int _baudRate;
		private SerialPort _device;
		/// <summary>
		/// Close sets _end, and so does a failed port open; the reader loop stops at its next
		/// check.
		/// </summary>
		private Thread _readingThread; private bool _end;

		//Some status variables
		private bool _dataReceived;
		/// <summary>
		/// _dataReceived is cleared on every reopen and set by the first usable line; together with
		/// the two timestamps it drives UpdateCurrentStatus.
		/// </summary>
		private DateTime _lastDataTime;
		private DateTime _lastFixTime;
		private GPSStatus _currentStatus;
		#endregion

		#region Events
		private PositionReceievedEventHandler m_PositionReceivedEventHandler;
		private StatusChangedEventHandler m_StatusChangedEventHandler;
		private DataReceivedEventHandler m_DataReceivedEventHandler;
		#endregion

		#region Constructors
		public Serial() : this(string.Empty, 0) { }

		public Serial(string comPort, Int32 baudRate) {
			_comPort = comPort;
			_baudRate = baudRate;
			INTERFACE_GUID = new Guid("AEC47D4D-9A5B-450d-89FA-09A1D587E681");
		}
		#endregion

		#region Internals
		/// <summary>
		/// Each pass publishes status, waits 100 ms, reopens the port if needed, and then either
		/// closes a silent port or reads one line. A closed port is retried every 1.5 s. If opening
		/// throws, _end is set and the loop exits after that wait.
		/// </summary>
		private void ReaderThread() {
			_end = false;
         
			_lastDataTime = DateTime.Now;
			DataReceivedEventArguments args;

			string comBuffer = string.Empty;
			string dataBuffer = string.Empty;

			try {
				while (!_end) {
					UpdateCurrentStatus(GPSStatus.NotSet);
					//NOTE THIS ONLY CATCHES A COM PORT HANGUP.
					Thread.Sleep(100);

					if((_device == null) || (!_device.IsOpen)){
						try{
							InitializeCommunication();
						} catch {
							_end = true;
						}
						if ((_device == null) || (!_device.IsOpen)){
							Thread.Sleep(1500);
							continue;
						} else {
							// A fresh connection restarts the silence timer, and status reads
							// OpenButNoData until the first line arrives.
							UpdateCurrentStatus(GPSStatus.NotSet);
							_lastDataTime = DateTime.Now;
							_dataReceived = false;
						}
					}

					// The silence check runs between reads; a read gives up after the port's read
					// timeout, so a silent port still reaches it. After the port is closed here,
					// the next pass reopens it.
					if (TimedOut(_lastDataTime)){
						DeInitializeDevice();
					} else {
						comBuffer = string.Empty;
						try {
							comBuffer = _device.ReadLine();
						} catch (TimeoutException) {
							continue;
						}
						// Lines of six characters or fewer are dropped, which also guarantees that
						// ExamineIncomingPacket can take Substring(1,5).
						if (comBuffer != null && comBuffer != string.Empty && comBuffer.Length > 6) {
							//Reset the timout values...
							_lastDataTime = DateTime.Now;
							_dataReceived = true;
							// Raise data received event
							args = new DataReceivedEventArguments(Encoding.ASCII.GetBytes(comBuffer), comBuffer.Length);
							//Only Bytes are relevant to pass...
							RaiseDataReceivedEvent(args);
							// Look at data
							ExamineIncomingPacket(comBuffer);
						}
					}
				}
			} catch (ThreadAbortException) {
				// Close aborts this thread. The port is closed here, and ResetAbort lets the
				// method return instead of the abort being rethrown.
				DeInitializeDevice();
				Thread.ResetAbort();
			} catch (Exception) {
				// Any other error, including one thrown by an event handler, closes the port and
				// ends the thread. It is not rethrown: nothing on this thread would catch it, and
				// the whole process would end.
				DeInitializeDevice();
			}
		}
		/// <summary>
		/// NotSet means "derive the status"; any other value is published as given. The
		/// event fires on every call, not only when the status changes.
		/// </summary>
		private void UpdateCurrentStatus(GPSStatus forcedStatus) {
			GPSStatus status;

			if(forcedStatus == GPSStatus.NotSet){
				if((_device == null) || (!_device.IsOpen)){
					status = GPSStatus.Closed;
				} else if (!_dataReceived){
					status = GPSStatus.OpenButNoData;
				} else if (TimedOut(_lastFixTime)){
					status = GPSStatus.DataButNoCoordinates;
				} else { 
					status = GPSStatus.OK;
				}
			} else {
				status = forcedStatus;
			}

			StatusChangedEventArguments args = new StatusChangedEventArguments(status);
			_currentStatus = status;
			RaiseStatusChangedEvent(args);
		}
		/// <summary>
		/// Example: at 12:00:10 the cutoff is 12:00:06.5, so 12:00:06 counts as timed out and
		/// 12:00:07 does not.
		/// </summary>
		private bool TimedOut(DateTime timeToCheck) {
			bool flag = false;

			if (timeToCheck < DateTime.Now.AddSeconds(DEFAULT_TIMEOUT)) {
				flag = true;
			}
			return flag;
		}
		/// <summary>
		/// Does nothing if the port is missing or already closed, so every exit path can call it.
		/// </summary>
		private void DeInitializeDevice() {
			if((_device != null) && (_device.IsOpen)){
				try {
					_device.BreakState = true;
				} catch (System.IO.IOException) {
					// A port that is gone, as an unplugged device's, refuses the break; it is
					// still closed.
				}
				_device.Close();
			}
		}
		private void InitializeDevice() {
			try {
				// The port name and speed come from _settings, so Open or Initialize must have set
				// it. Framing is 8 data bits, no parity and one stop bit.
				_device = new SerialPort(_settings.ComPort, _settings.BaudRate, Parity.None, 8, StopBits.One);
				// A read waits at most a second, so a silent receiver can't hold the reader.
				_device.ReadTimeout = 1000;
				#region try and catch
				try {
					_device.Open();
				} catch (Exception e) {
					throw e;
				}
				#endregion

				if (!_device.IsOpen) {
					UpdateCurrentStatus(GPSStatus.OpenFailed);
				}
			} catch (Exception e) {
				throw e;
			}
		}
		private bool InitializeCommunication()  {
			bool retVal = false;
			try {
				InitializeDevice();
			} catch (Exception e) {
				throw e;
			}

			if (_device.IsOpen){
				retVal = true;
			}
			return retVal;
		}
		#region Packet Visitor
		private void ExamineIncomingPacket(string sentenceReceived) {
			string codeString = string.Empty;

			// For "$GPGGA,..." the five characters after '$' are "GPGGA". Every other sentence
			// type is ignored.
			codeString = sentenceReceived.Substring(1,5);

			switch (codeString) {
				case "GPGGA":
					ParseGPGGAPacket(sentenceReceived);
					break;
			}
		}
		/// <summary>
		/// Reads two degree digits and seven minute characters and converts minutes to degrees. For
		/// example, "4807.0380" gives 48 + 7.038/60 = 48.1173. A short or malformed line throws,
		/// and ParseGPGGAPacket catches it.
		/// </summary>
		private double GetLatitude(string dataReceived){
			double retVal;
			double left = Convert.ToDouble(dataReceived.Substring(LAT_OFFSET, 2));
			double right = Convert.ToDouble(dataReceived.Substring(20, 7), System.Globalization.CultureInfo.InvariantCulture) / 60;

			retVal = left + right;

			return retVal;
		}
		/// <summary>
		/// Reads three degree digits and seven minute characters, combined as in GetLatitude, and
		/// always returns the sum negated. For example, "01131.0000" gives -(11 + 31/60) =
		/// -11.5167.
		/// </summary>
		private double GetLongitude(string dataReceived) {
			double retVal;
			double left = Convert.ToDouble(dataReceived.Substring(LON_OFFSET, 3));
			double right = Convert.ToDouble(dataReceived.Substring(33, 7), System.Globalization.CultureInfo.InvariantCulture) / 60;

			retVal = -(left + right);

			return retVal;
		}
		private double GetSpeed(string dataReceived) {
			double retVal = 0;
			//no spd and cource over gound on GPGGA
			//use RMC, much more useful for GPGGA.
			return retVal;
		}

		private void ParseGPGGAPacket(string sentenceReceived) {
			LocationFix currentLocationFix = null;

			try {
				double lat = GetLatitude(sentenceReceived);
				double lon = GetLongitude(sentenceReceived);
				currentLocationFix = new LocationFix(GetLatitude(sentenceReceived), GetLongitude(sentenceReceived));
			} catch (Exception e) {
				currentLocationFix = null; //received a bad packet...
			}

			// Any parse exception discards the sentence silently. Only a successful parse
			// refreshes _lastFixTime, which keeps the status at OK.
			if (currentLocationFix != null) {
				_lastFixTime = DateTime.Now;
				PositionReceivedEventArguments args = new PositionReceivedEventArguments(currentLocationFix);
				RaisePositionReceivedEvent(args);
			}

		}
		#endregion
		#endregion

		public override string ToString() {
			return INTERFACE_NAME;
		}
		#region IGPSUnit
		public string InterfaceName {
			get {
				return INTERFACE_NAME;
			}
		}
		public Guid ID {
			get { return INTERFACE_GUID; }
		}

		#region Implemented Methods
		/// <summary>
		/// A port name and non-zero baud rate from the constructor are saved as the settings file,
		/// overwriting any existing one. Otherwise the file is loaded; if that fails, empty
		/// settings are written and used. The reader thread starts only while _readingThread is
		/// null.
		/// </summary>
		public void Open() {
			try {
				//First, determine if we are receiving data for configuration
				// or by deserializing settings file
				if (_comPort != null && _comPort != string.Empty && _baudRate != 0) {
					// This data is for Configuring storage...
					_settings = new GPSSettings();
					_settings.BaudRate = _baudRate;
					_settings.ComPort = _comPort;
					GPSSettings.Save(_settings);
				} else {
					try {
						_settings = GPSSettings.Load();
					} catch {
						_settings = new GPSSettings();
						GPSSettings.Save(_settings);
					}
				}
				//Next, start the thread for processing.
				if (_readingThread == null) {
					ThreadStart t_ThreadStarter = new ThreadStart(ReaderThread);
					_readingThread = new Thread(t_ThreadStarter);
					_readingThread.Name = "Serial GPS Reader";
					_readingThread.Start();
				}
			} catch (Exception e) {
				throw e;
			}
		}
		/// <summary>
		/// Must follow Open, because it uses _readingThread. Join waits until the reader has closed
		/// the port, and Closed is then published on the calling thread.
		/// </summary>
		public void Close() {
			_end = true;
			_readingThread.Abort();
			_readingThread.Join();

			//We are now closing, post an event with off
			UpdateCurrentStatus(GPSStatus.Closed);
		}
		public void Initialize() {
			_settings = GPSSettings.Load();
		}
		public void PowerOff() {
			throw new Exception("This method not implimented for this device.");
		}
		public ProductInformation ProductInfo {
			get {
				return null; // Not yet supported...
			}
		}
		#endregion
		#endregion

		#region Events
		/// <summary>
		/// Add and remove lock on this instance. The Raise methods read the delegates without that
		/// lock and invoke them on the reader thread.
		/// </summary>
		public event PositionReceievedEventHandler PositionReceived {
			add {
				lock (this) {
					m_PositionReceivedEventHandler += value;
				}
			}
			remove {
				lock (this) {
					m_PositionReceivedEventHandler -= value;
				}
			}
		}
		public event StatusChangedEventHandler StatusChanged {
			add {
				lock (this) {
					m_StatusChangedEventHandler += value;
				}
			}
			remove {
				lock (this) {
					m_StatusChangedEventHandler -= value;
				}
			}
		}
		public event DataReceivedEventHandler DataReceived {
			add {
				lock (this) {
					m_DataReceivedEventHandler += value;
				}
			}
 			remove { 
				lock (this) {
					m_DataReceivedEventHandler -= value;
				}
			}
		}

		private void RaisePositionReceivedEvent(PositionReceivedEventArguments args) {
			try {
				if (m_PositionReceivedEventHandler != null) {
					m_PositionReceivedEventHandler(args);
				}
			} catch (Exception e) {
				throw e;
			}
		}
		private void RaiseStatusChangedEvent(StatusChangedEventArguments args) {
			try {
				if (m_StatusChangedEventHandler != null) {
					m_StatusChangedEventHandler(args);
				}
			}catch(Exception e){
				throw e;
			}
		}
		private void RaiseDataReceivedEvent(DataReceivedEventArguments args) {
			try {
				if (m_DataReceivedEventHandler != null) {
					m_DataReceivedEventHandler(args);
				}
			} catch (Exception e) {
				throw e;
			}
		}
		#endregion

		#region DORRELIO.Enterprise.Core.Configuration.IConfigurable Members
		/// <summary>
		/// Returns the saved port and baud rate as one-value string lists. If the file cannot be
		/// read, it returns the defaults from GetInitialConfiguration instead.
		/// </summary>
		public DataProviderParameterTypeCollection GetCurrentConfiguration() {
			DataProviderParameterTypeCollection list = new DataProviderParameterTypeCollection();
			DataProviderParameterType parameter;
			try {
				GPSSettings settings = GPSSettings.Load();

				parameter = new DataProviderParameterType();
				parameter.DataType = DataProviderParameterDataType.Text;
				parameter.ParameterName = "ComPort";
				parameter.ParameterValues = new string[] { settings.ComPort };
				parameter.PublicName = "ComPort";
				list.Add(parameter);

				parameter = new DataProviderParameterType();
				parameter.DataType = DataProviderParameterDataType.Text;
				parameter.ParameterName = "BaudRate";
				parameter.ParameterValues = new string[] { settings.BaudRate.ToString() };
				parameter.PublicName = "BaudRate";
				list.Add(parameter);

				return list;
			} catch {
				return GetInitialConfiguration();
			}
		}
		public DataProviderParameterTypeCollection GetInitialConfiguration() {
			DataProviderParameterTypeCollection list = new DataProviderParameterTypeCollection();
			DataProviderParameterType parameter;
			parameter = new DataProviderParameterType();
			parameter.DataType = DataProviderParameterDataType.Text;
			parameter.ParameterName = "ComPort";
			parameter.ParameterValues = new string[] { "Com2" };
			parameter.PublicName = "ComPort";
			list.Add(parameter);

			parameter = new DataProviderParameterType();
			parameter.DataType = DataProviderParameterDataType.Text;
			parameter.ParameterName = "BaudRate";
			parameter.ParameterValues = new string[] { "4800" };
			parameter.PublicName = "BaudRate";
			list.Add(parameter);
			return list;
		}
		/// <summary>
		/// Starts from cleared settings, so an absent parameter is saved as empty or 0. Unknown
		/// names are ignored, the last duplicate wins, and only ParameterValues[0] is used. A
		/// non-numeric BaudRate throws from Convert.ToInt32 before anything is saved.
		/// </summary>
		public void SetCurrentConfiguration(DataProviderParameterTypeCollection parameters) {
			GPSSettings settings = new GPSSettings();
			foreach (DataProviderParameterType parameter in parameters) {
				switch (parameter.ParameterName) {
					case "ComPort":
						settings.ComPort = parameter.ParameterValues[0];
						break;
					case "BaudRate":
						settings.BaudRate = Convert.ToInt32(parameter.ParameterValues[0]);
						break;
				}
			}
			try {
				GPSSettings.Save(settings);
			} catch (Exception e) {
				throw new SettingsAccessException(e);
			}
		}
		#endregion
	}
}
