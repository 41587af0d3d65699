/*
 * The data provider that the Enterprise Core example hands to DataProviderFactory: a class library
 * whose .dll is copied into a providers folder that the factory scans. Its settings are
 * TYPE|Name|value lines, kept in an AdapterConfiguration subclass saved as
 * ExampleDataProvider.config beside this .dll.
 */
using System;
using System.Collections;
using System.IO;

using DORRELIO.Enterprise.Core;
using DORRELIO.Enterprise.Core.Configuration;
using DORRELIO.Enterprise.Core.Interfaces;

namespace ExampleDataProvider
{
	/// <summary>
	/// Settings of the example provider, saved and loaded as XML beside this assembly.
	/// </summary>
	[Serializable]
	public class ExampleProviderSettings : AdapterConfiguration
	{
		/// <summary>
		/// One TYPE|Name|value line a setting.
		/// </summary>
		public string[] Parameters = new string[0];

		#region Methods
		/// <summary>
		/// Reads the saved settings; FileNotFoundException while none are saved.
		/// </summary>
		public static ExampleProviderSettings Load()
		{
			return (ExampleProviderSettings)Deserialize(typeof(ExampleProviderSettings));
		}

		/// <summary>
		/// Writes these settings over the saved ones.
		/// </summary>
		public void Save()
		{
			Serialize(typeof(ExampleProviderSettings), this);
		}
		#endregion
	}

	/// <summary>
	/// Data provider that the factory finds by its key.
	/// </summary>
	public class ExampleProvider : IDataProviderBase
	{
		#region Constants
		/// <summary>
		/// The key a caller asks the factory for.
		/// </summary>
		public static readonly Guid KEY = new Guid("9a98d668-e2be-4418-ba13-43b3a183f601");
		/// <summary>
		/// Settings written on the first Initialize, while none are saved.
		/// </summary>
		private static readonly string[] INITIAL_PARAMETERS = { "TEXT|LastRun|never", "BOOL|Verbose|False", "PASSWORD|Password|secret" };
		#endregion

		private DataProviderParameterTypeCollection _configuration = new DataProviderParameterTypeCollection();

		#region Methods
		/// <summary>
		/// Loads the saved settings, saving the initial ones first where none are saved.
		/// </summary>
		public void Initialize()
		{
			ExampleProviderSettings oSettings;
			try
			{
				oSettings = ExampleProviderSettings.Load();
			}
			catch (FileNotFoundException)
			{
				oSettings = new ExampleProviderSettings();
				oSettings.Parameters = INITIAL_PARAMETERS;
				oSettings.Save();
			}
			_configuration = ToCollection(oSettings.Parameters);
		}

		public DataProviderParameterTypeCollection GetCurrentConfiguration()
		{
			return _configuration;
		}

		public DataProviderParameterTypeCollection GetInitialConfiguration()
		{
			return ToCollection(INITIAL_PARAMETERS);
		}

		/// <summary>
		/// Takes the given settings and saves them as TYPE|Name|value lines.
		/// </summary>
		public void SetCurrentConfiguration(DataProviderParameterTypeCollection parameters)
		{
			IList oLines = parameters.ConvertToPipeDelimitedStringList();
			ExampleProviderSettings oSettings = new ExampleProviderSettings();
			oSettings.Parameters = new string[oLines.Count];
			oLines.CopyTo(oSettings.Parameters, 0);
			oSettings.Save();
			_configuration = parameters;
		}

		private static DataProviderParameterTypeCollection ToCollection(string[] lines)
		{
			DataProviderParameterTypeCollection oCollection = new DataProviderParameterTypeCollection();
			oCollection.AddPipeDelimitedStringList(lines);
			return oCollection;
		}
		#endregion

		#region Properties
		public UniqueID ID
		{
			get { return new UniqueID(KEY); }
		}

		public string ProviderName
		{
			get { return "Example data provider"; }
		}
		#endregion
	}
}
