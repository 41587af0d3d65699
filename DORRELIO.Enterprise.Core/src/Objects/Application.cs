/*
 * Describes one application by identifier, name, version, platform and user interface, all
 * settable, and exposes the identifier through ID for IBase. The parameterless constructor fills
 * in empty strings and the DotNet1_1 and WindowsForms values but leaves the identifier at its
 * default until ID is assigned.
 */
using System;
using DORRELIO.Enterprise.Core.Interfaces;

namespace DORRELIO.Enterprise.Core.Objects
{
	/// <summary>
	/// Object to define an Application object.
	/// </summary>
	public class Application : IBase
	{	
		/// <summary>
		/// Not set by the parameterless constructor. LocationAssociationBase.Clear, by contrast,
		/// always creates a new UniqueID.
		/// </summary>
		private UniqueID _ID;
		private string _name;
		private string _version;
		private ApplicationPlatform _platform;
		private ApplicationUserInterface _userInterface;


		/// <summary>
		/// Create a new Application object.
		/// </summary>
		public Application()
		{
			// Empty strings rather than null, so a new instance can be compared or concatenated
			// without null checks.
			_name = string.Empty;
			_version = string.Empty;
			// Explicit defaults, so a new instance reports DotNet1_1 and WindowsForms whatever the
			// enums' first members are.
			_platform = ApplicationPlatform.DotNet1_1;
			_userInterface = ApplicationUserInterface.WindowsForms;
		}

		/// <summary>
		/// Create a new Application object.
		/// </summary>
		/// <param name="ID">The identifier object to be used to set the instance's primary key.</param>
		/// <param name="name">The name of the application object.</param>
		/// <param name="version">The version of the application object.</param>
		/// <param name="platform">The platform from <see cref="ApplicationPlatform" /> of the application object.</param>
		/// <param name="userInterface">The user interface from <see cref="ApplicationUserInterface"/> of the application object.</param>
		public Application(UniqueID ID, string name, string version, ApplicationPlatform platform, ApplicationUserInterface userInterface)
		{
			// The full constructor stores its arguments without checks, so a null name or version
			// stays null, unlike the empty strings of the parameterless constructor.
			_ID = ID;
			_name = name;
			_version = version;
			_platform = platform;
			_userInterface = userInterface;
		}

		/// <summary>
		/// <para>Gets or sets the name the application object.</para>
		/// <para>This is a mutable object field.</para>
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// <para>Gets or sets the version of the application object.</para>
		/// <para>This is a mutable object field.</para>
		/// </summary>
		public string Version
		{
			get { return _version; }
			set { _version = value; }
		}

		/// <summary>
		/// <para>Gets or sets the platform from <see cref="ApplicationPlatform" /> of the application object.</para>
		/// <para>This is a mutable object field.</para>
		/// </summary>
		public ApplicationPlatform Platform
		{
			get { return _platform; }
			set { _platform = value; }
		}

		/// <summary>
		/// <para>Gets or sets the user interface from <see cref="ApplicationUserInterface"/> of the application object.</para>
		/// <para>This is a mutable object field.</para>
		/// </summary>
		public ApplicationUserInterface UserInterface
		{
			get { return _userInterface; }
			set { _userInterface = value; }
		}
				
		/// <summary>
		/// Gets or sets the identifier of this instance.
		/// <para>This is a mutable object field.</para>
		/// </summary>
		public UniqueID ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}

	}
}
