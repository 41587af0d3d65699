/*
 * Binds one native export, tm4function in tm4dll.dll, under many managed names that differ only in
 * the structure type they pass by reference. Each operation therefore sends a function code and a
 * parameter block, and the native side can read the block and write results back into it. Results
 * are kept in private fields and exposed through read-only properties. Most properties return
 * whatever the last call stored, but the session properties run SessionVariables() on every read.
 * Construction resolves the AVL file path, creates an empty file if none exists, stores the path
 * and runs SessionVariables() once.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;


namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
	/// <summary>
	/// Provides an object-oriented interface with all Easy TM Dynamic Linking Library functions
	/// </summary> 
	public partial class dllFunctions
	{
		/// <summary>
		/// Every extern below maps to the same tm4function export, so the functionCode argument,
		/// not the managed name, decides what the native side does; the name only fixes which ref
		/// structure the marshaler sends. ExactSpelling stops the runtime from probing A or W
		/// suffixed export names, and CharSet.Ansi sends string fields as single-byte ANSI text.
		/// StdCall must match the export's stack cleanup. SetLastError lets
		/// Marshal.GetLastWin32Error read the native error straight after a call. If tm4dll.dll
		/// cannot be loaded, the first call to any of these throws DllNotFoundException.
		/// </summary>
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function0(int functionCode, int parameterBlockSize);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function2(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtLayerNameNumber passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function3(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFeatureInfo passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function4(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFeatureInfo passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function5(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFeatureInfo passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function6(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtTMCommand passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function7(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFeatureExtents passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function8(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtLayerHeader passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function9(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtLayerNameNumber passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function10(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAreasAtPoint passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function12(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtLayerVariables passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function15(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFirstEntity passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function16(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtNextEntity passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function17(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtNearestEntity passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function18(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFirstEntity passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function20(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFindAddress passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function22(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtLayerAttributes passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function23(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFieldDefinition passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function24(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtLayerAttributes passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function25(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtUserPickPoint passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function26(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtDrawEntity passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function27(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtReversePolyline passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function29(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtEntityStats passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function30(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtSessionVariables passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function31(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtUpdateFeatureForm passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function32(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtCreateFeature passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function33symbol(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAppendSymbol passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function33label(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAppendLabel passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function33raster(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAppendRaster passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function33link(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAppendLink passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function33polyline(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAppendPolyline passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function33area(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAppendPolyline passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function34(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtPointAlongLine passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function35(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtConvertCoordinates passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function36(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtPrintToImage passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function37(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtPickRectangle passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function38(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFeatureForm passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function39(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAdvancedLayerSettings passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function42(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtDeleteEntity passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function43(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtAppendLayer passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function44(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtFindIntersection passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function47(int functionCode, int parameterBlockSize, [MarshalAs(UnmanagedType.Struct)]ref udtDeleteLayer passedParameters);
		[DllImport("tm4dll.dll", EntryPoint="tm4function", CharSet=CharSet.Ansi,ExactSpelling=true,SetLastError=true,CallingConvention=CallingConvention.StdCall)]
		private static extern int function999998(int functionCode, int parameterBlockSize);
		/// <summary>
		/// Set once by the constructor after any drive prefix is added, so it holds the exact path
		/// that was checked or created.
		/// </summary>
		private string m_avlfile;	// Stores path and filename of user's AVL file
		/// <summary>
		/// Created with the instance and never replaced here. AVLUnits hands out this same list
		/// object.
		/// </summary>
		private ArrayList m_avlitems = new ArrayList();	// Stores AVL Units loaded by user
		/// <summary>
		/// Count kept beside areasfound, whose array is created with ten slots whatever the count
		/// is.
		/// </summary>
		private int areasfoundcount;
		private bool layerisloaded;	// Flags state of layer currently loaded
		private bool layerislocked;	// Flags state of layer currently loaded
		private bool layerismodified;	// Flags state of layer currently loaded
		private bool layerisvisible;	// Flags state of layer currently loaded
		/// <summary>
		/// Zero and empty strings are what the layer properties report before any layer information
		/// has been stored.
		/// </summary>
		private int layernumber = 0;	// Stores layer number of information returned by GetLayerInformation()
		private string layerfilename = "";	// Stores layer file name of information returned by GetLayerInformation()
		private string layername = "";	// Stores layer name of information returned by GetLayerInformation()
		/// <summary>
		/// Unlike layerfilename and layername, this has no initializer, so DataDirectory returns
		/// null, not an empty string, until something assigns it.
		/// </summary>
		private string datadirectory;
		/// <summary>
		/// Starts false, so FirstEntityFound reads false on a fresh instance.
		/// </summary>
		private bool firstentityfound;
		private int indexcount = 0;	// Stores index count of information returned by GetLayerInformation()
		private int featurecount = 0;	// Stores feature count of information returned by GetLayerInformation()
		private int featurenumber = 0;	// Stores feature number for GetFeatureAttributes()
		private int indexnumber = 0;	// Stores index number for GetFeatureAttributes()
		private short keyfieldcount = 0;	// Stores key feature count for GetFeatureAttributes()
		private short recordlength = 0;	// Stores record length for GetFeatureAttributes()
		private string featurerecord = "";	// Stores alpha data for GetFeatureAttributes()
		private int functionstatus = 0;
		private int fieldcount = 0;	// Stores field count for GetFeatureAttributes()
		private int south = 0;	// Stores features southern bound for GetFeatureAttributes()
		private int north = 0;	// Stores features northern bound for GetFeatureAttributes()
		private int east = 0;	// Stores features eastern bound for GetFeatureAttributes()
		private int west = 0;	// Stores features western bound for GetFeatureAttributes()
		/// <summary>
		/// Entity numbers are held as double, not int, and EntityNumber and NextEntityNumber read
		/// them without any native call.
		/// </summary>
		private double entitynumber;
		/// <summary>
		/// The only field with a public setter, through Entity, so it is the one piece of state a
		/// caller can write as well as read.
		/// </summary>
		private dllFunctions.udtENT entity;
		private double nextentitynumber;
		/// <summary>
		/// Coordinates are kept in two forms: double longitude and latitude here, and the integer x
		/// and y below. No code here converts between them.
		/// </summary>
		private double xlongitude;
		private double ylatitude;
		private int x;
		private int y;
		/// <summary>
		/// Three integer coordinate pairs, exposed read-only as X1 through Y3. All are zero until
		/// something assigns them.
		/// </summary>
		private int x1;
		private int y1;
		private int x2;
		private int y2;
		private int x3;
		private int y3;
		private float area;
		private float length;
		private int distancefrom;
		/// <summary>
		/// Fixed at ten slots when the instance is built; AreasFoundCount is the companion count.
		/// </summary>
		private int[] areasfound = new int[10];
		private string featureformvalue;

		/// <summary>
		/// Describe one field: its name, type code, offset, length and flags. fieldvalue and
		/// featureformvalue hold the values last read, and both start null.
		/// </summary>
		private string fieldname;
		private short fieldtype;
		private short fieldoffset;
		private short fieldlength;
		private short fieldflags;
		private string fieldvalue;
		/// <summary>
		/// Thirty slots are created up front. ColorCoding returns this same array, and
		/// colorcodingcount is the separate count kept with it.
		/// </summary>
		private dllFunctions.udtColorCoding[] colorcoding = new dllFunctions.udtColorCoding[30]; // Used for Color Coding
		private string colorcodingfield;
		private int colorcodingtype;
		private int colorcodingcount;

		/// <summary>
		/// Layer display settings, returned unchanged by the matching properties. Each is zero
		/// until assigned.
		/// </summary>
		private int linecolor;
		private int textcolor;
		private int fillcolor;
		private int flags;
		private int visibility;
		private int minimumdisplayscale;
		private int maximumdisplayscale;

		private int autolabel;
		private int minimumautolabelscale;
		private int maximumautolabelscale;
		private int autolabelsize;

		/// <summary>
		/// These are short rather than int, and their properties keep the short type, so a caller
		/// sees the same width the fields store.
		/// </summary>
		private short linewidth;
		private short linestyle;
		private short symboltype;
		private short requiredstoragetype;
		private int usegloballink;

		private dllFunctions.udtLink globallink;

		/// <summary>
		/// Session settings: each matching property runs SessionVariables() and then returns the
		/// field, so a value is only as recent as that call.
		/// </summary>
		private int errorlevel;
		private int snapdistance;
		private float preferredscale;
		private int autolookupmode;
		private bool snapson;
		private int editlayernumber;
		private int editfeaturenumber;
		private int workstationid;
		private string currentmapname;
		private string currentmapdirectory;
		private int numberoflayers;
		private string programdirectory;
		private string mapsdirectory;
		private string miscdirectory;

		/// <summary>
		/// Exposed through PartialALS and AdvancedLayerSettings. They start false and null.
		/// </summary>
		private bool partialals;
		private string advancedlayersettings;

		#region public properties
		/// <summary>
		/// Returns the stored list itself, not a copy, so adding or removing units through this
		/// property changes the instance's own list.
		/// </summary>
		public ArrayList AVLUnits
		{
			get { return m_avlitems; }
		}
		public string AdvancedLayerSettings
		{
			get { return advancedlayersettings; }
		}
		public bool PartialALS
		{
			get { return partialals; }
		}
		public double XLongitude
		{
			get { return xlongitude; }
		}
		public double YLatitude
		{
			get { return ylatitude; }
		}
		public double EntityNumber
		{
			get { return entitynumber; }
		}
		public string FieldValue
		{
			get { return fieldvalue; }
		}
		public double NextEntityNumber
		{
			get { return nextentitynumber; }
		}
		public string FeatureFormValue
		{
			get { return featureformvalue; }
		}
		/// <summary>
		/// Each read runs SessionVariables() again before returning. Reading several session
		/// properties in a row makes one such call per read, not one in total.
		/// </summary>
		public string MiscDirectory
		{
			get 
			{
				SessionVariables();		
				return miscdirectory;
			}
		}
		public string MapsDirectory
		{
			get 
			{
				SessionVariables();		
				return mapsdirectory;
			}
		}
		/// <summary>
		/// Refreshed in the same way as the directory properties, so two reads can differ if the
		/// session changed between them.
		/// </summary>
		public int NumberOfLayers
		{
			get 
			{
				SessionVariables();		
				return numberoflayers; 
			}
		}
		public string ProgramDirectory
		{
			get 
			{
				SessionVariables();		
				return programdirectory;
			}
		}
		public string CurrentMapDirectory
		{
			get 
			{
				SessionVariables();		
				return currentmapdirectory;
			}
		}
		public string CurrentMapName
		{
			get 
			{
				SessionVariables();		
				return currentmapname;
			}
		}
		public int WorkstationID
		{
			get 
			{
				SessionVariables();		
				return workstationid;
			}
		}
		/// <summary>
		/// EditFeatureNumber and EditLayerNumber are read through separate refreshes, so the pair
		/// can come from two different calls.
		/// </summary>
		public int EditFeatureNumber
		{
			get 
			{
				SessionVariables();	
				return editfeaturenumber;
			}
		}
		public int EditLayerNumber
		{
			get 
			{
				SessionVariables();	
				return editlayernumber;
			}
		}
		public bool SnapsOn
		{
			get 
			{
				SessionVariables();		
				return snapson;
			}
		}
		public int AutoLookupMode
		{
			get 
			{
				SessionVariables();		
				return autolookupmode;
			}
		}
		public int ErrorLevel
		{
			get 
			{
				SessionVariables();		
				return errorlevel;
			}
		}
		public int SnapDistance
		{
			get 
			{
				SessionVariables();		
				return snapdistance;
			}
		}
		public float PreferredScale
		{
			get 
			{
				SessionVariables();		
				return preferredscale;
			}
		}
		/// <summary>
		/// From here on, plain getters make no native call. They return whatever the last operation
		/// stored, or the field's default on a fresh instance.
		/// </summary>
		public int X1
		{
			get
			{
				return x1;
			}
		}
		public int Y1
		{
			get
			{
				return y1;
			}
		}
		public int X2
		{
			get
			{
				return x2;
			}
		}
		public int Y2
		{
			get
			{
				return y2;
			}
		}
		public int X3
		{
			get
			{
				return x3;
			}
		}
		public int Y3
		{
			get
			{
				return y3;
			}
		}
		public float Area
		{
			get
			{
				return area;
			}
		}
		public float Length
		{
			get
			{
				return length;
			}
		}
		public string FieldName
		{
			get
			{
				return fieldname;
			}
		}
		public short FieldType
		{
			get
			{
				return fieldtype;
			}
		}
		public short FieldOffset
		{
			get
			{
				return fieldoffset;
			}
		}
		public short FieldLength
		{
			get
			{
				return fieldlength;
			}
		}
		public short FieldFlags
		{
			get
			{
				return fieldflags;
			}
		}
		public udtLink GlobalLink
		{
			get
			{
				return globallink;
			}
		}
		public short RequiredStorageType
		{
			get
			{
				return requiredstoragetype;
			}
		}
		public int UseGlobalLink
		{
			get
			{
				return usegloballink;
			}
		}
		public short SymbolType
		{
			get
			{
				return symboltype;
			}
		}
		public short LineStyle
		{
			get
			{
				return linestyle;
			}
		}
		public short LineWidth
		{
			get
			{
				return linewidth;
			}
		}
		public int AutoLabelSize
		{
			get
			{
				return autolabelsize;
			}
		}
		public int MinimumAutoLabelScale
		{
			get
			{
				return minimumautolabelscale;
			}
		}
		public int MaximumAutoLabelScale
		{
			get
			{
				return maximumautolabelscale;
			}
		}
		public int AutoLabel
		{
			get
			{
				return autolabel;
			}
		}
		public int MaximumDisplayScale
		{
			get
			{
				return maximumdisplayscale;
			}
		}
		public int MinimumDisplayScale
		{
			get
			{
				return minimumdisplayscale;
			}
		}
		public int Visibility
		{
			get
			{
				return visibility;
			}
		}
		public int Flags
		{
			get
			{
				return flags;
			}
		}
		public int FillColor
		{
			get
			{
				return fillcolor;
			}
		}
		public int TextColor
		{
			get
			{
				return textcolor;
			}
		}
		public int LineColor
		{
			get
			{
				return linecolor;
			}
		}
		public int ColorCodingCount
		{
			get
			{
				return colorcodingcount;
			}
		}
		public int ColorCodingType
		{
			get
			{
				return colorcodingtype;
			}
		}
		public string ColorCodingField
		{
			get
			{
				return colorcodingfield;
			}
		}
		public string LayerFileName
		{
			get
			{
				return layerfilename;
			}
		}
		/// <summary>
		/// Returns the array itself, so element changes a caller makes are seen by the instance
		/// too.
		/// </summary>
		public dllFunctions.udtColorCoding[] ColorCoding
		{
			get
			{
				return colorcoding;
			}
		}
		/// <summary>
		/// The only read-write property; the getter returns the stored value as it stands.
		/// </summary>
		public udtENT Entity
		{
			get
			{
				return entity;
			}
			// Replaces the whole stored value. No check is made on what is assigned.
			set
			{
				entity = value;
			}
		}
		public int AreasFoundCount
		{
			get
			{
				return areasfoundcount;
			}
		}
		/// <summary>
		/// Returns the stored array with all ten slots, whether or not they are filled.
		/// AreasFoundCount is the count kept alongside it.
		/// </summary>
		public int[] AreasFound
		{
			get
			{
				return areasfound;
			}
		}
		public int LayerNumber
		{
			get
			{
				return layernumber;
			}
		}
		public string LayerName
		{
			get
			{
				return layername;
			}
		}
		public int IndexCount
		{
			get
			{
				return indexcount;
			}
		}
		public int FeatureNumber
		{
			get
			{
				return featurenumber;
			}
		}
		public int IndexNumber
		{
			get
			{
				return indexnumber;
			}
		}
		public short KeyFieldCount
		{
			get
			{
				return keyfieldcount;
			}
		}
		public string FeatureRecord
		{
			get
			{
				return featurerecord;
			}
		}
		/// <summary>
		/// Starts at zero and is returned as stored. No shown code changes it.
		/// </summary>
		public int FunctionStatus
		{
			get
			{
				return functionstatus;
			}
		}
		public int FieldCount
		{
			get
			{
				return fieldcount;
			}
		}
		public int East
		{
			get
			{
				return east;
			}
		}
		public int West
		{
			get
			{
				return west;
			}
		}
		public int South
		{
			get
			{
				return south;
			}
		}
		public int North
		{
			get
			{
				return north;
			}
		}
		public short RecordLength
		{
			get
			{
				return recordlength;
			}
		}
		public int FeatureCount
		{
			get
			{
				return featurecount;
			}
		}
		public bool LayerIsLoaded
		{
			get
			{
				return layerisloaded;
			}
		}
		public bool LayerIsLocked
		{
			get
			{
				return layerislocked;
			}
		}
		public bool LayerIsVisible
		{
			get
			{
				return layerisvisible;
			}
		}
		public bool LayerIsModified
		{
			get
			{
				return layerismodified;
			}
		}
		/// <summary>
		/// Returns null on a fresh instance, because the field has no initializer.
		/// </summary>
		public string DataDirectory
		{
			get
			{
				return datadirectory;
			}
		}
		public bool FirstEntityFound
		{
			get
			{
				return firstentityfound;
			}
		}
		public int DistanceFrom
		{
			get
			{
				return distancefrom;
			}
		}
		public int X
		{
			get
			{
				return x;
			}
		}
		public int Y
		{
			get
			{
				return y;
			}
		}
		#endregion

		/// <summary>
		/// Delegates with a bare file name. FileInfo resolves it against the process's current
		/// directory at construction time, so the file's location depends on that directory.
		/// </summary>
		public	dllFunctions():this("AVLFile.gfe")
		{
		}

		public dllFunctions(string avlFile)
		{
			// FileInfo throws for an empty string or a path with invalid characters, so bad input
			// fails here before any file is touched.
			FileInfo avlFileInfo = new FileInfo(avlFile);
			// The C: root prefix applies only when FileInfo reports no directory name. For a
			// relative name such as AVLFile.gfe it reports the current directory, so the name is
			// left as given.
			if (avlFileInfo.DirectoryName == null)
			{
				avlFile = "C:\\" + avlFile;
			}
			// Rebuilt because avlFile may have just changed. The new object also looks at the disk
			// afresh for Exists.
			avlFileInfo = new FileInfo(avlFile);
			if (!avlFileInfo.Exists)
			{
				// Create returns an open FileStream, and closing it at once releases the handle on
				// the new empty file. An existing file is not opened or changed, so its content
				// stays as it was.
				avlFileInfo.Create().Close();
			}
			// Stores the final path, so m_avlfile names the same file that was just checked or
			// created.
			m_avlfile = avlFile;
			// Runs last, so session fields are filled once the AVL file exists. If it throws, the
			// empty file has already been created and stays on disk.
			SessionVariables();
		}
	}
}
