/*
 * Finds plug-in types in the .dll files of one folder that implement a given interface, and
 * creates the one whose identifier matches a requested key. Every public lookup goes through
 * GetAvailableDataProviders, which rescans and reloads the folder on each call, so nothing is
 * cached between calls. The folder is held in _path, which a constructor or the Path property
 * sets, and a null or blank path makes every lookup throw AssembliesNotFoundException.
 * GetDataProvider builds on that scan by creating each found type in turn until one reports the
 * key.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using DORRELIO.Enterprise.Core;
using DORRELIO.Enterprise.Core.CommonTools;
using DORRELIO.Enterprise.Core.Interfaces;
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Data
{
	/// <summary>
	/// Locates and instantiates DataProviders that are appropriate to the type requested.
	/// </summary>
	public class DataProviderFactory
	{
		/// <summary>
		/// Folder scanned on each lookup. It may be reassigned through Path between calls, and the
		/// next scan uses the new value.
		/// </summary>
		private string _path;

        /// <summary>
        /// Constructs a <c>DataProviderFactory</c> that searches the current executable directory for
        /// assemblies containing data providers.
        /// </summary>
        public DataProviderFactory()
            : this(DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory())
        { 
        }

		/// <summary>
		/// Creates a new instance that searches the specified <paramref name="path"/> for
		/// providers.
		/// </summary>
		/// <example>
		/// Locate all <c>IDataProvider<PhotoSet></c> providers within the application folder.
		/// <code>
		/// DataProviderFactory factory = new DataProviderFactory(Application.StartupPath);
		/// IList photoSetProviders = factory.GetDataProviders(typeof(IDataProvider<PhotoSet>));
		/// </code>
		/// </example>
		/// <param name="path">
		/// The <c>String</c> where the factory should look for DLLs containing
		/// providers.  Subdirectories are not traversed.
		/// <remarks>
		/// Only directories containing read permission will be searched.
		/// </remarks>
		/// </param>
		public DataProviderFactory(string path)
		{
			_path = path;
		}

		/// <summary>
		/// Returns an <c>IList</c> containing the available providers at the factory's path
		/// that implement <c>IDataProviderBase</c>.
		/// </summary>
		/// <returns>
		/// An <c>IList</c> containing descriptors of the providers.
		/// </returns>
		/// <exception cref="AssembliesNotFoundException">
		/// If no assemblies possibly containing data providers are found at the factory
		/// path.
		/// </exception>
		public IList GetDataProviders()
		{
			// IDataProviderBase is the widest filter. Every type that GetDataProvider can return
			// must implement it.
			return GetDataProviders(typeof(IDataProviderBase));
		}

		/// <summary>
		/// Returns an <c>IList</c> containing the available providers at the factory's path
		/// that implement <paramref name="providerInterface"/>.
		/// </summary>
		/// <param name="providerInterface">A non-null interface type <c>Type</c>.</param>
		/// <returns>
		/// An <c>IList</c> containing descriptors of the providers.
		/// </returns>
		/// <exception cref="AssembliesNotFoundException">
		/// If no assemblies possibly containing data providers are found at the factory
		/// path.
		/// </exception>
		public IList GetDataProviders(Type providerInterface)
		{
			// The list holds Type objects, not instances, so callers must create the providers
			// themselves.
			return GetAvailableDataProviders(providerInterface);
		}

		/// <summary>
		/// Returns a data provider having the specified GUID and implementing <c>IDataProviderBase</c>, if
		/// one exists.
		/// </summary>
		/// <param name="key">The identifier of the requested data provider.</param>
		/// <returns>
		/// An <c>IDataProviderBase</c> having the specified identifier.
		/// </returns>
		/// <exception cref="AssembliesNotFoundException">
		/// If no assemblies possibly containing data providers are found at the factory
		/// path.
		/// </exception>
		/// <exception cref="DataProviderNotFoundException">
		/// If no provider having the specified key is found.
		/// </exception>
		public IDataProviderBase GetDataProvider(Guid key)
		{
			return GetDataProvider(key,typeof(IDataProviderBase));
		}

		/// <summary>
		/// Returns a data provider having the specified GUID, if one exists.
		/// </summary>
		/// <param name="key">The identifier of the requested data provider.</param>
		/// <param name="providerInterface">A non-null interface type <c>Type</c>.</param>
		/// <returns>
		/// An <c>IDataProviderBase</c> having the specified identifier.
		/// </returns>
		/// <exception cref="AssembliesNotFoundException">
		/// If no assemblies possibly containing data providers are found at the factory
		/// path or if path is null or empty.
		/// </exception>
		/// <exception cref="DataProviderNotFoundException">
		/// If no provider having the specified key is found.
		/// </exception>
		public IDataProviderBase GetDataProvider(Guid key,Type providerInterface)
		{
			// This throws before anything is created if the folder holds no matching types. So the
			// not-found exception below only means that types existed but none carried the key.
			IList availableProviders = GetAvailableDataProviders(providerInterface);
			IDataProviderBase sampleProvider;

			foreach( Type providerType in availableProviders )
			{
				try
				{
					// The type needs a public parameterless constructor. Types without one,
					// abstract types, or types that do not implement IDataProviderBase throw here
					// and are skipped by the catch.
					sampleProvider = (IDataProviderBase)Activator.CreateInstance(providerType);

					// Every candidate is built just to read its ID. The first match in file and
					// type order wins, and the later types are never created.
					if( sampleProvider.ID.GuidID == key )
					{
						// Initialize runs only on the matching instance. If it throws, the catch
						// discards that instance and the search goes on through later types, which
						// may share the key.
						sampleProvider.Initialize();
						return sampleProvider;
					}
				}
				catch
				{
					continue;
				}
			}

			// The key and path appear only in the message. The exception's FilePath and
			// DataProviderKey properties are left unset.
			throw new DataProviderNotFoundException(
				string.Format("Unable to find the data provider having key {0} at {1}.",key,_path)
				);
		}

		private IList GetAvailableDataProviders(Type providerInterface)
		{
			// A path of only whitespace counts as unset. Trim serves only this test, and the
			// stored path is used untrimmed.
			if( _path == null ||
				_path.Trim().Length < 1 )
			{
				throw new AssembliesNotFoundException("DataProviderFactory search path not specified.");
			}

			string[] files;
			IList availableDataProviders = new ArrayList();

			// Only the top folder is searched for the .dll pattern. Errors from GetFiles, such as
			// a missing folder or denied access, are not caught and reach the caller.
			files = Directory.GetFiles(_path,"*.dll");
			Assembly theAssembly;
			Type[] theTypes;

			foreach( string filePath in files )
			{
				try
				{
					// Any failure while loading the file or listing its types skips the whole
					// file. One type that cannot load therefore hides every other type in that
					// assembly.
					theAssembly = Assembly.LoadFrom(filePath);
					theTypes = theAssembly.GetTypes();

					foreach( Type theType in theTypes )
					{
						foreach( Type interfaceType in theType.GetInterfaces() )
						{
							// Interfaces are compared by full name instead of by Type identity, so
							// a type still matches when its interface comes from a separate load
							// of the same assembly. GetInterfaces includes inherited interfaces,
							// so types implementing a derived interface match too. The break keeps
							// a type from being added twice.
							if( interfaceType.FullName == providerInterface.FullName )
							{
								availableDataProviders.Add(theType);
								break;
							}
						}
					}
				}
				catch
				{
					continue;
				}
			}
			
			// An empty result is an error rather than an empty list, so callers of
			// GetDataProviders never see a Count of zero.
			if( availableDataProviders.Count > 0 )
			{
				return availableDataProviders;
			}

			throw new AssembliesNotFoundException(
				string.Format("No usable data providers were found that implement {0} at the path {1}.",
				providerInterface.FullName,_path)
				);
		}
		
		/// <summary>
		/// Gets or sets the path to locate data provider assemblies.
		/// </summary>
		public string Path
		{
			get
			{
				return _path;
			}
			set
			{
				_path = value;
			}
		}
	}
}
