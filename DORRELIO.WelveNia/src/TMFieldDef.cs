/*
 * Describes one data field by name, CLR type, a settings string and maximum length.
 */
using System;

namespace DORRELIO.WelveNia
{
	// Used to hold field definitions
	public struct TMFieldDef 
	{
		public string Name;
		public Type DataType;
		public string ApplicationSettings;
		public int MaxLength;
	}
}
