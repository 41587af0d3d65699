/*
 * Example for the GPS units: opens the unit named on the command line (serial: Serial from
 * DORRELIO.GPS.Adapters, usb: GARMIN from DORRELIO.GPS.Adapters.USB) through IGPSUnit, prints each
 * status change and each fix, and writes the latest fix with SampleCADScreen's LocationInformation
 * as DORRELIO.LocationFound.xml into the folder named on the command line (SampleCADScreen reads it
 * from its GPSLocation folder). With --configure it first shows ConfigurationDialog with the unit's
 * parameters and applies the result. Enter closes the unit.
 *   GPSExample.exe serial|usb FOLDER [--configure]
 */
using System;
using System.IO;
using DORRELIO.Enterprise.Core.Configuration;
using DORRELIO.Enterprise.Core.Configuration.Presentation.WindowsForms;
using DORRELIO.GPS.Adapters;
using DORRELIO.GPS.Adapters.USB;
using DORRELIO.GPS.Core;
using DORRELIO.GPS.Core.Interfaces;
using DORRELIO.GPS.Core.Objects;
using SampleCADScreen;

namespace GPSExample
{
	class Program
	{
		#region Members
		private static IGPSUnit _unit;
		private static string _folder;
		/// <summary>
		/// The units raise StatusChanged on every pass of their reader loops; only a change is printed.
		/// </summary>
		private static GPSStatus _lastStatus = GPSStatus.NotSet;
		private static bool _productShown;
		#endregion

		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 2 || (args[0] != "serial" && args[0] != "usb"))
			{
				Console.Error.WriteLine("usage: GPSExample.exe serial|usb FOLDER [--configure]");
				return 2;
			}
			_unit = (args[0] == "serial") ? (IGPSUnit)new Serial() : new GARMIN();
			_folder = args[1];
			Directory.CreateDirectory(_folder);

			if (args.Length > 2 && args[2] == "--configure")
			{
				Configure();
			}

			_unit.StatusChanged += new DORRELIO.GPS.Core.Events.StatusChangedEventHandler(OnStatusChanged);
			_unit.PositionReceived += new DORRELIO.GPS.Core.Events.PositionReceievedEventHandler(OnPositionReceived);
			_unit.Open();
			Console.WriteLine("Opened {0}:{1}", _unit.InterfaceName, DescribeConfiguration(_unit.GetCurrentConfiguration()));

			Console.ReadLine();
			_unit.Close();
			return 0;
		}

		#region Methods
		/// <summary>
		/// Shows the unit's current parameters in ConfigurationDialog; Save stores the edited ones.
		/// </summary>
		private static void Configure()
		{
			using (ConfigurationDialog oDialog = new ConfigurationDialog())
			{
				oDialog.ComponentTitle = _unit.InterfaceName;
				oDialog.AvailableParameters = _unit.GetCurrentConfiguration();
				if (oDialog.HasVisibleParameters)
				{
					oDialog.ShowDialog();
				}
				if (oDialog.ApplyChanges)
				{
					_unit.SetCurrentConfiguration(oDialog.AvailableParameters);
				}
			}
		}

		private static string DescribeConfiguration(DataProviderParameterTypeCollection parameters)
		{
			string szText = string.Empty;
			foreach (DataProviderParameterType oParameter in parameters)
			{
				szText += " " + oParameter.ParameterName + "=" + string.Join(",", oParameter.ParameterValues);
			}
			return szText;
		}
		#endregion

		#region Event Handlers
		private static void OnStatusChanged(StatusChangedEventArguments e)
		{
			if (e.CurrentStatus != _lastStatus)
			{
				_lastStatus = e.CurrentStatus;
				Console.WriteLine("Status: {0}", e.CurrentStatus);
			}

			ProductInformation oProduct = _unit.ProductInfo;
			if (!_productShown && oProduct != null)
			{
				_productShown = true;
				Console.WriteLine("Product: {0}, software version {1}, {2}", oProduct.ProductNumber, oProduct.SoftwareVersion,
					string.Join("; ", oProduct.ProductDescription).TrimEnd(';', ' '));
			}
		}

		private static void OnPositionReceived(PositionReceivedEventArguments e)
		{
			LocationInformation oLocation = new LocationInformation();
			oLocation.Latitude = e.Location.Latitude;
			oLocation.Longitude = e.Location.Longitude;
			LocationInformation.Save(oLocation, _folder);

			Console.WriteLine("Fix: latitude {0:0.000000}, longitude {1:0.000000}, speed {2:0.0} mph", e.Location.Latitude, e.Location.Longitude, e.Location.Speed);
		}
		#endregion
	}
}
