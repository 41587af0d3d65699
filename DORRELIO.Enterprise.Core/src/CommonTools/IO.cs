/*
 * Small path helpers. One gets the folder of the running assembly from its CodeBase, optionally
 * with a trailing separator, and the other keeps only the file name part of a path.
 */
using System;
using System.IO;
using System.Reflection;

namespace DORRELIO.Enterprise.Core.CommonTools
{
	public class IO
	{
		public static string GetExecutingDirectory()
		{
			return GetExecutingDirectory(true);
		}

		public static string GetExecutingDirectory(bool includeTrailingSlash)
		{
			// Get the directory we are executing from: the CodeBase URI (file:///...) turned into a local path.
			string executingDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
			// The separator appended is Path.DirectorySeparatorChar, so C:\App becomes C:\App\ on
			// Windows and /app becomes /app/ elsewhere.
			if (includeTrailingSlash)
			{
				return string.Format ("{0}{1}", executingDirectory, Path.DirectorySeparatorChar);
			}

			return executingDirectory;
		}

		public static string DropDirectoryFromFile(string FullFilePath)
		{
			string tmpstr = FullFilePath;
			int pos;
			// LastIndexOf returns -1 when the path has no separator, so Substring(0) returns the
			// whole string; a path that ends in a separator yields an empty string.
			pos = tmpstr.LastIndexOf(Path.DirectorySeparatorChar);
			return tmpstr.Substring(pos + 1);

		}
	}
}
