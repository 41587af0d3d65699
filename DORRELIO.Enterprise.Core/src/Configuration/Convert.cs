/*
 * Turns a DataProviderParameterType into a line such as TEXT|Name|value and parses such lines
 * back; DataProviderParameterTypeCollection uses it for its string lists. The first field is the
 * data type keyword, the second is PublicName, and the third is the first entry of
 * ParameterValues.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Text;

namespace DORRELIO.Enterprise.Core.Configuration
{
	/// <summary>
	/// Converts an IList of pipe delimited strings to a DataProviderParameterType and its reverse.
	/// </summary>
	class Convert
	{
		#region Constants
		/// <summary>
		/// Delimited string separator.
		/// </summary>
		private const char PIPE = '|';
		/// <summary>
		/// Text string in a pipe delimited string.
		/// </summary>
		private const string TEXT = "TEXT";
		/// <summary>
		/// Password string in a pipe delimited string.
		/// </summary>
		private const string PASSWORD = "PASSWORD";
		/// <summary>
		/// Boolean string in a pipe delimited string.
		/// </summary>
		private const string BOOL = "BOOL";
		#endregion


		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Convert() {}
		#endregion


		#region Methods
		internal static DataProviderParameterType FromPipeDelimitedString(string pipeDelimitedString)
		{
			DataProviderParameterType dataProviderParameterType = new DataProviderParameterType();
			// There is no escaping, so a pipe inside the name or value creates extra fields.
			// Fields beyond the third are ignored; for example, TEXT|Path|a|b stores the value a.
			string[] s = pipeDelimitedString.Split(PIPE);
			// With fewer than three fields, nothing is parsed and the new object is returned as
			// constructed.
			if (s.Length > 2)
			{
				// Keyword matching is case-sensitive, and an unknown keyword leaves DataType as
				// constructed while name and value are still set.
				switch (s[0])
				{
					case "TEXT":
						dataProviderParameterType.DataType = DataProviderParameterDataType.Text;
						break;
					case "PASSWORD":
						dataProviderParameterType.DataType = DataProviderParameterDataType.Password;
						break;
					case "BOOL":
						dataProviderParameterType.DataType = DataProviderParameterDataType.Boolean;
						break;
				}
				dataProviderParameterType.PublicName = s[1];
				// The new object holds no ParameterValues yet, so the value becomes its only entry.
				dataProviderParameterType.ParameterValues = new string[] { s[2] };
			}

			return dataProviderParameterType;
		}

		internal static string ToPipeDelimitedString(DataProviderParameterType parameter)
		{
			StringBuilder sb = new StringBuilder();
			// FilePath and FolderPath are written as TEXT, so parsing returns them as Text. A data
			// type outside these cases writes no keyword, and the line then starts with the pipe.
			switch (parameter.DataType)
			{
				case DataProviderParameterDataType.Text:
				case DataProviderParameterDataType.FilePath:
				case DataProviderParameterDataType.FolderPath:
					sb.Append(TEXT);
					break;
				case DataProviderParameterDataType.Password:
					sb.Append(PASSWORD);
					break;
				case DataProviderParameterDataType.Boolean:
					sb.Append(BOOL);
					break;
			}
			// Field order must stay type, name, value, because FromPipeDelimitedString reads the
			// fields by position.
			sb.Append(PIPE);
			sb.Append(parameter.PublicName);
			sb.Append(PIPE);
			sb.Append(parameter.ParameterValues[0]);

			return sb.ToString();
		}
		#endregion
	}
}
