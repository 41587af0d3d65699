/*
 * Tests the enterprise core library: a factory that loads data provider types from a folder of
 * assemblies, parameter collections and their pipe-delimited text form, UniqueID's prefixed text
 * form, date-range helpers, log entries and their byte form, location names and typed session
 * collections. xUnit builds a new instance for each test, so the constructor and Dispose delete
 * the provider's settings file around every test. The adapter configuration test relies on this,
 * because getting the provider writes that file afresh. The assembly-wide setting in FormDriver
 * turns off parallel test runs, so tests sharing that file do not overlap.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using DORRELIO.Enterprise.Core;
using DORRELIO.Enterprise.Core.Collections;
using DORRELIO.Enterprise.Core.CommonTools;
using DORRELIO.Enterprise.Core.Configuration;
using DORRELIO.Enterprise.Core.Data;
using DORRELIO.Enterprise.Core.Exceptions;
using DORRELIO.Enterprise.Core.Interfaces;
using DORRELIO.Enterprise.Core.Objects;
using Xunit;

namespace DORRELIO.Tests
{
	public class EnterpriseCoreTests : IDisposable
	{
		/// <summary>
		/// Key of the example provider in ProviderFolder; the factory test checks that the provider
		/// returned for it reports this same GUID.
		/// </summary>
		static readonly Guid ProviderKey = new Guid("9a98d668-e2be-4418-ba13-43b3a183f601");
		/// <summary>
		/// The path comes from the test assembly's CodeBase URI, turned into a local path, so it
		/// names a providers folder beside the build output.
		/// </summary>
		static readonly string ProviderFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(EnterpriseCoreTests).Assembly.CodeBase).LocalPath), "providers");
		/// <summary>
		/// The example provider saves its settings here, beside its assembly.
		/// </summary>
		static readonly string ProviderSettings = Path.Combine(ProviderFolder, "ExampleDataProvider.config");

		public EnterpriseCoreTests()
		{
			// File.Delete does nothing when the file is absent, so this is harmless on a first
			// run.
			File.Delete(ProviderSettings);
		}

		public void Dispose()
		{
			// Removing the file after each test keeps a saved configuration from reaching a later
			// test or run.
			File.Delete(ProviderSettings);
		}

		[Fact]
		public void FactoryGivesTheProviderForItsKeyAndNoneForAnother()
		{
			DataProviderFactory oFactory = new DataProviderFactory(ProviderFolder);
			IList oTypes = oFactory.GetDataProviders();
			// Scanning the folder must find exactly one provider type.
			Assert.Equal("ExampleDataProvider.ExampleProvider", Assert.Single(oTypes.Cast<Type>()).FullName);

			IDataProviderBase oProvider = oFactory.GetDataProvider(ProviderKey);
			Assert.Equal(ProviderKey, oProvider.ID.GuidID);
			Assert.Equal("Example data provider", oProvider.ProviderName);
			// The example provider starts with three configuration parameters.
			Assert.Equal(3, oProvider.GetCurrentConfiguration().Count);

			// An unknown key throws DataProviderNotFoundException, while a folder holding no
			// matching assemblies throws AssembliesNotFoundException instead.
			Assert.Throws<DataProviderNotFoundException>(() => oFactory.GetDataProvider(Guid.NewGuid()));
			// Asking for providers of the session interface finds none and throws, rather than
			// returning an empty list.
			Assert.Throws<AssembliesNotFoundException>(() => oFactory.GetDataProviders(typeof(ISessionDataProvider)));
			// A uniquely named empty temp folder covers the case of no assemblies at all; finally
			// removes it even when an assertion fails.
			string szEmpty = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(szEmpty);
			try
			{
				Assert.Throws<AssembliesNotFoundException>(() => new DataProviderFactory(szEmpty).GetDataProvider(ProviderKey));
				// A blank folder path fails the same way as an empty folder.
				Assert.Throws<AssembliesNotFoundException>(() => new DataProviderFactory(" ").GetDataProviders());
			}
			finally
			{
				Directory.Delete(szEmpty);
			}
		}

		[Fact]
		public void AdapterConfigurationSavesBesideTheProviderAndLoadsBack()
		{
			IDataProviderBase oProvider = new DataProviderFactory(ProviderFolder).GetDataProvider(ProviderKey);
			// The file exists here only because getting the provider wrote it, since the
			// constructor deleted it.
			Assert.True(File.Exists(ProviderSettings));

			DataProviderParameterTypeCollection oSettings = oProvider.GetCurrentConfiguration();
			DataProviderParameterType oLastRun = oSettings[0];
			oLastRun.ParameterValues = new string[] { "2024-01-03" };
			// The edited parameter is put back by index, and the whole collection then goes to
			// SetCurrentConfiguration, which saves it.
			oSettings[0] = oLastRun;
			oProvider.SetCurrentConfiguration(oSettings);

			IDataProviderBase oReloaded = new DataProviderFactory(ProviderFolder).GetDataProvider(ProviderKey);
			// A new factory and provider read the value back from the file, which holds the same
			// TYPE|name|value line.
			Assert.Equal("TEXT|LastRun|2024-01-03", oReloaded.GetCurrentConfiguration().ConvertToPipeDelimitedStringList()[0]);
			Assert.Contains("TEXT|LastRun|2024-01-03", File.ReadAllText(ProviderSettings));
		}

		[Fact]
		public void PipeDelimitedLinesBecomeParametersAndBack()
		{
			DataProviderParameterTypeCollection oCollection = new DataProviderParameterTypeCollection();
			// Each line is TYPE|name|value; the last one has a fourth field, and only the first
			// value after the name is kept, as both conversions below show.
			oCollection.AddPipeDelimitedStringList(new string[] { "TEXT|Folder|/tmp", "PASSWORD|Password|secret", "BOOL|Verbose|True", "TEXT|Path|a|b" });

			Assert.Equal(DataProviderParameterDataType.Password, oCollection[1].DataType);
			Assert.Equal("Verbose", oCollection[2].PublicName);
			// The values-only form takes the third field of each line, in order.
			Assert.Equal(new string[] { "/tmp", "secret", "True", "a" }, oCollection.ConvertToValuesOnlyStringList().Cast<string>());
			Assert.Equal(new string[] { "TEXT|Folder|/tmp", "PASSWORD|Password|secret", "BOOL|Verbose|True", "TEXT|Path|a" }, oCollection.ConvertToPipeDelimitedStringList().Cast<string>());

			DataProviderParameterType oFile = oCollection[0];
			oFile.DataType = DataProviderParameterDataType.FilePath;
			oCollection[0] = oFile;
			// FilePath is still written as TEXT, so the pipe form does not tell a file path from
			// plain text.
			Assert.Equal("TEXT|Folder|/tmp", oCollection.ConvertToPipeDelimitedStringList()[0]);

			// Design-time code describes a parameter by a constructor that recreates all of it.
			InstanceDescriptor oDescriptor = (InstanceDescriptor)TypeDescriptor.GetConverter(oFile).ConvertTo(oFile, typeof(InstanceDescriptor));
			// Invoking the descriptor runs the constructor it describes, and the result must carry
			// FilePath, not TEXT, along with the name and values.
			DataProviderParameterType oRecreated = (DataProviderParameterType)oDescriptor.Invoke();
			Assert.Equal(DataProviderParameterDataType.FilePath, oRecreated.DataType);
			Assert.Equal("Folder", oRecreated.PublicName);
			Assert.Equal(new string[] { "/tmp" }, oRecreated.ParameterValues);
		}

		[Fact]
		public void UniqueIDKeepsItsKindThroughXmlValueAndParse()
		{
			Guid oGuid = Guid.NewGuid();
			// Each kind of id is written with a one-letter prefix, G for a GUID here; Parse reads
			// the prefix to choose the kind.
			Assert.Equal("G" + oGuid, new UniqueID(oGuid).XmlValue);
			Assert.Equal(42L, UniqueID.Parse(new UniqueID(42L).XmlValue).LongID);
			Assert.Equal(42, UniqueID.Parse("I42").IntID);
			Assert.Equal(oGuid, UniqueID.Parse("G" + oGuid).GuidID);
			Assert.Equal("unit-7", UniqueID.Parse("Sunit-7").StringID);
			// An id built from digit text compares equal to the int id of the same number.
			Assert.Equal(new UniqueID(5), new UniqueID("5"));

			UniqueID oID = new UniqueID("x");
			// Setting XmlValue changes the kind: after L9 the id is a long, and the earlier string
			// is reported as empty.
			oID.XmlValue = "L9";
			Assert.Equal(9L, oID.LongID);
			Assert.Equal(string.Empty, oID.StringID);

			// An unknown prefix is dropped and the rest is taken as a string; a known prefix whose
			// value does not fit, or no text at all, fails.
			Assert.Equal("abc", UniqueID.Parse("Xabc").StringID);
			Exception oError = Assert.Throws<Exception>(() => UniqueID.Parse("Inot-a-number"));
			Assert.IsType<FormatException>(oError.InnerException);
			Assert.Throws<Exception>(() => UniqueID.Parse(string.Empty));
		}

		[Fact]
		public void DateTimeFunctionsGiveWeekNumbersAndRanges()
		{
			// In each case asserted, the weeks follow ISO 8601 numbering: the last days of
			// December can be week 1 of the next year, early January can be week 53 of the year
			// before, and a year can end in week 52 or 53.
			Assert.Equal(1, DateTimeFunctions.GetWeekNumber(new DateTime(2024, 1, 3)));
			Assert.Equal(1, DateTimeFunctions.GetWeekNumber(new DateTime(2018, 12, 31)));
			Assert.Equal(53, DateTimeFunctions.GetWeekNumber(new DateTime(2020, 12, 31)));
			Assert.Equal(53, DateTimeFunctions.GetWeekNumber(new DateTime(2021, 1, 1)));
			Assert.Equal(52, DateTimeFunctions.GetWeekNumber(new DateTime(2023, 12, 31)));

			// A week runs Monday to Sunday and can cross a year boundary.
			AssertRange(2018, 12, 31, 2019, 1, 6, DateTimeFunctions.GetThisWeek(new DateTime(2019, 1, 2)));
			AssertRange(2023, 12, 25, 2023, 12, 31, DateTimeFunctions.GetLastWeek(new DateTime(2024, 1, 3)));
			// A month range ends on the last day of the month, including the leap day in a
			// leap-year February.
			AssertRange(2024, 2, 1, 2024, 2, 29, DateTimeFunctions.GetThisMonth(new DateTime(2024, 2, 10)));
			AssertRange(2024, 2, 1, 2024, 2, 29, DateTimeFunctions.GetLastMonth(new DateTime(2024, 3, 31)));
			AssertRange(2024, 10, 1, 2024, 12, 31, DateTimeFunctions.GetThisQuarter(new DateTime(2024, 11, 3)));
			// Last quarter, asked in January, falls in the previous year.
			AssertRange(2023, 10, 1, 2023, 12, 31, DateTimeFunctions.GetLastQuarter(new DateTime(2024, 1, 15)));
			AssertRange(2024, 1, 1, 2024, 12, 31, DateTimeFunctions.GetThisYear(new DateTime(2024, 6, 10)));
			AssertRange(2023, 1, 1, 2023, 12, 31, DateTimeFunctions.GetLastYear(new DateTime(2024, 2, 29)));
		}

		/// <summary>
		/// DateTime equality is exact, so the helpers must return Begin and End at midnight with no
		/// time part, and End is the last day itself.
		/// </summary>
		static void AssertRange(int beginYear, int beginMonth, int beginDay, int endYear, int endMonth, int endDay, DateRange range)
		{
			Assert.Equal(new DateTime(beginYear, beginMonth, beginDay), range.Begin);
			Assert.Equal(new DateTime(endYear, endMonth, endDay), range.End);
		}

		[Fact]
		public void LogEntryKeepsTypeAndSeverityInStepAndSurvivesBytes()
		{
			LogEntry oEntry = new LogEntry(new DateTime(2024, 1, 3, 10, 0, 0), "disk full", "Example", "App", "Write", "Main", LogEntry.EntryType.Warning, LogEntry.EntrySeverity.Critical);
			// A Critical severity forces the type to Error, even though Warning was passed in.
			Assert.Equal(LogEntry.EntryType.Error, oEntry.Type);
			oEntry.Type = LogEntry.EntryType.Warning;
			// Setting the type back to Warning lowers the severity to Major.
			Assert.Equal(LogEntry.EntrySeverity.Major, oEntry.Severity);
			// An Error type given with Information severity keeps Information.
			Assert.Equal(LogEntry.EntrySeverity.Information, new LogEntry(DateTime.Now, "x", "", "", "", "", LogEntry.EntryType.Error, LogEntry.EntrySeverity.Information).Severity);
			LogEntry oInformation = new LogEntry("note");
			oInformation.Severity = LogEntry.EntrySeverity.Minor;
			// Raising a plain note's severity to Minor turns its type into Warning.
			Assert.Equal(LogEntry.EntryType.Warning, oInformation.Type);

			// The byte round trip keeps the message, the time, and the type and severity as
			// adjusted above.
			LogEntry oRead = LogEntry.Deserialize(LogEntry.Serialize(oEntry));
			Assert.Equal("disk full", oRead.Message);
			Assert.Equal(new DateTime(2024, 1, 3, 10, 0, 0), oRead.DateLogged);
			Assert.Equal(LogEntry.EntryType.Warning, oRead.Type);
			Assert.Equal(LogEntry.EntrySeverity.Major, oRead.Severity);

			// The binder refuses any type a LogEntry is not made of.
			MemoryStream oStream = new MemoryStream();
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(oStream, new Version(1, 2));
			Assert.Throws<SerializationException>(() => LogEntry.Deserialize(oStream.ToArray()));
		}

		[Fact]
		public void LocationAssociationNamesStateRegionAndCounty()
		{
			LocationAssociation oLocation = new LocationAssociation();
			oLocation.State.Name = "Ohio";
			oLocation.State.Abbreviation = "OH";
			oLocation.State.Code = "39";
			oLocation.StateRegion.Name = "Northwest";
			oLocation.County.Name = "Lucas";
			oLocation.CityTown.Name = "Toledo";
			// The full name joins the abbreviation, region and county with hyphens; the city, the
			// state's full name and its code are left out.
			Assert.Equal("OH-Northwest-Lucas", oLocation.FullEntityName);
			// State.ToString gives the name, then the abbreviation, then the code in parentheses.
			Assert.Equal("Ohio - OH (39)", oLocation.State.ToString());

			oLocation.StateRegion.Name = string.Empty;
			// Once the region is empty, the county drops out too, leaving only the abbreviation.
			Assert.Equal("OH", oLocation.FullEntityName);
			// Clear empties every part, the city included.
			oLocation.Clear();
			Assert.Equal(string.Empty, oLocation.FullEntityName);
			Assert.Equal(string.Empty, oLocation.CityTown.Name);
		}

		[Fact]
		public void SessionCollectionHoldsSessionsOfEveryKind()
		{
			Application oApplication = new Application(new UniqueID(7), "Example", "1.0", DORRELIO.Enterprise.Core.Objects.ApplicationPlatform.DotNet2_0, DORRELIO.Enterprise.Core.Objects.ApplicationUserInterface.Console);
			SessionCollection oSessions = new SessionCollection();
			oSessions.Add(new Session(new UniqueID(1), oApplication, true, DateTime.Now, DateTime.Now, "<s />"));
			oSessions.Add(new NetworkSession(new UniqueID(2L), oApplication, true, DateTime.Now, DateTime.Now, "<s />", IPAddress.Loopback, "localhost"));

			// IndexOf finds the entry it is given at its insertion position.
			Assert.Equal(1, oSessions.IndexOf(oSessions[1]));
			Assert.Equal("localhost", ((NetworkSession)oSessions[1]).RemoteHost);
			Assert.Equal("Example", oSessions[0].CallingApplication.Name);
			// Through the untyped IList interface, any object that is not a session is refused
			// with ArgumentOfWrongTypeException.
			Assert.Throws<ArgumentOfWrongTypeException>(() => ((IList)oSessions).Add(new LogEntry()));
		}
	}
}
