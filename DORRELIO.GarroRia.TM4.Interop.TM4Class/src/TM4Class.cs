/*
 * Stores marker data for a map display and defines exceptions for overlay and layer work.
 * MapDisplayItems holds an ID, colour and X/Y position, and AVLItem inherits these and adds age,
 * icon file name and note. Setters that enforce a limit check the new value first and throw
 * System.Exception when it is over, so the field keeps its previous value. Every exception class
 * derives from TM4ClassException, whose constructors put their own prefix in front of the message
 * a subclass passes up, so subclass messages carry both prefixes.
 */
using System;
namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
	public class MapDisplayItems
	{
		#region Private Data Members

		private string m_id;
		private int m_color;
		private int m_x;
		private int m_y;

		#endregion

		#region Constructors

		public MapDisplayItems()
		{
		}

		#endregion

		#region Public Properties

		public string ID
		{
			get {return m_id;}
			set
			{
				// A null value fails on Length with a NullReferenceException before the limit is
				// checked; a 10-character ID is stored and an 11-character one throws.
				if(value.Length <= 10)
					m_id = value;
				else
					throw new System.Exception("ID field is limited to 10 Characters");
			}
		}

		public int Color
		{
			get {return m_color;}			
			set {m_color = value;}
		}

		public int X
		{
			get {return m_x;}
			set{m_x = value;}
		}

		public int Y
		{
			get {return m_y;}
			set{m_y = value;}
		}

		#endregion
	}

	public class AVLItem: MapDisplayItems
	{
		#region Private Data Members

		private int m_age;
		private string m_iconfile;
		private string m_note;

		#endregion

		#region Constructors

		public AVLItem()
		{
		}

		#endregion

		#region Public Properties

		public int Age
		{
			get { return m_age; }
			set
			{
				// Only an upper bound is checked: 255 is stored, 256 throws, and any negative
				// number is accepted.
				if(value <= 255)
					m_age = value;
				else
					throw new System.Exception("The Age of the Unit is limited to 255");
			}
		}

		public string IconFile
		{
			get { return m_iconfile; }
			set
			{
				// A null name fails on Length the same way as ID, and a name of 17 characters or
				// more throws without changing the stored name.
				if(value.Length <= 16)
					m_iconfile = value;
				else
					throw new System.Exception("The IconFile name is limited to 16 characters");
			}
		}

		public string Note
		{
			get { return m_note; }
			set
			{
				// Notes of up to 216 characters are stored; 217 throws and the previous note
				// stays.
				if(value.Length <= 216)
					m_note = value;
				else
					throw new System.Exception("The Note text is limited to 216 characters");
			}
		}

		#endregion

	}
}

namespace DORRELIO.GarroRia.TM4.Interop.TM4Class.Exceptions
{
	public class TM4ClassException: System.ApplicationException
	{
		string m_addedmessage = string.Empty;
		public TM4ClassException() : base("Update Application Error.  ") {}
		/// <summary>
		/// The caller's text is appended after the fixed prefix, so "disk full" gives the message
		/// "Update Application Error.  disk full", while m_addedmessage keeps only the caller's
		/// text.
		/// </summary>
		public TM4ClassException(string errorMessage) : base("Update Application Error.  " + errorMessage) 
		{
			m_addedmessage = errorMessage;
		}
		public TM4ClassException(System.Exception innerException) : base("Update Application Error.  ", innerException) {}
		public TM4ClassException(string errorMessage, System.Exception innerException) : base("Update Application Error.  " + errorMessage, innerException) 
		{
			m_addedmessage = errorMessage;
		}
	}


	public class OverlayFileAccessException: TM4ClassException
	{
		string m_addedmessage = string.Empty;
		string m_filePath = string.Empty;
		public OverlayFileAccessException() : base("There was a problem processing the specified overlay file.  ") {}
		/// <summary>
		/// Because this passes through TM4ClassException(string), the final Message is "Update
		/// Application Error.  There was a problem processing the specified overlay file.  "
		/// followed by errorMessage.
		/// </summary>
		public OverlayFileAccessException(string errorMessage) : base("There was a problem processing the specified overlay file.  " + errorMessage) 
		{
			m_addedmessage = errorMessage;
		}
		public OverlayFileAccessException(System.Exception innerException) : base("There was a problem processing the specified overlay file.  ", innerException) {}
		public OverlayFileAccessException(string errorMessage, System.Exception innerException) : base("There was a problem processing the specified overlay file.  " + errorMessage, innerException) 
		{
			m_addedmessage = errorMessage;
		}

		/// <summary>
		/// No constructor sets the path; it starts as an empty string until the thrower assigns it
		/// after construction.
		/// </summary>
		public string FilePath
		{
			get{return m_filePath;}
			set{m_filePath = value;}
		}
	}


	public class AppendItemToOverlayException: TM4ClassException
	{
		string m_addedmessage = string.Empty;
		string m_overlayType = string.Empty;
		public AppendItemToOverlayException() : base("There was a problem processing the specified overlay file.  ") {}
		public AppendItemToOverlayException(string errorMessage) : base("There was a problem appending the item to the overlay file.  " + errorMessage) 
		{
			m_addedmessage = errorMessage;
		}
		public AppendItemToOverlayException(System.Exception innerException) : base("There was a problem appending the item to the overlay file.  ", innerException) {}
		public AppendItemToOverlayException(string errorMessage, System.Exception innerException) : base("There was a problem appending the item to the overlay file.  " + errorMessage, innerException) 
		{
			m_addedmessage = errorMessage;
		}

		/// <summary>
		/// Stays an empty string unless the thrower assigns it after construction, as with FilePath
		/// on the overlay file exception.
		/// </summary>
		public string OverlayType
		{
			get{return m_overlayType;}
			set{m_overlayType = value;}
		}

	}

	public class AppendLayerToMapException: TM4ClassException
	{
		string m_addedmessage = string.Empty;
		string m_layerFilePath = string.Empty;
		public AppendLayerToMapException() : base("There was a problem processing the specified layer file.  ") {}
		public AppendLayerToMapException(string errorMessage) : base("There was a problem appending the item to the layer file.  " + errorMessage) 
		{
			m_addedmessage = errorMessage;
		}
		public AppendLayerToMapException(System.Exception innerException) : base("There was a problem appending the item to the layer file.  ", innerException) {}
		public AppendLayerToMapException(string errorMessage, System.Exception innerException) : base("There was a problem appending the item to the layer file.  " + errorMessage, innerException) 
		{
			m_addedmessage = errorMessage;
		}

		/// <summary>
		/// Holds the layer file path only if the thrower sets it; otherwise it stays an empty
		/// string.
		/// </summary>
		public string LayerFilePath
		{
			get{return m_layerFilePath;}
			set{m_layerFilePath = value;}
		}

	}
}
