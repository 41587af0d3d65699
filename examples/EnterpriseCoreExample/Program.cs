/*
 * Example for DORRELIO.Enterprise.Core: does what a caller of the library does. It finds the
 * example provider through DataProviderFactory in the providers folder beside this program, saves
 * a changed setting through it and reads it back, then uses UniqueID, DateTimeFunctions,
 * LogEntry, LocationAssociation and Session objects. Usage: EnterpriseCoreExample.exe [date]
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;

using DORRELIO.Enterprise.Core;
using DORRELIO.Enterprise.Core.Collections;
using DORRELIO.Enterprise.Core.CommonTools;
using DORRELIO.Enterprise.Core.Configuration;
using DORRELIO.Enterprise.Core.Data;
using DORRELIO.Enterprise.Core.Exceptions;
using DORRELIO.Enterprise.Core.Objects;
using IDataProviderBase = DORRELIO.Enterprise.Core.Interfaces.IDataProviderBase;

namespace EnterpriseCoreExample
{
	class Program
	{
		/// <summary>
		/// Key of the provider in ExampleDataProvider.dll.
		/// </summary>
		private static readonly Guid PROVIDER_KEY = new Guid("9a98d668-e2be-4418-ba13-43b3a183f601");

		static void Main(string[] args)
		{
			// The invariant culture reads the date argument the same way whatever the machine's
			// regional settings. Text it can't read throws FormatException and ends the program.
			DateTime dtDate = args.Length > 0 ? DateTime.Parse(args[0], CultureInfo.InvariantCulture) : DateTime.Today;

			// Data providers: the factory scans the .dll files of one folder.
			DataProviderFactory oFactory = new DataProviderFactory(Path.Combine(IO.GetExecutingDirectory(), "providers"));
			// Prints each provider type the factory found in the providers folder.
			foreach (Type oType in oFactory.GetDataProviders())
				Console.WriteLine("Provider type: {0}", oType.FullName);
			// An unknown key throws DataProviderNotFoundException, as the lookup with a random
			// Guid below shows.
			IDataProviderBase oProvider = oFactory.GetDataProvider(PROVIDER_KEY);
			Console.WriteLine("Provider {0}: {1}", oProvider.ID, oProvider.ProviderName);
			PrintSettings("Saved settings", oProvider.GetCurrentConfiguration());

			DataProviderParameterTypeCollection oSettings = oProvider.GetCurrentConfiguration();
			DataProviderParameterType oLastRun = oSettings[0];
			// The first setting is given the current time in the sortable "s" format.
			oLastRun.ParameterValues = new string[] { DateTime.Now.ToString("s") };
			// The changed item is written back by index, so the collection holds the change
			// whether the indexer returned a copy or the item itself.
			oSettings[0] = oLastRun;
			oProvider.SetCurrentConfiguration(oSettings);
			// The values are read back through a new lookup by key, not through the provider
			// object already held.
			PrintSettings("Read back", oFactory.GetDataProvider(PROVIDER_KEY).GetCurrentConfiguration());
			try
			{
				// A newly generated Guid matches no provider, so this only shows the not-found
				// message.
				oFactory.GetDataProvider(Guid.NewGuid());
			}
			catch (DataProviderNotFoundException oException)
			{
				Console.WriteLine("Other key: {0}", oException.Message);
			}

			// Identifiers and their text form.
			foreach (UniqueID oID in new UniqueID[] { new UniqueID(PROVIDER_KEY), new UniqueID(42), new UniqueID(42L), new UniqueID("unit-7") })
				Console.WriteLine("UniqueID {0}: XmlValue {1}, parsed back equal: {2}", oID, oID.XmlValue, UniqueID.Parse(oID.XmlValue).Equals(oID));

			// Calendar ranges of the date.
			Console.WriteLine("{0:yyyy-MM-dd} ({1}): week {2}", dtDate, DateTimeFunctions.GetMonthName(dtDate), DateTimeFunctions.GetWeekNumber(dtDate));
			// Every range is built from dtDate, not today, so a date argument shows the ranges
			// around that date.
			PrintRange("This week", DateTimeFunctions.GetThisWeek(dtDate));
			PrintRange("Last week", DateTimeFunctions.GetLastWeek(dtDate));
			PrintRange("This month", DateTimeFunctions.GetThisMonth(dtDate));
			PrintRange("Last month", DateTimeFunctions.GetLastMonth(dtDate));
			PrintRange("This quarter", DateTimeFunctions.GetThisQuarter(dtDate));
			PrintRange("Last quarter", DateTimeFunctions.GetLastQuarter(dtDate));
			PrintRange("This year", DateTimeFunctions.GetThisYear(dtDate));
			PrintRange("Last year", DateTimeFunctions.GetLastYear(dtDate));

			// A log entry, its type and severity kept in step, saved to bytes and read back.
			LogEntry oEntry = new LogEntry(DateTime.Now, "Provider loaded", "EnterpriseCoreExample", "Example", "Initialize", "Main", LogEntry.EntryType.Warning, LogEntry.EntrySeverity.Critical);
			// The entry is turned into bytes and read back, and the fields printed are those of
			// the copy read back.
			byte[] aBytes = LogEntry.Serialize(oEntry);
			LogEntry oRead = LogEntry.Deserialize(aBytes);
			Console.WriteLine("LogEntry {0}/{1} '{2}' from {3}, {4} bytes", oRead.Type, oRead.Severity, oRead.Message, oRead.Source, aBytes.Length);

			// A place with its whole hierarchy.
			LocationAssociation oLocation = new LocationAssociation();
			// These lines write through Country, State and the other parts, so each must already
			// exist after the LocationAssociation constructor, or a NullReferenceException
			// follows.
			oLocation.Country.Name = "United States";
			oLocation.Country.Abbreviation = "US";
			oLocation.CountryRegion.Name = "Midwest";
			oLocation.State.Name = "Ohio";
			oLocation.State.Abbreviation = "OH";
			oLocation.State.Code = "39";
			oLocation.StateRegion.Name = "Northwest";
			oLocation.County.Name = "Lucas";
			oLocation.Township.Name = "Sylvania";
			oLocation.CityTown.Name = "Toledo";
			Console.WriteLine("Location {0}: {1}, {2}, {3}, {4}", oLocation.FullEntityName, oLocation.CityTown, oLocation.Township, oLocation.State, oLocation.Country);

			// Sessions of an application.
			Application oApplication = new Application(new UniqueID(7), "EnterpriseCoreExample", "1.0", ApplicationPlatform.DotNet2_0, ApplicationUserInterface.Console);
			// A Session with a Guid ID and a NetworkSession with a long ID share one collection.
			// GetType().Name in the loop tells them apart.
			SessionCollection oSessions = new SessionCollection();
			oSessions.Add(new Session(new UniqueID(Guid.NewGuid()), oApplication, true, DateTime.Now, DateTime.Now, "<session />"));
			oSessions.Add(new NetworkSession(new UniqueID(1001L), oApplication, true, DateTime.Now, DateTime.Now, "<session />", IPAddress.Loopback, "localhost"));
			foreach (Session oSession in oSessions)
				Console.WriteLine("{0} {1} of {2} {3}, valid {4}", oSession.GetType().Name, oSession.ID, oSession.CallingApplication.Name, oSession.CallingApplication.Version, oSession.IsValid);
		}

		/// <summary>
		/// Prints the title, then each setting in its pipe-delimited form, all on one line
		/// separated by spaces.
		/// </summary>
		private static void PrintSettings(string title, DataProviderParameterTypeCollection settings)
		{
			Console.Write(title + ":");
			foreach (string szLine in settings.ConvertToPipeDelimitedStringList())
				Console.Write(" " + szLine);
			Console.WriteLine();
		}

		/// <summary>
		/// Prints a range's Begin and End as dates only.
		/// </summary>
		private static void PrintRange(string title, DateRange range)
		{
			Console.WriteLine("{0}: {1:yyyy-MM-dd} to {2:yyyy-MM-dd}", title, range.Begin, range.End);
		}
	}
}
