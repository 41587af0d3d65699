/*
 * Holds a map layer as two in-memory tables: feature records, each holding attribute values and
 * the head of a chain of entity ids, and tiles, each holding extents and an array of entity
 * records whose geometry is stored in integer layer units (LU). Entities reach their feature
 * through a parent index. Features reach their entities by following firstChild and nextSibling
 * ids across tiles until an id has a negative tile. Geometry enters through transferGeometry and
 * InsertEntity, which convert map coordinates with m2l and choose a tile with getCreateTile, and
 * leaves through GetEnt, which converts back with l2m. Edits stamp m_modified, which triggers a
 * rebuild of the sorted feature index, and deletions only mark records so that feature and entity
 * numbers stay stable.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
namespace DORRELIO.WelveNia.TM4 
{
	public partial class TM4Layer : TMLayer, IDrawable
	{
		/// <summary>
		/// The position in this list is the feature number used as FtrNum and as each entity's
		/// parent; deleted features stay in place with their deleted flag set.
		/// </summary>
		internal ArrayList m_ftrTable;	// our list of FRecord
		/// <summary>
		/// Entity ids address records as (tile, ent) within this list. When getCreateTile creates
		/// the first tile, tile 0 is a background tile spanning almost the whole int range.
		/// </summary>
		internal ArrayList m_tileTable;	// our list of TRecord
		/// <summary>
		/// Set to 100000 by the constructors shown. New tiles span twice this width, and entities
		/// wider or taller than it go into tile 0.
		/// </summary>
		internal int m_tileWidth;			//the maximium size of one tile in LU's
		internal fldLayout[] m_flds;		// our list of fields
		internal TMProjection m_projection; // our projection object
		internal string m_fileName;		// the filename supplied to load/import/save
		internal string m_password;
		/// <summary>
		/// A template in which [FieldName] placeholders are expanded by getLabelText; Draw falls
		/// back to it when the attributes carry no short format.
		/// </summary>
		internal string m_shortLabelFormat;
		internal string m_longLabelFormat;
		internal bool m_passwordRequiredToViewLayer;
		/// <summary>
		/// Read and written through the SortFieldCount property; set to the full field count when
		/// the layer is built from another layer.
		/// </summary>
		internal int m_sortFieldCount;
		/// <summary>
		/// Bit 1 is exposed as the UseFeatureSymbology property; the other bits are left as they
		/// are by SetProperty.
		/// </summary>
		internal byte m_featureCodingFlags;
		internal short m_minorVersion;
		/// <summary>
		/// Holds "tag=value" strings that GetProperty and SetProperty match case-insensitively on
		/// the "tag=" prefix.
		/// </summary>
		internal ArrayList m_layerProperties;
		
		internal byte[] m_heap;     // a block to hold anything the reader needs
		internal int[] m_dbHandles;	// a blank array
		internal byte[] m_symbolBlock; // used by the drawing functions
		/// <summary>
		/// When set, Save writes here from position 0 in preference to any file.
		/// </summary>
		internal Stream m_memStream;
		/// <summary>
		/// Stamped by every edit. IndexedSearch rebuilds m_ftrIndex whenever this is later than
		/// m_indexModified, which starts at MinValue so the first search always builds the index.
		/// </summary>
		internal DateTime m_modified;
		internal DateTime m_indexModified = DateTime.MinValue;
		/// <summary>
		/// MinValue means the layer has not been saved; loaded layers start with it equal to the
		/// load time.
		/// </summary>
		internal DateTime m_saved;
		/// <summary>
		/// Feature numbers of non-deleted features in the order produced by buildFtrIndex;
		/// IndexedSearch returns positions in this array, not feature numbers.
		/// </summary>
		internal int[] m_ftrIndex;
		/// <summary>
		/// Pairs a feature number with the hash code of its TMFtr so Import can spot features with
		/// matching attributes without comparing every field.
		/// </summary>
		private struct ftrIndexEntry {
			public ftrIndexEntry(int f, int h){ftrn=f;hash=h;}
			public int ftrn;
			public int hash; }
		/// <summary>
		/// One target field filled either from source field srcField or, when srcField is -1, from
		/// the constant srcValue applied to every imported feature.
		/// </summary>
		private struct fieldMapStruct {
			public int destField;
			public int srcField;
			public object srcValue; }
		/// <summary>
		/// Open only while Lock holds the file; Save writes into it instead of reopening the file.
		/// </summary>
		private System.IO.FileStream m_lockedFileStream;
		/// <summary>
		/// Static, so it is shared by every instance: while any TM4Layer is inside Draw, calls to
		/// Draw on all layers return at once.
		/// </summary>
		private static bool busyDrawing;
		
		// This acts as the destructor
		public void Close(){Unlock();}

		/// <summary>
		/// Leaves the tables, fields and projection unset for the caller to fill; m_saved at
		/// MinValue marks the layer as never saved.
		/// </summary>
		protected TM4Layer()
		{
			busyDrawing=false;
			m_layerProperties=new ArrayList();
			// This form is used internally be TM4Importer
			m_fileName="";
			m_modified=DateTime.Now;
			m_saved=DateTime.MinValue;
		}

		/// <summary>
		/// Loads the whole layer through TM4Reader and keeps the stream, so a later Save writes the
		/// layer back over the same stream.
		/// </summary>
		public TM4Layer(Stream rawLayerContents)
		{
			busyDrawing=false;
			m_layerProperties=new ArrayList();
			m_memStream=rawLayerContents;
			TM4Reader tmr= new TM4Reader(rawLayerContents,this);
			tmr.LoadAll();
			tmr.Close();
			m_modified=DateTime.Now;
			m_saved=DateTime.Now;
		}
		

		/// <summary>
		/// The file name is kept both as the Save target and as the base directory that Draw uses
		/// to resolve image paths.
		/// </summary>
		public TM4Layer(string fileName)
		{
			busyDrawing=false;
			m_layerProperties=new ArrayList();
			m_fileName=fileName;
			TM4Reader tmr= new TM4Reader(fileName,this);
			tmr.LoadAll();
			tmr.Close();
			m_modified=DateTime.Now;
			m_saved=DateTime.Now;
		}

		/// <summary>
		/// flds must contain at least one field because the default label format uses the first
		/// field's name. For example, a first field "NAME" gives "[NAME]" for both the short and
		/// the long format.
		/// </summary>
		public TM4Layer(fldLayout[] flds, TMProjection projection ,string saveToFileName)
		{
			// Construct a new layer object from scratch
			m_layerProperties=new ArrayList();
			m_ftrTable = new ArrayList();
			m_tileTable = new ArrayList();
			m_flds=flds;
			m_projection=projection;
			m_fileName = saveToFileName;
			m_tileWidth = 100000;
			m_modified=DateTime.Now;
			m_saved=DateTime.MinValue;
			m_shortLabelFormat="[" + flds[0].name + "]";
			m_longLabelFormat=m_shortLabelFormat;
		}

		/// <summary>
		/// m_memStream is set before copying, so Save writes to this stream rather than to a file.
		/// </summary>
		public TM4Layer(TMLayer layer, Stream saveToMemStream)
		{
			// Used to create a TM4 layer from any other TMLayer
			m_memStream=saveToMemStream;
			constructPerTMLayer(layer);
		}


		/// <summary>
		/// The file name is set before copying, so Save writes to this file.
		/// </summary>
		public TM4Layer(TMLayer layer, string saveToFileName)
		{
			m_fileName=saveToFileName;
			// Used to create a TM4 layer from any other TMLayer
			constructPerTMLayer(layer);
		}
		

		/// <summary>
		/// Copies the layer with no save target, so Save returns false until a stream or file name
		/// is supplied.
		/// </summary>
		public TM4Layer(TMLayer layer)
		{
			// Used to create a TM4 layer from any other TMLayer
			constructPerTMLayer(layer);
		}

		/// <summary>
		/// OpenOrCreate creates the file if it is missing, and FileShare.Read lets other processes
		/// read the file but not write to it while the lock is held. Returns false when there is no
		/// file name, when a lock is already held, or when the open throws.
		/// </summary>
		public bool Lock()
		{
			// This function locks and opens the file for a read/write session
			if(m_fileName==null || m_fileName.Length==0) return false;
			if(m_lockedFileStream != null) return false;
			try{
				m_lockedFileStream=new System.IO.FileStream(m_fileName,System.IO.FileMode.OpenOrCreate,
					System.IO.FileAccess.ReadWrite,System.IO.FileShare.Read);
			}catch(System.Exception){
				return false;
			}
			return true;
		}

		/// <summary>
		/// When no lock is held, this only clears the field; it always returns true.
		/// </summary>
		public bool Unlock()
		{
			// This function unlocks the file (if the process has a lock currently).
			if(m_lockedFileStream != null) m_lockedFileStream.Close();
			m_lockedFileStream=null;
			return true;
		}

		/// <summary>
		/// Rebuilds the field layout from the source's field definitions, then copies every feature
		/// and its entities in source order. An unsupported field type throws before any feature is
		/// copied. Entity coordinates are not reprojected because the source's projection is
		/// adopted as it is.
		/// </summary>
		protected void constructPerTMLayer(TMLayer layer)
		{
			m_layerProperties=new ArrayList();
			TMFtrSet newFtrs;
			TMEntSet newEnts;
			TMFtr srcFtr;
			TMEnt srcEnt;
			int n,x;
			TMFieldDef[] fldDefs=layer.GetFieldDefs();
			m_flds=new fldLayout[fldDefs.Length];
			for(int i=0;i<fldDefs.Length;i++)
			{
				m_flds[i].name=fldDefs[i].Name;
				m_flds[i].returntype=fldDefs[i].DataType;
				// Only string, int, DateTime, TimeSpan, double and bool map to stored field types;
				// strings also keep their maximum length.
				if(fldDefs[i].DataType==typeof(string))
				{
					m_flds[i].type=fldTypes.CHARTYPE;
					m_flds[i].maxLen=fldDefs[i].MaxLength;
				}
				else if(fldDefs[i].DataType==typeof(int))
				{
					m_flds[i].type=fldTypes.INTTYPE;
				}
				else if(fldDefs[i].DataType==typeof(System.DateTime))
				{
					m_flds[i].type=fldTypes.DATETYPE;
					m_flds[i].flags=64;
				}
				else if(fldDefs[i].DataType==typeof(TimeSpan))
				{
					m_flds[i].type=fldTypes.TIMETYPE;
					m_flds[i].flags=64;
				}
				else if(fldDefs[i].DataType==typeof(double))
				{
					m_flds[i].type=fldTypes.FLOATTYPE;
				}
				else if(fldDefs[i].DataType==typeof(bool))
				{
					m_flds[i].type=fldTypes.YESNOTYPE;
				}
				else
				{
					throw new System.Exception("Unknown field data type (" + 
						fldDefs[i].DataType.ToString() + ")");
				}
			}
			// Every field counts as a sort field for layers built this way.
			m_sortFieldCount=m_flds.Length;
			m_projection=layer.Projection;
			m_tileWidth=100000; // This is the size of a tile in LU's
			// Time to import
			
			newFtrs=layer.SelectAllFtrs();
			m_ftrTable = new ArrayList();

			// InsertFtr numbers features from 0 in insertion order. A source feature that fails to
			// insert is skipped together with its entities, so the features after it get numbers
			// one lower than their source position.
			for(x=0;x<newFtrs.Count;x++)
			{
				srcFtr = (TMFtr)newFtrs[x];
				newEnts=layer.SelectEnts(srcFtr);
				// now add this ftr and all its ents
				if(!InsertFtr(ref srcFtr)) continue;
				for(n=0;n<newEnts.Count;n++)
				{
					srcEnt=(TMEnt)newEnts[n];
					InsertEntity(ref srcEnt, srcFtr.FtrNum);
				}	
			}
			// The label formats and the layer name are copied through the property interface, so
			// they arrive as plain strings.
			m_shortLabelFormat=layer.GetProperty("ShortLabelFormat");
			m_longLabelFormat=layer.GetProperty("LongLabelFormat");
			SetProperty("DefaultAttributes.LayerName",layer.GetProperty("DefaultAttributes.LayerName"));
			m_modified=DateTime.Now;
			m_saved=DateTime.MinValue;
		}

		/// <summary>
		/// Imports with duplicate combining turned off, so every source feature becomes a new
		/// feature.
		/// </summary>
		public void Import(TMLayer srcLayer, string[] fieldMap)
		{
			Import(srcLayer,fieldMap,false);
		}

		/// <summary>
		/// Each source feature is reformatted into this layer's fields through the parsed field
		/// map, then either inserted or, when combineDuplicateFtrs is set and its hash matches an
		/// existing feature, merged with that feature. Its entities are then reprojected if needed
		/// and attached to whichever feature was chosen.
		/// </summary>
		public void Import(TMLayer srcLayer, string[] fieldMap, bool combineDuplicateFtrs)
		{
			TMFtrSet newFtrs;
			TMEntSet newEnts;
			TMFtr srcFtr,destFtr;
			TMEnt srcEnt;
			int n,l;
			int hash=0;
			ArrayList hashTable=null;
			fieldMapStruct[] fldMap=parseFieldMap(fieldMap,srcLayer);
			// An empty map means no target field can be filled, so nothing is imported.
			if(fldMap==null || fldMap.Length<1) return;
			// create a hash table for faster comparisons of duplicate feature attributes.
			if(combineDuplicateFtrs)
			{
				hashTable=new ArrayList();
				for(n=0;n<m_ftrTable.Count;n++)
				{
					destFtr=GetFtr(n);
					if(destFtr==null || ((FRecord)m_ftrTable[n]).deleted) continue;
					hashTable.Add(new ftrIndexEntry(n,destFtr.GetHashCode()));
				}
			}
			newFtrs=srcLayer.SelectAllFtrs();
			for(n=0;n<newFtrs.Count;n++)
			{
				srcFtr = (TMFtr)newFtrs[n];
				destFtr=new TMFtr(this);
				reformatFeature(srcFtr,destFtr,fldMap);
				bool duplicate=false;
				// if combining Ftrs then compare against the names in the hash table
				if(combineDuplicateFtrs)
				{
					hash=destFtr.GetHashCode();
					// Matching relies on the hash alone, and the first entry with an equal hash
					// wins.
					foreach(ftrIndexEntry fie in hashTable) if(fie.hash==hash)
					{
						destFtr=GetFtr(fie.ftrn);
						duplicate=true;
						break;
					}
				}
				if(!duplicate)
				{
					if(!InsertFtr(ref destFtr)) continue;
					if(combineDuplicateFtrs) hashTable.Add(new ftrIndexEntry(destFtr.FtrNum,hash));
				}
				newEnts=srcLayer.SelectEnts(srcFtr);
				for(l=0;l<newEnts.Count;l++)
				{
					srcEnt=(TMEnt)newEnts[l];
					// Entities are reprojected only when the two projections differ; otherwise
					// their coordinates are used as they are.
					if(!srcLayer.Projection.Equals(m_projection))
						srcEnt=srcEnt.Reproject(srcLayer.Projection, m_projection);
					InsertEntity(ref srcEnt, destFtr.FtrNum);
				}	
			}
		}

		/// <summary>
		/// Each entry has the form "DEST=SOURCE"; entries without '=' are ignored. If SOURCE names
		/// a source field it is copied from there, otherwise SOURCE is used as a literal. For
		/// example, "KIND=Road" fills KIND with "Road" unless the source has a field named Road.
		/// The result starts from the default same-name map.
		/// </summary>
		private fieldMapStruct[] parseFieldMap(string[] fieldMap, TMLayer srcLayer)
		{
			if(fieldMap==null) fieldMap=new string[0];
			int i,ind;
			string srcName,fieldMapping;
			ArrayList array=buildDefaultFieldMap(srcLayer);
			int l=array.Count;
			// First look if we are overriding any of the default fields
			//	If we find things we need to override, then let's remove from this list
			fieldMapStruct fms,rms;
			for(int c=0; c<fieldMap.Length;c++)
			{
				ind=fieldMap[c].IndexOf("=");
				if(ind<0) continue;
				fms=new fieldMapStruct();
				srcName = fieldMap[c].Substring(0,ind);
				fieldMapping = fieldMap[c].Substring(ind+1);
				// The target name is matched case-insensitively; an unknown name yields -1.
				fms.destField=getFieldNum(srcName);
				// loop through removing old ones
				for(i=0;i<l;i++)
				{
					rms=(fieldMapStruct)array[i];
					if(rms.destField==fms.destField)
					{
						array.RemoveAt(i);
						break;
					}
				}
				fms.srcField=-1;
				// A source field that cannot be found leaves -1 here, which switches this entry to
				// the constant value.
				fms.srcField=srcLayer.GetFieldNumber(fieldMapping);
				if(fms.srcField==-1) fms.srcValue=fieldMapping;
				// and add this override to our list.
				array.Add(fms);
			}
			fieldMapStruct[] newFieldMap = new fieldMapStruct[array.Count];
			array.CopyTo(newFieldMap);
			return newFieldMap;
		}

		/// <summary>
		/// Maps each target field to the source field with the same name. A target field with no
		/// match is left out of the map, so imported features get no value from the source for it.
		/// </summary>
		private ArrayList buildDefaultFieldMap(TMLayer srcLayer)
		{
			int n;
			ArrayList array = new ArrayList();
			// Leave the string null if we cannot find a corrisponding field in the new table
			for(int l=0;l<m_flds.Length;l++)
			{
				n=srcLayer.GetFieldNumber(m_flds[l].name);
				if(n>=0)
				{
					fieldMapStruct fms = new fieldMapStruct();
					fms.destField=l;
					fms.srcField=n;
					array.Add(fms);
				}
			}
			return array;
		}

		/// <summary>
		/// Units can only be changed on grounded projections; for an ungrounded projection the call
		/// returns false and nothing changes.
		/// </summary>
		public bool ChangeProjectionUnits(TMUnits units)
		{
			if(m_projection.ProjectionType!=ProjectionTypes.LatLon)
			{
				m_projection.Units=units;
				m_modified=DateTime.Now;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares upper-cased names, so "name" and "NAME" match; returns -1 when no field
		/// matches.
		/// </summary>
		internal int getFieldNum(string fieldName)
		{
			fieldName = fieldName.ToUpper();
			for(int n=0; n<m_flds.Length; n++)
			{
				if(fieldName==m_flds[n].name.ToUpper()) return n;
			}
			return -1;
		}


		/// <summary>
		/// Builds a new TMFtr over the record's field array on every call. Deleted features are
		/// still returned; only an index outside the table throws.
		/// </summary>
		public TMFtr GetFtr(int ftrn)
		{
			if(ftrn<0 || ftrn>=m_ftrTable.Count)
				throw new System.Exception("Invalid ftrn passed to TM4Layer:GetFtr()");
			FRecord fr=(FRecord)m_ftrTable[ftrn];
			return new TMFtr(this,fr.fields,ftrn);
		}

		public TMFtr GetParent(TMEnt ent)
		{
			return GetFtr(ent.FtrNum);
		}

		/// <summary>
		/// Turns a ring of map points into a starting LPoint and a list of 16-bit steps. Any step
		/// whose x or y change exceeds 32700 LU is cut into equal smaller steps so that each fits
		/// in a short. An empty or null ring yields a default start point and no steps.
		/// </summary>
		internal void convertMptsToHpts(MPoint[] mpts,out LPoint lpt, out HPoint[] hpts)
		{
			if(mpts==null || mpts.Length<1)
			{
				lpt =new LPoint();
				hpts = new HPoint[0];
				return;
			}
			int i,j,xc,yc,steps,fmaxsteps,mmaxsteps,x,y;
			LPoint lb;
			LPoint cur = m2l(mpts[0]);
			lpt = cur;
			x=lpt.x;
			y=lpt.y;
			ArrayList array=new ArrayList(mpts.Length+10);
			bool overLimit=false;
			// We can increase the limit that these will fit in by breaking any long
			// steps up into smaller ones.  This makes all hpts = -32k or less
			for(i=1;i<mpts.Length;i++)
			{
				lb=cur;
				cur=m2l(mpts[i]);		
				xc=cur.x-lb.x;
				yc=cur.y-lb.y;
				// For a change of (70000, 10000): x needs 70000/32700+1 = 3 steps and y needs 1,
				// so 3 steps are used. Two intermediate steps of (23333, 3333) are emitted, and
				// the final step then covers (23334, 3334).
				fmaxsteps=Math.Abs(xc)/32700+1;
				mmaxsteps=Math.Abs(yc)/32700+1;
				if(fmaxsteps>mmaxsteps) mmaxsteps=fmaxsteps;
				xc=xc/mmaxsteps;
				yc=yc/mmaxsteps;
				HPoint hpt;
				for(steps=1;steps<mmaxsteps;steps++)
				{
					hpt.x=(short)xc;
					hpt.y=(short)yc;
					array.Add(hpt);
					x+=xc;
					y+=yc;
					// if we get really long then we need to split it.
					if(array.Count>128000)
					{
						overLimit=true;
						break;
					}
				}
				if(overLimit) break;
				// The last step is taken from the true target minus the running total, so the
				// remainders lost in the integer divisions above are added back here.
				hpt.x=(short)(cur.x-x);
				hpt.y=(short)(cur.y-y);
				array.Add(hpt);
				// if we get really long then we need to split it.
				if(array.Count>128000) break;
				x+=hpt.x;
				y+=hpt.y;
			}
			hpts=new HPoint[array.Count];
			array.CopyTo(hpts);
		}

		/// <summary>
		/// Encodes a single ring as an area record 'P' whose geometry is [start LPoint, HPoint
		/// steps].
		/// </summary>
		internal ERecord buildPoly(MPoint[] mpts)
		{
			ERecord er = new ERecord();
			er.etype='P';
			er.geom=new object[2];
			HPoint[] hpts;
			LPoint fp;
			convertMptsToHpts(mpts,out fp, out hpts);
			er.geom[0]=fp;
			er.geom[1]=hpts;
			return er;
		}

		/// <summary>
		/// Encodes a map entity into record e by type: Link as 'K' (passed through), Image as 'I',
		/// Symbol as 'S', Label as 'C', Area as 'P' and Polyline as 'G'. Returns false and
		/// leaves e untouched when the geometry is missing, too short or of another type.
		/// </summary>
		internal virtual bool transferGeometry(TMEnt E, ERecord e)
		{
			LPoint fp;
			HPoint[] hpts;
			switch(E.EntType)
			{
				case EntTypes.Link:
					if(E.Geometry==null || E.Geometry.Length<3) return false;
					e.etype = 'K';
					e.geom = new object[3];
					e.geom[0]=E.Geometry[0];
					e.geom[1]=E.Geometry[1];
					e.geom[2]=E.Geometry[2]; // just pass it along
					return true;
				case EntTypes.Image:
					if(E.Geometry==null || E.Geometry.Length<1) return false;
					e.etype='I';
					e.geom = new object[1];
					e.geom[0]=m2l((MRect)E.Geometry[0]);
					return true;
				case EntTypes.Symbol:
					if(E.Geometry==null || E.Geometry.Length<2) return false;
					e.etype = 'S';
					e.geom = new object[2];
					e.geom[0]=m2l((MPoint)E.Geometry[0]);
					// Degrees are stored as whole tenths, truncated: an angle of 45.67 becomes
					// 456.
					e.geom[1]=(int)((double)E.Geometry[1]*10.0); // units of tenths of degrees
					return true;
				case EntTypes.Label:
					if(E.Geometry==null || E.Geometry.Length<4) return false;
					e.etype = 'C';
					e.geom = new object[4];
					e.geom[0]=m2l((MPoint)E.Geometry[0]);
					e.geom[1]=E.Geometry[1]; //just pass it along
					// The label's size value is stored times ten as a short, so 12.5 becomes 125.
					e.geom[2]=(short)(10.0*(double)E.Geometry[2]);
					e.geom[3]=(TMEnt.TextAlignment)E.Geometry[3];
					return true;
				case EntTypes.Area:
					if(E.Geometry==null || E.Geometry.Length<1) return false;
					e.etype = 'P';
					// Each part takes two slots, [start, steps], so part k sits at slots 2k and
					// 2k+1.
					e.geom = new object[E.Geometry.Length<<1];
					for(int k=0;k<E.Geometry.Length;k++)
					{
						convertMptsToHpts((MPoint[])E.Geometry[k],out fp,out hpts);
						e.geom[k<<1]=fp;
						e.geom[(k<<1)+1]=hpts;
					}
					return true;
				case EntTypes.Polyline:
					if(E.Geometry==null || E.Geometry.Length<1) return false;
					e.etype = 'G';
					e.geom = new object[E.Geometry.Length<<1];
					for(int k=0;k<E.Geometry.Length;k++)
					{
						convertMptsToHpts((MPoint[])E.Geometry[k],out fp,out hpts);
						e.geom[k<<1]=fp;
						e.geom[(k<<1)+1]=hpts;
					}
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Decodes the record at id en into a new TMEnt in map coordinates; GetEnt reverses
		/// transferGeometry. It throws for an id outside the tables. For 'D', 'E', 'F', 'J', 'R' or
		/// any other letter, including the '*' deletion mark, it returns an entity with its ids set
		/// but no geometry.
		/// </summary>
		internal TMEnt GetEnt(entid en)
		{
			TMEnt newEnt=new TMEnt();
			ERecord e=GetERecordPtr(en);
			if(e==null) throw new System.Exception("Invalid Entity Number requested");
			newEnt.ParentLayer=this;
			newEnt.EntNum=en.entn;
			newEnt.FtrNum=e.parent;
			MPoint[] mpts;
			LPoint fp;
			LRect lr;
			MRect mr;
			HPoint[] hpt;
			LPoint[] lpts;
			int ctr,j;
			double f;
			switch(e.etype)
			{
				case 'H':
				case 'Q':
					if(e.etype == 'Q') newEnt.EntType=EntTypes.Area;
					else newEnt.EntType=EntTypes.Polyline;
					if(e.geom!=null)
					{
						// 'H' and 'Q' records hold one LPoint array per part, with each point
						// stored in full.
						int plen=e.geom.Length;
						newEnt.Geometry=new object[plen];
						for(ctr=0;ctr<e.geom.Length;ctr++)
						{
							lpts=(LPoint[])e.geom[ctr];
							mpts=new MPoint[lpts.Length];
							for(j=0;j<lpts.Length;j++)
							{
								mpts[j]=l2m(lpts[j]);
							}
							newEnt.Geometry[ctr]=mpts;
						}
					}
					break;
				case 'G':
				case 'P':
					if(e.etype == 'P') newEnt.EntType=EntTypes.Area;
					else newEnt.EntType=EntTypes.Polyline;
					if(e.geom!=null)
					{
						// The steps are added up in turn: a start of (1000, 2000) with steps (10,
						// -5) and (3, 0) gives the points (1000, 2000), (1010, 1995) and (1013,
						// 1995).
						ctr=e.geom.Length >> 1;
						if(ctr>=1)
						{
							newEnt.Geometry=new object[ctr];
							for(ctr=0;ctr<e.geom.Length;ctr+=2)
							{
								fp=(LPoint)e.geom[ctr];
								hpt=(HPoint[])e.geom[ctr+1];
								mpts=new MPoint[hpt.Length+1];
								mpts[0]=l2m(fp);
								for(j=0;j<hpt.Length;j++)
								{
									fp.x+=hpt[j].x;
									fp.y+=hpt[j].y;
									mpts[j+1]=l2m(fp);
								}
								newEnt.Geometry[ctr>>1]=mpts;
							}
						}
					}
					break;
				case 'I':
					newEnt.EntType=EntTypes.Image;
					if(e.geom!=null && e.geom.Length>=1)
					{
						lr=(LRect)e.geom[0];
						mr = new MRect();
						mr.bottomLeft = l2m(lr.bottomLeft);
						mr.topRight= l2m(lr.topRight);
						newEnt.Geometry=new object[1];
						newEnt.Geometry[0]=mr;
					}
					break;
				case 'S':
					newEnt.EntType=EntTypes.Symbol;
					if(e.geom!=null && e.geom.Length>=2)
					{
						newEnt.Geometry=new object[2];
						fp=(LPoint)e.geom[0];
						newEnt.Geometry[0]=l2m(fp);
						// Stored tenths are converted back to degrees, so 456 becomes 45.6.
						f=0.1* (int)e.geom[1];
						newEnt.Geometry[1]=f;
					}
					break;
				case 'C':
					newEnt.EntType=EntTypes.Label;
					if(e.geom!=null && e.geom.Length>=4)
					{
						newEnt.Geometry=new object[4];
						fp=(LPoint)e.geom[0];
						newEnt.Geometry[0]=l2m(fp);
						newEnt.Geometry[1]=e.geom[1];
						f=0.1* (short)e.geom[2];
						newEnt.Geometry[2]=f;
						newEnt.Geometry[3]=(TMEnt.TextAlignment)e.geom[3];
					}
					break;
				case 'K':
					newEnt.EntType=EntTypes.Link;
					if(e.geom!=null && e.geom.Length>=3)
					{
						newEnt.Geometry=new object[3];
						newEnt.Geometry[0]=(int)e.geom[0];
						newEnt.Geometry[1]=(string)e.geom[1];
						newEnt.Geometry[2]=(string)e.geom[2];
					}							
					break;
				case 'D':	// Deleted
				case 'E':	// Extension Record
				case 'F':  // continuation Record
				case 'J':  // point sequence Record
				case 'R':	// Reduced Polygon Record
					break;
			}
			return newEnt;
		}

		/// <summary>
		/// The id is built from entn alone before the lookup.
		/// </summary>
		public TMEnt GetEntity(long entn)
		{
			entid en = new entid();
			en.entn=entn;
			return GetEnt(en);
		}

		/// <summary>
		/// Grows rect to cover every entity in the feature's chain; a feature number outside the
		/// table leaves rect unchanged.
		/// </summary>
		internal void ExtExtentsPerFtr(int fn, ref LRect rect)
		{
			if(fn<0 || fn >= m_ftrTable.Count) return;
			FRecord fr=(FRecord)m_ftrTable[fn];
			ERecord e;	
			entid eid = fr.firstChild;
			while(eid.tile>=0)
			{
				e=GetERecordPtr(eid);
				e.ExtExtents(ref rect);
				eid=e.nextSibling;
			}
		}

		/// <summary>
		/// Walks every tile that overlaps the view and draws each entity with GDI in screen
		/// coordinates, where sx = scrRect.left + (lu - map.left)/xrat and sy = scrRect.bottom -
		/// (lu - map.bottom)/yrat. Labels are collected in lineSet during the walk and drawn after
		/// all geometry so that they sit on top.
		/// </summary>
		public void Draw(Graphics graph, TMView view, TMLayerAttributes atts)
		{
			int i,j,x,y,tileDrawCount,lux1,luy1,lx1,ly1,lvx1,lvy1,pheight,ctr;
			TRecord tile;
			ERecord e;
			float xrat,yrat,vmkfact;
			LRect map=new LRect();
			LRect r=new LRect();
			FRect frect=new FRect();
			LPoint apt;
			HPoint[] hptarray=null;
			SPoint sp=new SPoint();
			TMEnt E=new TMEnt();
			labelAttributes la=new labelAttributes();
			ArrayList lineSet = new System.Collections.ArrayList();
			TMDynamicAttributes dynAtts;
			double dist;
			byte[] fn=new byte[1];
			bool autoLabel=false;
			entid eid=new entid();
			IntPtr hFtrPen=IntPtr.Zero;
			// This test keeps the function from being entered again while it is drawing
			if(busyDrawing) return;
			busyDrawing=true;

			// dist is the view's map height in survey miles, compared with the label range when
			// visibility is VisibleAt.
			dist=Distance.MetersToSurveyMiles(m_projection.GetDistance(view.mapRect.topLeft,view.mapRect.bottomLeft));
	
			// Figure out if we're in automatic label mode and if so whether
			//	we are supposed to do any auto labeling.
			if(atts.autoLabelVisibility==Visibilities.On
				&& !atts.quickDraw) autoLabel=true;
			if(atts.autoLabelVisibility==Visibilities.VisibleAt
				&& !atts.quickDraw && dist<=atts.maxLabelRange && dist>=atts.minLabelRange)
					autoLabel=true;
			// fn holds one state per feature: 0 means not yet labelled, 1 means an automatic label
			// is queued, and 2 means the feature has its own label entity. The one-element default
			// keeps the ftrn < fn.Length tests false when automatic labelling is off.
			if(autoLabel) fn = new byte[m_ftrTable.Count];
			// End of checking the Auto label mode
		
			if(view.mapRect.IsEmpty())
			{
				busyDrawing=false;
				return;
			}
			if(view.scrRect.IsEmpty())
			{
				busyDrawing=false;
				return;
			}

			if(atts.shortLabelFormat==null || atts.shortLabelFormat=="")
			{
				atts.shortLabelFormat=m_shortLabelFormat;
			}
			map.bottomLeft = m2l(view.mapRect.bottomLeft);
			map.topRight = m2l(view.mapRect.topRight);
			// Each ratio gives LU per pixel: a map 200000 LU wide shown in 800 pixels gives xrat
			// 250, so a point 50000 LU right of map.left lands 200 pixels right of scrRect.left.
			xrat = (float)(map.right-map.left)/(float)(view.scrRect.right-view.scrRect.left);
			yrat = (float)(map.top-map.bottom)/(float)(view.scrRect.bottom-view.scrRect.top);
			x=view.scrRect.left;
			y=view.scrRect.bottom;
			lux1=map.left;
			luy1=map.bottom;
			// Label entities taller than a third of the screen height in pixels are skipped.
			tileDrawCount=view.scrRect.height/3;
			vmkfact = (float)view.FeetPerPixel;
			// A non-negative size is used as pixels; a negative size is multiplied by 13.7015 and
			// divided by yrat, with its sign flipped.
			if(atts.autoLabelSize>=0) pheight=atts.autoLabelSize;
			else pheight=-(int)(13.7015*atts.autoLabelSize/yrat);
			if(graph==null)
			{
				busyDrawing=false;
				return;
			}
			// The HDC must be released at the end; every early return happens before this line,
			// and nothing after it returns early.
			IntPtr hdc=graph.GetHdc();
			// Swap out the original brush for our own brush
			
			Color c=atts.dynAtts.lineColor;
			// The default pen and brush stay selected for the whole pass; after the labels are drawn
			// the DC's own pen and brush are selected back and these two are deleted.
			IntPtr hLinePen=GDI.CreatePen((int)GDI.PenStyles.PS_SOLID,atts.dynAtts.lineWidth,c);			
			IntPtr oldPen=GDI.SelectObject(hdc,hLinePen);
			IntPtr hBrush = GDI.CreateSolidBrush(atts.dynAtts.fillColor);
			IntPtr oldBrush=GDI.SelectObject(hdc,hBrush);
			try{
			// make the background color on text transparent 
			if(atts.textBkColor.A <= 128) GDI.SetBkMode(hdc,GDI.Transparency.TRANSPARENT);
			else 
			{
				GDI.SetBkMode(hdc,GDI.Transparency.OPAQUE);
				GDI.SetBkColor(hdc, atts.textBkColor);
			}
			// Set default text color
			GDI.SetTextColor(hdc,atts.textColor);
			TMView.osLayer osl = null;
			// When the view tracks on-screen objects and the layer is clickable, the screen
			// positions of drawn entities are recorded in osl for later hit testing.
			if(view.OSOn && atts.clickable)
			{
				osl = new TMView.osLayer(this);
				view.AddOSLayer(osl);
			}
			dynAtts=atts.dynAtts;
			for(i=0;i<m_tileTable.Count;i++)
			{
				tile= (TRecord)m_tileTable[i];
				if(tile.extents.Overlaps(map))
				{
					for(j=0;j<tile.ecount;j++)
					{
						e = tile.ents[j];
						eid.ent=j;
						eid.tile=i;
						int ftrn=e.parent;

						// With a colour coder, each entity gets a copy of the dynamic attributes
						// coloured for its feature and its own pen, which is deleted after that
						// entity at the end of the loop.
						if(atts.cc!=null)
						{
							dynAtts=(TMDynamicAttributes)atts.dynAtts.Clone();
							atts.cc.ColorCode(GetFtr(ftrn),ref dynAtts);
							hFtrPen=GDI.CreatePen((int)GDI.PenStyles.PS_SOLID,dynAtts.lineWidth,dynAtts.lineColor);			
							GDI.SelectObject(hdc,hFtrPen);
						}
						switch(e.etype)
						{
							case 'I':
								if(!atts.quickDraw)
								{
								if(ftrn>=0 && ftrn<m_ftrTable.Count && e.geom!=null)
								{
									r=(LRect)e.geom[0];
									if(r.Overlaps(map))
									{
										// frect holds the visible fraction of the image: for
										// r.left 0, width 1000 and map.left 250, the left fraction
										// is 0.25, and the right, bottom and top fractions are set
										// the same way.
										if(r.left<map.left) 
											frect.left=(float)(map.left-r.left)/(float)r.width;
										else frect.left=0f;
										if(r.right>map.right) 
											frect.right=(float)(map.right-r.left)/(float)r.width;
										else frect.right=1f;
										if(r.bottom<map.bottom) 
											frect.bottom=(float)(map.bottom-r.bottom)/(float)r.height;
										else frect.bottom=0f;
										if(r.top>map.top) 
											frect.top=(float)(map.top-r.bottom)/(float)r.height;
										else frect.top=1f;
										SRect srect = new SRect();
										int lu;
										lu=(int)(r.left+frect.left*r.width);
										srect.left=x+(int)((lu-lux1)/xrat);
										lu=(int)(r.left+frect.right*r.width);
										srect.right=x+(int)((lu-lux1)/xrat);
										lu=(int)(r.bottom+frect.top*r.height);
										srect.top=y-(int)((lu-luy1)/yrat);
										lu=(int)(r.bottom+frect.bottom*r.height);
										srect.bottom=y-(int)((lu-luy1)/yrat);
										FRecord fr=(FRecord)m_ftrTable[ftrn];
										// The image file is the first field value of the feature,
										// found in atts.dataDirectory relative to the directory of
										// the layer file.
										string dir=System.IO.Path.Combine(
											(this.m_fileName==null || this.m_fileName.Length==0) ? "" : System.IO.Path.GetDirectoryName(this.m_fileName),
											atts.dataDirectory);
										GDI.drawImage(hdc,System.IO.Path.Combine(dir,fr.fields[0].ToString()),srect,frect);
									}
								}
								}
								break;			
							case 'C':
								if(!atts.quickDraw)
								{
								if(e.geom!=null)
								{
									la = new labelAttributes();
									apt =(LPoint)e.geom[0];
									if(map.Contains(apt))
									{
										la.vx=x+(int)((apt.x-lux1)/xrat);
										la.vy=y-(int)((apt.y-luy1)/yrat);
										if(osl!=null)osl.add(eid.entn,(short)la.vx,(short)la.vy);
										// An automatic label already queued for this feature gets
										// height 0, which makes it draw as a single pixel, so the
										// explicit label takes its place.
										if(autoLabel && ftrn < fn.Length && fn[ftrn]==1)
										{
											for(int k=0;k<lineSet.Count;k++)
											{
												labelAttributes la2;
												la2=(labelAttributes)lineSet[k];
												if(la2.ftrn==ftrn)
												{
													la2.pheight=0;
													lineSet[k]=la2;
													break;
												}
											}
										}
										// State 2 keeps later symbols and areas of this feature
										// from queuing an automatic label.
										if(ftrn < fn.Length) fn[ftrn]=2;
										la.alignment=(TMEnt.TextAlignment)e.geom[3];
										ctr = (int)e.geom[1];
										// A negative stored size is a pixel height; a positive one
										// is scaled like the automatic size, and the break drops
										// labels that are too tall.
										if(ctr<0) la.pheight=-ctr;
										else
										{
											ctr=(int)(13.7015*ctr/yrat);
											if(ctr>tileDrawCount) break;
											la.pheight=ctr;
										}
										la.angle=(short)e.geom[2];
										la.ftrn=ftrn;
										lineSet.Add(la);
									}	
								}
								}
								break;
							case 'S': 
								if(e.geom!=null && e.geom.Length>=2)
								{
									apt =(LPoint)e.geom[0];
									if(map.Contains(apt))
									{
										int sizehigh;	// high part of size (in pixels) of symbol
										sp.x=x+(int)((apt.x-lux1)/xrat);
										sp.y=y-(int)((apt.y-luy1)/yrat);
										// Quick drawing puts one pixel in the line colour and
										// skips symbols, collision offsets and labels.
										if(atts.quickDraw)
										{
											GDI.SetPixel(hdc,sp.x,sp.y,GDI.RGB((int)dynAtts.lineColor.R,
												(int)dynAtts.lineColor.G,(int)dynAtts.lineColor.B));
											break;
										}
										// A symbol is moved up 15 pixels at a time while another
										// recorded point already sits at its screen position.
										if(atts.offsetColocatedSymbols && osl!=null)
											while(osl.pointExists(sp.x,sp.y)) sp.y-=15;
										if(osl!=null)osl.add(eid.entn,(short)sp.x,(short)sp.y);
										sizehigh=10; // default symbol size
										// Without a symbol, a 9 by 9 pixel square outline is drawn
										// around the point.
										if(dynAtts.symbol==null)
										{
											GDI.MoveToEx(hdc,sp.x-4,sp.y-4,0);
											GDI.LineTo(hdc,sp.x+4,sp.y-4);
											GDI.LineTo(hdc,sp.x+4,sp.y+4);
											GDI.LineTo(hdc,sp.x-4,sp.y+4);
											GDI.LineTo(hdc,sp.x-4,sp.y-4);
											sizehigh=8;
										}
										else
										{
											float SymSize;	// This is the size (in pixels) we need to scale the symbol to
											// figure out if we need to scale this feature according to the
											// known feet per pixel, view.FeetPerPixel.
											if(dynAtts.symbol.Units==TMSymbol.SymbolUnits.Pixels)
												SymSize=1;
											else
												SymSize=(float)(0.1/vmkfact);
											// Convert our angle (stored in tenths of degs) to radians
											double symAngle=(int)e.geom[1]*3.1415927f/1800f;
											GDI.DrawSymbol(hdc,dynAtts.symbol,sp,SymSize,
												Convert.ToSingle(symAngle),ref sizehigh);
											// if smallest drawing is 1 pixel then set it to the symbol color on the map
											if(sizehigh<2)
												GDI.SetPixel(hdc,sp.x,sp.y,GDI.RGB((int)dynAtts.lineColor.R,
													(int)dynAtts.lineColor.G,(int)dynAtts.lineColor.B));
										}
										// Automatic Label Layers appear where there are symbols instead
										if(autoLabel && ftrn < fn.Length && fn[ftrn]==0)
										{
											fn[ftrn]=1;
											la = new labelAttributes();
											la.vx=sp.x;
											la.vy=sp.y-sizehigh/2;
											la.alignment=TMEnt.TextAlignment.MidCentered;
											la.pheight=pheight;
											la.angle=0;
											la.ftrn=ftrn;
											lineSet.Add(la);
										}
									}
								}
								break;
							case 'G': 
							case 'H':
							case 'P':
							case 'Q':
								bool addCenterText=false;  // Only for area layers
								if(e.geom!=null)
								{
									// For 'P' and 'Q' records, the full entity is decoded and
									// filled when the fill style is Solid. If the line and fill
									// colours are equal, the line colour switches to the text
									// colour so the outline stays visible.
									if(e.etype == 'P' || e.etype == 'Q') // both are areas.
									{
										if(!atts.quickDraw)
										{
											E=GetEnt(eid);
											// Fill any polygons
											if(atts.fillStyle==FillStyles.Solid)
											{
												GDI.FillArea(hdc,E,view,dynAtts.fillColor);
												if(dynAtts.lineColor==dynAtts.fillColor)
													dynAtts.lineColor=atts.textColor;
											}
										}
									}
									int longestLine=0;
									// Automatic layers appear on polygons
									if(autoLabel)
									{
										if(e.etype == 'P' || e.etype == 'Q') // are area type features.
										{
											if( ftrn < fn.Length && fn[ftrn] == 0 )
											{
												la = new labelAttributes();
												addCenterText=true;
											}
										}
									}
									LPoint[] lparray=null;
									int inc, len,q,s;
									// 'G' and 'P' store pairs of [start, steps], so they advance
									// by 2 and walk every step. 'H' and 'Q' store full point
									// arrays, so the walk starts at the array's second point.
									if(e.etype=='P' || e.etype=='G') 
									{
										inc=2;
									}
									else inc=1;
									for(ctr=0;ctr<e.geom.Length;ctr+=inc)
									{
										if(inc==2)
										{
											apt = (LPoint)e.geom[ctr];
											hptarray=(HPoint[])e.geom[ctr+1];
											len=hptarray.Length;
											q=0;
										}
										else
										{
											lparray=(LPoint[])e.geom[ctr];
											apt = lparray[0];
											len=lparray.Length;
											q=1;
										}
										lx1=x+(int)((apt.x-lux1)/xrat);
										ly1=y-(int)((apt.y-luy1)/yrat);
										GDI.MoveToEx(hdc,lx1,ly1,0);
										if(osl!=null)osl.add(eid.entn,(short)lx1,(short)ly1);
										for(s=q;s<len;s++)
										{
											lvx1=lx1;
											lvy1=ly1;
											if(inc==2)
											{
												apt.x+=hptarray[s].x;
												apt.y+=hptarray[s].y;
											}
											else
											{
												apt=lparray[s];
											}
											lx1=x+(int)((apt.x-lux1)/xrat);
											ly1=y-(int)((apt.y-luy1)/yrat);
											// Segments that collapse to the same pixel are
											// skipped, both for drawing and as label candidates.
											if(lvx1==lx1 && lvy1==ly1) continue;
											GDI.LineTo(hdc,lx1,ly1);
											if(osl!=null)osl.add((short)lx1,(short)ly1);
											// Only segments whose midpoint lies strictly inside
											// the screen rectangle can hold the area's label, and
											// the longest such segment wins.
											if(addCenterText)
											{
												int midx=(lvx1+lx1)/2;
												int midy=(lvy1+ly1)/2;
												if(midx>view.scrRect.left)
													if(midx<view.scrRect.right)
														if(midy>view.scrRect.top)
															if(midy<view.scrRect.bottom)
											{
												int pw = Math.Max(Math.Abs(lx1-lvx1),Math.Abs(ly1-lvy1));
												if(pw>longestLine)
												{
													int lineAngle;
													longestLine=pw;
													// The atan2 angle is multiplied by 573, which is
													// close to the inverse of the π/1800 used for
													// symbols, giving tenths of a degree. Angles within
													// ±200 snap to 0, and those above 800 or below -850
													// snap to 900; a 45° segment gives about 450 and
													// keeps it.
													if(lvx1>lx1) 
														lineAngle=(int)(573.0*Math.Atan2(ly1-lvy1,lvx1-lx1));
													else 
														lineAngle=(int)(573.0*Math.Atan2(lvy1-ly1,lx1-lvx1));
													if(lineAngle<200 && lineAngle>-200) lineAngle=0;
													if(lineAngle>800 || lineAngle<-850) lineAngle=900;
													la.vx=midx;
													la.vy=midy;
													la.pheight=pheight;
													la.ftrn=ftrn;
													la.angle=(short)lineAngle;
													la.alignment=TMEnt.TextAlignment.MidCentered;
												}
											}
											}
										}
									}
									// The candidate is queued only if at least one segment
									// qualified; fn is set to 1 so other parts of the feature do
									// not add a second label.
									if(addCenterText && longestLine>0)
									{
										fn[ftrn]=1;
										lineSet.Add(la);
									}
									// An unlabelled line feature is labelled at the middle x of
									// its visible extent. The y is the midpoint of the first two
									// values that Geom.SliceArea returns at that x.
									if(e.etype == 'G' || e.etype == 'H') // both are polylines.
									{
										if(autoLabel)
										{
											if( ftrn < fn.Length && fn[ftrn] == 0) 
											{
												MRect erect=E.GetExtents();
												erect=erect.IntersectionOf(view.mapRect);
												if(!erect.IsEmpty())
												{
													MPoint mp=new MPoint();
													mp.x=(erect.left+erect.right)/2.0;
													double[] ds=Geom.SliceArea(E,mp.x);
													if(ds!=null && ds.Length>1)
													{
														mp.y=(ds[0]+ds[1])/2.0;
														sp=view.MapToScreen(mp);
														la = new labelAttributes();
														la.vx=sp.x;
														la.vy=sp.y;
														la.pheight=pheight;
														la.ftrn=ftrn;
														la.angle=0;
														la.alignment=TMEnt.TextAlignment.MidCentered;
														fn[ftrn]=1;
														lineSet.Add(la);
													}
												}
											}
										}
									}
								}
								break;
							case 'D':  // Deleted
								break;
							case 'E':  // Extension Record
								break;
							case 'F':  // continuation Record
								break;
							case 'R':  // Reduced Polygon Record
								break;
						}
						// The default pen is selected again before the per-feature pen is deleted,
						// so a pen is never deleted while it is still selected.
						if(hFtrPen!=IntPtr.Zero)
						{
							GDI.SelectObject(hdc,hLinePen);
							GDI.DeleteObject(hFtrPen);
							hFtrPen=IntPtr.Zero;
						}
					}
				}
			}
			if(osl!=null) osl.end();
			// Labels shorter than 2 pixels are drawn as a single pixel in the text colour instead
			// of as text.
			foreach(labelAttributes lab in lineSet)
			{
				sp.x=lab.vx;sp.y=lab.vy;
				if(lab.pheight<2)
				// If the label height is too small then just draw a point
					GDI.SetPixel(hdc,sp.x,sp.y,GDI.RGB((int)atts.textColor.R,
						(int)atts.textColor.G,(int)atts.textColor.B));
				else
					GDI.drawLabel(hdc,getLabelText(lab.ftrn,atts.shortLabelFormat),
						sp,lab.pheight,lab.angle,lab.alignment,atts.fontName,atts.bold);
					
			}
			}
			finally
			{
			GDI.SelectObject(hdc,oldPen);
			GDI.SelectObject(hdc,oldBrush);
			if(hFtrPen!=IntPtr.Zero) GDI.DeleteObject(hFtrPen);
			if(hLinePen!=IntPtr.Zero) GDI.DeleteObject(hLinePen);
			GDI.DeleteObject(hBrush);
			graph.ReleaseHdc(hdc);
			busyDrawing=false;
			}
		}


		/// <summary>
		/// Copies format and replaces each [FieldName] with that field's value, matching names
		/// case-insensitively. With NAME "Elm" and TYPE "St", "[NAME] ([TYPE])" becomes "Elm (St)".
		/// An unknown name keeps its '[' and the rest of the text is copied as it is. Returns null
		/// for a feature number outside the table.
		/// </summary>
		private string getLabelText(int ftrn, string format)
		{
			if(ftrn<0 || ftrn >= m_ftrTable.Count) return null;
			FRecord fr=(FRecord)m_ftrTable[ftrn];
			string returnVal="";
			// scan format for fields
			for(int n=0;n<format.Length;n++)
			{
				if(format[n]!='[')
				{
					returnVal = returnVal + format[n];
					continue;
				}
				int l=format.IndexOf(']',n);
				if(l<0)
				{
					returnVal+=format[n];
					continue;
				}
				int i=getFieldNum(format.Substring(n+1,l-n-1));
				if(i>=0)
				{
					returnVal+=fr.fields[i].ToString();
					n=l;
				}
				else returnVal+=format[n];
			}
			return returnVal;		
		}

		/// <summary>
		/// Empties both tables, but field definitions, projection and properties stay.
		/// </summary>
		public void Clear()
		{
			m_ftrTable.Clear();
			m_tileTable.Clear();
			m_modified=DateTime.Now;
		}



		/// <summary>
		/// A stream target takes priority, then the locked file stream, then a fresh write to the
		/// file name. Returns false only when there is neither a stream nor a file name, and
		/// m_saved is stamped only on success.
		/// </summary>
		public virtual bool Save()
		{
			if(m_memStream!=null)
			{
				TMLWriter tmlw=new TMLWriter();
				m_memStream.Position=0;
				tmlw.WriteToStream(this,m_memStream);
				m_saved=DateTime.Now;
				return true;
			}

			if(m_fileName!=null &&m_fileName.Length>0)
			{
				TMLWriter tmlw=new TMLWriter();
				if(m_lockedFileStream!=null) 
				{
					m_lockedFileStream.Position=0;
					tmlw.WriteToStream(this,m_lockedFileStream);
				}
				else tmlw.WriteToFile(this,m_fileName);
				m_saved=DateTime.Now;
				return true;
			}
			return false;
		}

		public virtual string DataFormat
		{
			get {return "TML";}
		}

		public System.Object BaseObject
		{
			get {return this;}
		}

		/// <summary>
		/// Returns each distinct value of the field as a string, in order of first appearance over
		/// all feature records. Returns null when the field is unknown or no values were found.
		/// </summary>
		public string[] SelectDistinct(string fieldName)
		{
			ArrayList dv = new System.Collections.ArrayList();
			int fn=GetFieldNumber(fieldName);
			if(fn<0) return null;
			string s;
			foreach(FRecord fr in m_ftrTable)
			{
				s=fr.fields[fn].ToString();
				if(!dv.Contains(s)) dv.Add(s);
			}
			if(dv.Count==0) return null;
			string[] sa=new string[dv.Count];
			dv.CopyTo(sa);
			return sa;
		}

		public TMFtrSet SelectFtrs(int[] FtrNums)
		{
			TM4FtrSet newFtrs = new TM4FtrSet(this,FtrNums);
			return newFtrs;
		}

		/// <summary>
		/// Null, empty, "all", "ALL" or "All" select every non-deleted feature; anything else is
		/// handed to FtrFilter.
		/// </summary>
		public TMFtrSet SelectFtrs(string sfilter)
		{
			if(sfilter==null || sfilter.Length<1 || sfilter=="all" ||
				sfilter=="ALL" || sfilter=="All")
				return SelectAllFtrs();
			FtrFilter tmff=new FtrFilter(sfilter,this);
			return tmff.Apply();
		}

		/// <summary>
		/// Binary search over m_ftrIndex using the same comparer key (-1) that buildFtrIndex sorts
		/// by. It returns the position of the first equal entry or, when there is no match, the
		/// position where the values would be inserted. After 32 halvings it gives up and returns
		/// -1.
		/// </summary>
		internal int IndexedSearch(object[] fldValues)
		{
			if(m_modified>m_indexModified) buildFtrIndex();
			int iteration=0;
			int LowerBound=-1;
			int Mid;
			int UpperBound=m_ftrIndex.Length;
			int max_iter=32;
			int compare_val;
			TM4FtrComparer tmc=new TM4FtrComparer(this,-1);
			while(iteration++ < max_iter)
			{
				// When the bounds meet, UpperBound is the first position whose entry sorts after
				// fldValues.
				if(UpperBound-LowerBound<=1) return UpperBound;  // end of search
				// Set up top/bottom for next iteration - search lower half
				Mid=(LowerBound+UpperBound)/2; 
				compare_val=tmc.Compare(fldValues,m_ftrIndex[Mid]);
				if(compare_val<0) UpperBound=Mid; // we've got it between these two
				else if(compare_val==0) // we've found the value; 
				{
					while(Mid>LowerBound+1 && tmc.Compare(fldValues,m_ftrIndex[Mid-1])==0) Mid--;
					// Mid has been moved back over equal neighbours above, so duplicate keys give
					// the lowest matching position.
					return Mid;
				}
				else LowerBound=Mid; // it must be larger, search the upper half
			}
			return -1;		// There was an error - this should never happen with a valid Database
		}

		/// <summary>
		/// Sorts the numbers of the non-deleted features with the layer's feature comparer, then
		/// stamps m_indexModified so searches reuse the result until the next edit.
		/// </summary>
		private void buildFtrIndex()
		{
			FRecord fr;
			ArrayList ftrns;
			ftrns=new ArrayList(m_ftrTable.Count);
			for(int n=0;n<m_ftrTable.Count;n++)
			{
				fr=(FRecord)m_ftrTable[n];
				if(fr.deleted) continue;
				ftrns.Add(n);
			}
			TM4FtrSet tmfs=new TM4FtrSet(this,ftrns);
			tmfs.SortBy(-1);
			m_ftrIndex=new int[tmfs.Count];
			tmfs.m_ftrns.CopyTo(m_ftrIndex);
			m_indexModified=DateTime.Now;
		}

		/// <summary>
		/// Deleted features are excluded; the numbers come out in ascending order.
		/// </summary>
		public TMFtrSet SelectAllFtrs()
		{
			FRecord fr;
			ArrayList ftrns;
			ftrns=new ArrayList(m_ftrTable.Count);
			for(int n=0;n<m_ftrTable.Count;n++)
			{
				fr=(FRecord)m_ftrTable[n];
				if(fr.deleted) continue;
				ftrns.Add(n);
			}
			int[] ftrNums=new int[ftrns.Count];
			ftrns.CopyTo(ftrNums);
			TM4FtrSet newFtrs= new TM4FtrSet(this,ftrNums);
			return newFtrs;
		}

		/// <summary>
		/// Collects each entity's parent feature once, in first-seen order, and ignores ids that no
		/// longer resolve to a record.
		/// </summary>
		public TMFtrSet SelectFtrs(TMEntSet Ents)
		{
			if(!(Ents is TM4EntSet)) throw new System.Exception(
				"EntSet passed to SelectFtrs is not of this layer");
			TM4EntSet es = (TM4EntSet)Ents;
			if(!es.IsMine(this)) throw new System.Exception("EntSet passed to SelectFtrs is not of this layer");
			ERecord e;
			// Initialize an empty TM4FtrSet but write directly to the public field m_ftrns
			TM4FtrSet nfs = new TM4FtrSet(this);
			// we need to build a unique list here
			foreach(entid eid in es.m_entids)
			{
				e=GetERecordPtr(eid);
				if(e==null) continue;
				if(nfs.m_ftrns.Contains(e.parent)) continue;
				nfs.m_ftrns.Add(e.parent);
			}
			return nfs;
		}

		/// <summary>
		/// Gathers the LU bounds of every entity in every tile and then widens rect by the two
		/// converted corners.
		/// </summary>
		public void ExtExtents(ref MRect rect)
		{
			LRect lrect = new LRect();
			foreach(TRecord tr in m_tileTable)
			{
				for(int j=0;j<tr.ecount;j++)
					tr.ents[j].ExtExtents(ref lrect);
			}
			rect.Include(l2m(lrect.bottomLeft));
			rect.Include(l2m(lrect.topRight));
		}

		/// <summary>
		/// Converts an LU distance to map units with the same scale factors that l2m uses for
		/// coordinates.
		/// </summary>
		internal double ld2md(int d)
		{
			if(m_projection.ProjectionType==ProjectionTypes.LatLon)
			{
				return d/5000000.0;
			}
			return d/44.95233791620995/m_projection.Units.UnitFractionOfMeter;
		}

		internal LRect m2l(MRect mr)
		{
			LRect lr=new LRect();
			lr.bottomLeft=m2l(mr.bottomLeft);
			lr.topRight=m2l(mr.topRight);
			return lr;
		}

		/// <summary>
		/// LatLon layers use 5,000,000 LU per map unit, so x = 0.5 becomes 2500000. Other
		/// layers multiply by the unit's fraction of a meter and the fixed factor. The int cast
		/// truncates toward zero in both cases.
		/// </summary>
		internal LPoint m2l(MPoint mpt)
		{
			LPoint lpt=new LPoint();
			if(m_projection.ProjectionType==ProjectionTypes.LatLon)
			{
				lpt.x=(int)(mpt.x*5000000.0);
				lpt.y=(int)(mpt.y*5000000.0);
				return lpt;
			}
			lpt.x=(int)(mpt.x * m_projection.Units.UnitFractionOfMeter * 44.95233791620995);
			lpt.y=(int)(mpt.y * m_projection.Units.UnitFractionOfMeter * 44.95233791620995);
			return lpt;
		}
	
		/// <summary>
		/// The inverse of m2l, exact except for the truncation m2l applied.
		/// </summary>
		internal MPoint l2m(LPoint pt)
		{
			MPoint mpt=new MPoint();
			if(m_projection.ProjectionType==ProjectionTypes.LatLon)
			{
				mpt.x=pt.x/5000000.0;
				mpt.y=pt.y/5000000.0;
				return mpt;
			}
			mpt.x=pt.x / 44.95233791620995 / m_projection.Units.UnitFractionOfMeter;
			mpt.y=pt.y / 44.95233791620995 / m_projection.Units.UnitFractionOfMeter;
			return mpt;
		}

		public MRect GetExtents()
		{
			MRect result = new MRect();
			ExtExtents(ref result);
			return result;
		}
 
		/// <summary>
		/// Overwrites every stored field with F's values converted to the field types; the entity
		/// chain is left unchanged. Returns false for a feature number outside the table.
		/// </summary>
		public bool UpdateFtr(ref TMFtr F)
		{
			if(F.FtrNum<0 || F.FtrNum>=m_ftrTable.Count) return false;
			FRecord fr=(FRecord)m_ftrTable[F.FtrNum];
			for(int n=0;n<m_flds.Length;n++)
			{
				fr.fields[n]=TMFtr.convertFieldTo(F[n],m_flds[n].returntype);
			}
			m_modified=DateTime.Now;
			return true;
		}

		/// <summary>
		/// Every value is converted before the record is added, so a failed conversion returns
		/// false and leaves the table unchanged. On success, F takes the new record's index as its
		/// FtrNum.
		/// </summary>
		public bool InsertFtr(ref TMFtr F)
		{
			try{
				m_modified=DateTime.Now;
				if(m_ftrTable==null) m_ftrTable= new ArrayList();
				FRecord fr= new FRecord();
				fr.fields=new object[m_flds.Length];
				for(int n=0;n<fr.fields.Length;n++)
				{
					fr.fields[n]=TMFtr.convertFieldTo(F[n],m_flds[n].returntype);
				}
				F.FtrNum=m_ftrTable.Add(fr);
				F.ParentLayer=this;
			}catch{return false;}
			return true;
		}

		/// <summary>
		/// For each matching feature, every entity is marked deleted and then the feature itself. A
		/// matching feature with no entities is passed over and not counted.
		/// </summary>
		public int DeleteFtrs(string filter)
		{
			TMFtrSet es = SelectFtrs(filter);
			if(es==null || es.Count<1) return 0;
			int rv=0;
			TMEntSet entSet;
			foreach(TMFtr tf in es)
			{
				entSet=SelectEnts(tf);
				if(entSet==null || entSet.Count<1) continue;
				foreach(TMEnt te in entSet) DeleteEntity((long)te.EntNum);
				if(DeleteFtr(tf.FtrNum)) rv++;
			}
			return rv;
		}

		/// <summary>
		/// Lists the ids in the feature's chain, newest first. Entities marked deleted stay in the
		/// chain, so they are listed too.
		/// </summary>
		public TMEntSet SelectEnts(TMFtr F)
		{
			if(F==null || F.FtrNum<0 || F.FtrNum >= m_ftrTable.Count)
				throw new System.Exception("Invalid Feature passed to TM4Layer:SelectEnts()");
			FRecord fr;
			ERecord er;
			entid eid;
			TM4EntSet newEnts= new TM4EntSet(this);
			fr=(FRecord)m_ftrTable[F.FtrNum];
			if(fr==null)
				throw new System.Exception("Null feature record found at feature number " + F.FtrNum.ToString());
			eid=fr.firstChild;
			while(eid.tile>=0)
			{
				newEnts.m_entids.Add(eid);
				er=GetERecordPtr(eid);
				if(er==null) 
					throw new System.Exception("Null entity found at entity number " + eid.tile.ToString() + ":" + eid.ent.ToString());
				eid=er.nextSibling;
			}
			return newEnts;
		}

		/// <summary>
		/// Tiles are first screened by their extents; each entity in an overlapping tile is then
		/// decoded and kept if it overlaps the filter. Any exception is rethrown with its stack
		/// trace appended to the message.
		/// </summary>
		public TMEntSet SelectEnts(MRect filter)
		{
			int i, j;
			LRect r = new LRect();
			TRecord tile;
			entid eid = new entid();
			try
			{
				r.bottomLeft=m2l(filter.bottomLeft);
				r.topRight=m2l(filter.topRight);
				TMEnt ent;
				TM4EntSet newEnts= new TM4EntSet(this);
				for(i=0;i<m_tileTable.Count;i++)
				{
					tile=(TRecord)m_tileTable[i];
					if(r.Overlaps(tile.extents))
					{
						for(j=0;j<tile.ecount;j++)
						{
							eid.tile=i;
							eid.ent=j;
							ent=GetEnt(eid);
							if(ent.Overlaps(filter)) 
								newEnts.m_entids.Add(eid);
						}
					}
				}
				return newEnts;
			}
			catch(System.Exception exc)
			{
				throw new System.Exception(exc.Message + exc.StackTrace);
			}
		}

		/// <summary>
		/// Always throws.
		/// </summary>
		public TMEntSet SelectEnts(MPoint pt, double distance)
		{
			throw new System.Exception("SelectEnts(MPoint pt,double distance) is not yet supported by TM4Layer");
			// TM4 layers always download/read complete ents so this routine does not
			//	offer any speed gain and it may actually make it slower by forcing a second round of data transfers
		}

		/// <summary>
		/// distance is both the search radius on entry and the best distance found on return.
		/// Entities at exactly the best distance are collected together, while a closer entity
		/// clears the set and shrinks the search box. With mustBeInAreas set, areas and rectangles
		/// count only if they contain pt; other entity types are unaffected.
		/// </summary>
		public TMEntSet SelectClosestEnts(MPoint pt, ref double distance , bool mustBeInAreas)
		{
			int i, j;
			LRect r = new LRect();
			LPoint lpt;
			TRecord tile;
			entid eid = new entid();
			TMEnt ent;
			// Select points slightly outside of our matching square box.
			MRect filter = new MRect();
			filter.bottomLeft=m_projection.GetOffsetPoint(pt,-distance,-distance);
			filter.topRight=m_projection.GetOffsetPoint(pt,distance,distance);
			MRect extents;
			double curdist;
			TM4EntSet newEnts;
			MPoint tpt=new MPoint();
			try
			{
				newEnts= new TM4EntSet(this);
				for(i=0;i<m_tileTable.Count;i++)
				{
					// The LU box is rebuilt for each tile, so a radius reduced while scanning
					// earlier tiles also screens later ones.
					r.bottomLeft=m2l(filter.bottomLeft);
					r.topRight=m2l(filter.topRight);
					tile=(TRecord)m_tileTable[i];
					if(r.Overlaps(tile.extents))
					{
						for(j=0;j<tile.ecount;j++)
						{
							eid.tile=i;
							eid.ent=j;
							// Quick check for text and symbol to see if its even worth it
							if(tile.ents[j].etype=='S' || tile.ents[j].etype=='C')
							{
								lpt=(LPoint)tile.ents[j].geom[0];
								if(lpt.x<r.left || lpt.x>r.right || lpt.y<r.bottom || lpt.y>r.top)
									continue;
							}
							ent=GetEnt(eid);
							extents=ent.GetExtents();
							if(!extents.Overlaps(filter)) continue;
							if(mustBeInAreas)
							{
								if(ent.EntType==EntTypes.Area||
									ent.EntType==EntTypes.Image)
									if(!ent.Contains(pt)) continue;
							}
							curdist=ent.GetDistanceTo(pt,out tpt);
							if(curdist==distance) newEnts.m_entids.Add(eid);
							if(curdist<distance)
							{
								newEnts.Clear();
								newEnts.m_entids.Add(eid);
								distance=curdist;
								filter.bottomLeft=m_projection.GetOffsetPoint(pt,-distance,-distance);
								filter.topRight=m_projection.GetOffsetPoint(pt,distance,distance);
							}
						}
					}
				}
				return newEnts;
			}
			catch(System.Exception exc)
			{
				throw new System.Exception(exc.Message + exc.StackTrace);
			}
		}

		/// <summary>
		/// Returns null for an id outside the tile table or past the tile's entity count.
		/// </summary>
		internal ERecord GetERecordPtr(entid en)
		{
			if(en.tile<0 || en.tile>= m_tileTable.Count) return null;
			TRecord tile=(TRecord)m_tileTable[en.tile];
			if(en.ent<0 || en.ent >= tile.ecount) return null;
			return tile.ents[en.ent];
		}

		/// <summary>
		/// Concatenates the chains of every feature in the set; a feature that appears twice in the
		/// set contributes its entities twice.
		/// </summary>
		public TMEntSet SelectEnts(TMFtrSet Ftrs)
		{
			if(Ftrs==null) throw new System.Exception(
				"null ftrs passed to SelectEnts");
			if(!(Ftrs is TM4FtrSet)) throw new System.Exception(
				"FtrSet passed to SelectEnts is not of this layer");
			FRecord fr;
			ERecord er;
			entid eid;
			TM4EntSet newEnts;
			TM4FtrSet fs = (TM4FtrSet)Ftrs;
			if(!fs.IsMine(this)) throw new System.Exception(
				"FtrSet passed to SelectEnts is not of this layer");

			newEnts= new TM4EntSet(this);
			foreach(int ftrn in fs.m_ftrns)
			{
				fr=(FRecord)m_ftrTable[ftrn];
				eid=fr.firstChild;
				while(eid.tile>=0)
				{
					newEnts.m_entids.Add(eid);
					er=GetERecordPtr(eid);
					eid=er.nextSibling;
				}
			}	
			return newEnts;

		}

		/// <summary>
		/// When the new bounds fit inside the entity's current tile, the record is overwritten in
		/// place. Otherwise the old record is marked '*' and a new one is inserted under the same
		/// feature, which gives E a new entity id.
		/// </summary>
		public virtual bool UpdateEntity(ref TMEnt E)
		{
			m_modified=DateTime.Now;
			entid eid=new entid();
			eid.entn=E.EntNum;
			ERecord old = GetERecordPtr(eid);
			MRect T = E.GetExtents();
			LRect r=m2l(T);
			TRecord tile=(TRecord)m_tileTable[eid.tile];
			// if the new objects bounds do not fit in the old tile bounds then need to do delete and re-insert
			if(tile.extents.Contains(r.bottomLeft)
				&& tile.extents.Contains(r.topRight))
			{
				if(!transferGeometry(E,old)) return false;
			}
			else
			{
				// this changes the etype to deleted no need to write null stuff
				old.etype='*';
				InsertEntity(ref E, old.parent);
			}
			return true;
		}

		/// <summary>
		/// Attaches E to feature ftrNum by placing its record in a tile and putting its id at the
		/// head of the feature's chain. A multi-ring area is stored as one 'P' record per ring in a
		/// single tile, and E ends up with the id of the last ring. Returns false for an invalid
		/// feature number or unsupported geometry.
		/// </summary>
		public virtual bool InsertEntity(ref TMEnt E, int ftrNum)
		{
			ERecord er=null;
			if(ftrNum<0 || ftrNum>=m_ftrTable.Count) return false;
			m_modified=DateTime.Now;
			// Two issues here, first is that this may be a large block polygon, which means we
			//	have to split it into many pieces.  That is issue one.  Issue two is
			//	that the new polygon could go into more than one tile depending on its size in LU's
			//  So let's set up both pieces ahead of time
			if(E.EntType==EntTypes.Area && E.Geometry!=null && E.Geometry.Length>1)
			{
				// Here we handle multi-polygon areas
				int i = getCreateTile(E);
				TRecord tile =(TRecord)m_tileTable[i];
				FRecord ftr = (FRecord)m_ftrTable[ftrNum];
				foreach(MPoint[] pts in E.Geometry)
				{
					er = buildPoly(pts);
					er.parent=ftrNum;
					// New records are pushed onto the front of the chain, so chains list entities
					// newest first.
					er.nextSibling = ftr.firstChild;
					entid eid = new entid();
					eid.tile=i;
					eid.ent=tile.ecount;
					ftr.firstChild=eid;
					if(tile.ecount>=tile.edim) tile.edim+=32;
					tile.ents[tile.ecount]=er;
					tile.ecount++;
					E.EntNum=eid.entn;
					E.FtrNum=ftrNum;
				}
				return true;
			}
			er=new ERecord();
			if(!transferGeometry(E,er)) return false;
			// Here we handle other geometries and single polygons
			int curTile=getCreateTile(E);
			TRecord ntile =(TRecord)m_tileTable[curTile];
			er.parent=ftrNum;
			FRecord nftr = (FRecord)m_ftrTable[ftrNum];
			er.nextSibling = nftr.firstChild;
			entid fid = new entid();
			fid.tile=curTile;
			fid.ent=ntile.ecount;
			nftr.firstChild=fid;
			if(ntile.ecount>=ntile.edim) ntile.edim+=32;
			ntile.ents[ntile.ecount]=er;
			ntile.ecount++;
			E.EntNum=fid.entn;
			E.FtrNum=ftrNum;
			return true;
		}

		/// <summary>
		/// Returns the index of a tile that can hold E's LU bounds. It reuses the first tile after
		/// tile 0 that contains both corners, sends entities wider or taller than m_tileWidth to
		/// tile 0, and otherwise adds a new tile.
		/// </summary>
		private int getCreateTile(TMEnt E)
		{
			// Get the range of LU's that this ent occupies
			MRect T = E.GetExtents();
			LRect r=m2l(T);
			if(m_tileTable==null)
			{
				m_tileTable = new ArrayList();
			}
			LRect trange=new LRect();
			TRecord tile;
			// Add a default bounding box if we don't have one yet
			if(m_tileTable.Count<1)
			{
				LRect bounds=new LRect();
				bounds.left=-2147483647;
				bounds.right=2147483646;				
				bounds.bottom=-2147483647;
				bounds.top=2147483646;
				tile= new TRecord(bounds);
				m_tileTable.Add(tile);
				m_modified=DateTime.Now;
			}
			// Scan through the extents table to see if one already accommodates this entity
			for(int i=1;i<m_tileTable.Count;i++)
			{
				tile=(TRecord)m_tileTable[i];
				if(tile.extents.Contains(r.bottomLeft)
					&& tile.extents.Contains(r.topRight))
				{
					return i;
				}
			}
			// if this entity is too large for one tile then add it to the background tile
			if(r.width>m_tileWidth || r.height>m_tileWidth)
				return 0;
			// At this point we need to calculate and add a new tile because itll go in a new one
			LPoint center = new LPoint();
			center.x=(r.left+r.right)/2;
			center.y=(r.top+r.bottom)/2;
			// If the center is negative we need to adjust our tile center by 1 LU
			// This is because 0.9999 is really an LU in the positive space.
			int t=center.x/m_tileWidth;
			if(center.x<0) t--;
			trange.left=t*m_tileWidth - m_tileWidth/2;
			trange.right=trange.left+m_tileWidth*2;
			t=center.y/m_tileWidth;
			if(center.y<0) t--;
			trange.bottom=t*m_tileWidth - m_tileWidth/2;
			trange.top=trange.bottom+m_tileWidth*2;
			tile= new TRecord(trange);
			m_tileTable.Add(tile);
			m_modified=DateTime.Now;
			return m_tileTable.Count-1;
		}

		/// <summary>
		/// Marks the record '*' but leaves it in its tile and in its feature's chain, so ids of
		/// other entities do not change.
		/// </summary>
		public int DeleteEntity(long entn)
		{
			entid eid=new entid();
			eid.entn=entn;
			ERecord er=GetERecordPtr(eid);
			er.etype='*';
			m_modified=DateTime.Now;
			return 1;
		}

		/// <summary>
		/// Only sets the deleted flag; the feature number stays in use and its entities are left as
		/// they are.
		/// </summary>
		public bool DeleteFtr(int ftrNum)
		{
			if(ftrNum<0||ftrNum>=m_ftrTable.Count) return false;
			FRecord ftr=(FRecord)m_ftrTable[ftrNum];
			ftr.deleted=true;
			m_modified=DateTime.Now;
			return true;
		}

		/// <summary>
		/// Named tags are answered from fields, with TileWidth converted to map units. Any other
		/// tag is looked up as "tag=" in m_layerProperties; "DefaultAttributes.LayerName=Roads"
		/// answers "Roads". An unknown tag returns an empty string.
		/// </summary>
		public virtual string GetProperty(string tag)
		{
			double td;
			if(tag=="TileWidth")
			{
				td=ld2md(m_tileWidth);
				return td.ToString();
			}
			if(tag=="Password") return m_password;
			if(tag=="ShortLabelFormat") return m_shortLabelFormat;
			if(tag=="LongLabelFormat") return m_longLabelFormat;
			if(tag=="PasswordRequiredToViewLayer")
				return m_passwordRequiredToViewLayer.ToString();
			if(tag=="SortFieldCount") return m_sortFieldCount.ToString();
			if(tag=="UseFeatureSymbology")
			{
				byte b=(byte)(m_featureCodingFlags & 1);
				if(b==1) return true.ToString();
				else return false.ToString();
			}
			// Else try to match a manufactured (string) tag set
			if(m_layerProperties!=null)
			{
				tag +="=";
				int l = tag.Length;
				string s;
				foreach(string tstr in m_layerProperties)
				{
					if(String.Compare(tag,0,tstr,0,l,true)==0)
					{
						s=tstr.Substring(l);
						return s;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Named tags set their fields; TileWidth throws, though only after m_modified has been
		/// stamped. Other tags replace the first "tag=" entry that matches case-insensitively, or
		/// are appended.
		/// </summary>
		public virtual void SetProperty(string tag, string val)
		{
			m_modified=DateTime.Now;
			if(tag=="TileWidth")
			{
				throw new System.Exception("Tile Width is a read only property");
			}
			if(tag=="Password")
			{
				m_password=val;
				return;
			}
			if(tag=="ShortLabelFormat")
			{
				m_shortLabelFormat=val;
				return;
			}
			if(tag=="LongLabelFormat")
			{
				m_longLabelFormat=val;
				return;
			}
			if(tag=="PasswordRequiredToViewLayer")
			{
				m_passwordRequiredToViewLayer=Convert.ToBoolean(val);
				return;
			}
			if(tag=="SortFieldCount")
			{
				m_sortFieldCount=Convert.ToInt32(val);
				return;
			}
			if(tag=="UseFeatureSymbology")
			{
				bool use = Convert.ToBoolean(val);
				if(use)m_featureCodingFlags|=1;
				else m_featureCodingFlags= (byte)(m_featureCodingFlags & ~1);
				return;
			}
			// Else try to match  a manufactured (string) tag set
			tag +="=";
			int l = tag.Length;
			for(int i=0;i<m_layerProperties.Count;i++)
			{
				string s = (string)m_layerProperties[i];
				if(String.Compare(tag,0,s,0,l,true)==0)
				{
					m_layerProperties[i]=tag + val;
					return;
				}
			}
			m_layerProperties.Add(tag + val);
		}

		/// <summary>
		/// Always throws.
		/// </summary>
		public string ReadAppSection(string sectionName)
		{
			throw new System.Exception("TM4Layer class does not yet support ReadAppSection");
		}

		/// <summary>
		/// Always throws.
		/// </summary>
		public string WriteAppSetting(string sectionName, string tagName, string value)
		{
			throw new System.Exception("TM4Layer class is currently read only");
		}
		

		public int FieldCount
		{
			get
			{
				return m_flds.Length;
			}
		}


		/// <summary>
		/// Case-insensitive; returns the first match or -1.
		/// </summary>
		public int GetFieldNumber(string fieldName)
		{
			for(int i=0;i<m_flds.Length;i++)
			{
				if(String.Compare(fieldName,m_flds[i].name,true)==0) return i;
			}
			return -1;
		}

		/// <summary>
		/// ApplicationSettings holds newline-separated Flags, Inc, Input and Units entries;
		/// MaxLength is set only for character fields.
		/// </summary>
		public TMFieldDef GetFieldDef(int fieldNumber)
		{
			TMFieldDef f = new TMFieldDef();
			f.Name=m_flds[fieldNumber].name;
			f.DataType=m_flds[fieldNumber].returntype;
			f.ApplicationSettings="Flags=" + m_flds[fieldNumber].flags.ToString();
			f.ApplicationSettings+="\nInc=" + m_flds[fieldNumber].increment.ToString();
			f.ApplicationSettings+="\nInput=" + m_flds[fieldNumber].inputmethod.ToString();
			f.ApplicationSettings+="\nUnits=" + m_flds[fieldNumber].autocalcunits.ToString();
			if(m_flds[fieldNumber].type==fldTypes.CHARTYPE)
				f.MaxLength=m_flds[fieldNumber].maxLen;
			return f;
		}

		public TMFieldDef[] GetFieldDefs()
		{
			TMFieldDef[] plist=new TMFieldDef[m_flds.Length];
			for(int i=0;i<m_flds.Length;i++)
			{
				plist[i]=GetFieldDef(i);
			}
			return plist;
		}

		/// <summary>
		/// Always throws; the field layout cannot be changed through this class.
		/// </summary>
		public virtual bool AddFields(TMFieldDef[] defs)
		{
			throw new System.Exception("TM4Layer class is currently read only");
		}

		public bool RemoveFields(TMFieldDef[] defs)
		{
			throw new System.Exception("TM4Layer class is currently read only");
		}

		/// <summary>
		/// Rewrites field names in title case: "ROAD_NAME" becomes "Road Name". Label formats and
		/// filters that use the old names are not updated; lookups still work because name matching
		/// ignores case, but names containing underscores no longer match.
		/// </summary>
		public void MixCase()
		{
			m_modified=DateTime.Now;
			string s;
			char[] dv;
			for(int q=0;q<m_flds.Length;q++)
			{
				s=m_flds[q].name;
				s=s.Replace("_"," ");
				s=s.Trim();
				s=s.ToLower();
				dv=s.ToCharArray();
				if(dv.Length>0) dv[0]=char.ToUpper(dv[0]);
				for(int r=1;r<dv.Length;r++)
				{
					if(dv[r-1]==' ') dv[r]=char.ToUpper(dv[r]);
				}
				m_flds[q].name= new String(dv);
			}
		}

		public virtual bool ModifyFields(TMFieldDef[] oldDefs, TMFieldDef[] newDefs)
		{
			throw new System.Exception("TM4Layer class is currently read only");
		}

		/// <summary>
		/// The projection can only be replaced while the layer has no tiles, because stored LU
		/// coordinates depend on it.
		/// </summary>
		public TMProjection Projection
		{
			get
			{
				return m_projection;
			}
			set
			{
				if(m_tileTable.Count>0) throw new System.Exception(
					"Cannot set the projection of a non-empty layer");
				m_projection=value;
				m_modified=DateTime.Now;
			}
		}
		
	}

}
