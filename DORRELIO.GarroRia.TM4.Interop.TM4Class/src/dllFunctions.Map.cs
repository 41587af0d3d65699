/*
 * Wraps a native mapping engine. Most public methods fill a marshaled struct, pass it with its
 * Marshal.SizeOf size to a numbered native function, copy results into instance fields only when
 * the result is 0, and store the result in functionstatus so callers can read it after a void or
 * bool call. Several methods depend on state left by earlier calls: LayerThere and
 * GetLayerHeader(string) read functionstatus and layernumber set by GetLayerNumber, and entity
 * walking needs GetFirstEntity to set entity and firstentityfound before GetNextEntity or
 * GetParentFeature. Text commands all go through RunTMCommand. Tracked units live in m_avlitems
 * and are mirrored to m_avlfile as fixed-size binary records; overlay items are appended to c.olf
 * in the program directory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DORRELIO.GarroRia.TM4.Interop.TM4Class;
using DORRELIO.GarroRia.TM4.Interop.TM4Class.Exceptions;

namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
	/// <summary>
	/// Interface to the WelveNia4 dll
	/// </summary>
	public partial class dllFunctions
	{
		private void SessionVariables()
		{
			udtSessionVariables var;
			int Result=0;

			//necessary to initialize all strings yourself
            var.Action = 0;
			var.errorLevel = 0;
			var.snapDist = 0;
			var.preferedScale = 0;
			var.autoLookMode = 0;
			var.SnapsOn = 0;
			var.editLayerNumber = 0;
			var.editFeatureNumber = 0;
			var.workstationID = 0;
			var.mapName="";
			var.mapDirectory="";
			var.numberOfLayers = 0;
			var.programDirectory="";
			var.mapsDirectory="";
			var.miscDirectory="";
			var.button1Command="";
			var.button2Command="";
			var.button3Command="";
			var.button4Command="";
			var.button5Command="";
			var.button1Use = 0;
			var.button2Use = 0;
			var.button3Use = 0;
			var.button4Use = 0;
			var.button5Use = 0;
			var.futureUse="";

			// The native side is told the managed struct's marshaled size along with the struct,
			// so the same call carries both the buffer and its length.
			int structure_size = Marshal.SizeOf(var);
			Result = function30(30,structure_size,ref var);

			// Fields are copied out only on a 0 result; on any other code the instance fields keep
			// their earlier values and only functionstatus changes.
			if(Result==0)
			{
				errorlevel=var.errorLevel;
				snapdistance=var.snapDist;
				preferredscale=var.preferedScale;
				autolookupmode=var.autoLookMode;
				// The engine reports snapping as an int; any nonzero value means on.
				if(var.SnapsOn==0)
					snapson = false;
				else
					snapson=true;

				editlayernumber=var.editLayerNumber;
				editfeaturenumber=var.editFeatureNumber;
				workstationid=var.workstationID;
				currentmapname=var.mapName;
				currentmapdirectory=var.mapDirectory;
				numberoflayers=var.numberOfLayers;
				programdirectory=var.programDirectory;
				mapsdirectory=var.mapsDirectory;
				miscdirectory=var.miscDirectory;

				// Loading the unit file here means m_avlfile must already be set before
				// SessionVariables runs; m_avlitems is reloaded from it each time.
				this.GetAVLItems();
			}

			functionstatus=Result;
		}

		private bool CreateAVLFile()
		{
			BinaryWriter bw;
			bool retval;
			FileInfo fi;

			// The whole file is rebuilt from m_avlitems on every call, so the list is the only
			// source of truth and the file is just its mirror.
			fi=new FileInfo(this.m_avlfile);
			
			if(fi.Exists)
				fi.Delete();

			bw = new BinaryWriter(fi.Create());
			if(bw!=null)
			{
				foreach(AVLItem item in m_avlitems)
				{
					// Each record is a 'V' marker, an age char, a 10-char ID, three Int32 values
					// (X, Y, Color), a 16-char icon name and a 216-char note; with one byte per
					// char under the writer's default UTF-8 encoding that is 1+1+10+12+16+216 =
					// 256 bytes, the size GetAVLItems divides the file length by.
					char[] unitid=new char[10];
					char[] iconfile=new char[16];
					char[] unitnote=new char[216];

					bw.Write('V');
					bw.Write(Convert.ToChar(item.Age));
					// A string shorter than its slot gets a null terminator and is then
					// space-padded and cut to the slot, so "U7" is written as "U7\0" plus seven
					// spaces; a string of 10 or more chars is cut to 10 with no terminator. The
					// stored item keeps its own text.
					unitid=(item.ID.Length<10 ? item.ID + "\0" : item.ID).PadRight(10).ToCharArray(0,10);
					bw.Write(unitid);
					bw.Write(item.X);
					bw.Write(item.Y);
					bw.Write(item.Color);
					iconfile=(item.IconFile.Length<16 ? item.IconFile + "\0" : item.IconFile).PadRight(16).ToCharArray(0,16);
					bw.Write(iconfile);
					unitnote=(item.Note.Length<216 ? item.Note + "\0" : item.Note).PadRight(216).ToCharArray(0,216);
					bw.Write(unitnote);
				}

				bw.Close();
				// Resetting attributes to Normal after closing leaves the rebuilt file without any
				// read-only or other flags.
				fi.Attributes=FileAttributes.Normal;
				retval=true;
			}
			else
				retval=false;

			return retval;
		}

		/// <summary>
		/// Returns the chars before the first null, so "U7\0       " becomes "U7"; when no null is
		/// found, as for a 10-char ID, the result has all length chars. length must not exceed
		/// item.Length.
		/// </summary>
		private string ReturnStringFromChars(char[] item, int length)
		{
			int end=length;

			for(int i=0;i<length;i++)
			{
				if(item[i]==0) 
				{
					end=i;
					break;
				}
			}

			string retstr=new String(item,0,end);
			return retstr;	
		}

		private void GetAVLItems()
		{
			//determine size of file, and read it one item at a time
			string tempstatusfile = "";
			BinaryReader br;
			FileInfo fi;
			int count=0;
			Int64 numitems;
			bool moreRecords=true;

			tempstatusfile=m_avlfile;
			m_avlitems.Clear();

			fi=new FileInfo(tempstatusfile);
            
			if((fi.Exists) && fi.Length>0)
			{
				// Integer division gives the record count, so a 512-byte file yields 2 records;
				// the loop closes the reader once that many have been read.
				numitems=fi.Length/256;
				// The file is only reached when it exists and is non-empty, so OpenOrCreate here
				// always opens an existing file.
				br=new BinaryReader(File.Open(tempstatusfile,FileMode.OpenOrCreate));
				while(moreRecords)
				{
					//create items
					AVLItem item=new AVLItem();
					
					//read file
					Char c=br.ReadChar();
					// The leading char read just before this is the 'V' marker written by
					// CreateAVLFile and is discarded.
					item.Age=br.ReadChar();
					item.ID=ReturnStringFromChars(br.ReadChars(10),10);
					item.X=br.ReadInt32();
					item.Y=br.ReadInt32();
					item.Color=br.ReadInt32();
					item.IconFile=ReturnStringFromChars(br.ReadChars(16),16);
					item.Note=ReturnStringFromChars(br.ReadChars(216),216);
					
					//add to array
					m_avlitems.Add(item);
					count++;
					if(count==numitems)
					{
						moreRecords=false;
						br.Close();
					}
				}
			}
		}

		private bool DeleteAVLUnit(string id)
		{
			if(m_avlitems.Count>0)
			{
				foreach(AVLItem itemtoremove in m_avlitems)
				{
					// A stored ID is trimmed of surrounding spaces, the caller's id is not.
					if(itemtoremove.ID.Trim()==id)
					{
						// Returning straight after Remove ends the foreach before it can move on
						// over the changed list; only the first matching unit is removed.
						m_avlitems.Remove(itemtoremove);
						CreateAVLFile();
						return true;
					}
				}
			}

			return false;
		}

        private void EraseOverlayFile()
        {
            FileStream fs = null;
            try
            {
                // FileMode.Create truncates an existing overlay file to zero length or creates an
                // empty one, and the stream is closed at once, so all earlier overlay items are
                // cleared.
                fs = new FileStream(this.ProgramDirectory + "\\c.olf", FileMode.Create, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            catch (Exception ee)
            {
                // Any failure is rethrown as OverlayFileAccessException carrying the original
                // exception and the overlay file path.
                OverlayFileAccessException e = new OverlayFileAccessException(ee);
                e.FilePath = this.ProgramDirectory + "\\c.olf";
                throw e;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
                fs = null;
            }
        }

        private bool AppendItemToOverlay(udtOverlayItem itemToAppend)
        {
            FileStream fs = null;
            BinaryWriter bw = null;
            char[] label = null;
            try
            {
                label = new char[32];
                // This replaces the 32-char array, so the label written is as long as the string
                // itself; callers pad it to 32 chars, as AppendOverlayCircle does, to keep records
                // a fixed size.
                label = itemToAppend.label.ToCharArray();

                // Append mode adds the record at the end of the file, creating it if missing;
                // FileShare.Read lets other readers open the file while this stream is open.
                fs = new FileStream(this.ProgramDirectory + "\\c.olf", FileMode.Append, FileAccess.Write, FileShare.Read);
                bw = new BinaryWriter(fs);
                bw.Write(itemToAppend.type);
                bw.Write(itemToAppend.isChecked);
                bw.Write(itemToAppend.persistent);
                bw.Write(itemToAppend.unused);
                bw.Write(label);
                bw.Write(itemToAppend.n1);
                bw.Write(itemToAppend.n2);
                bw.Write(itemToAppend.n3);
                bw.Write(itemToAppend.n4);
                // These four zero bytes, and the five after fill, pad the record as the comment
                // below says.
                bw.Write((byte)0);
                bw.Write((byte)0);
                bw.Write((byte)0);
                bw.Write((byte)0);
                bw.Write(itemToAppend.units);
                bw.Write(itemToAppend.lineWidth);
                bw.Write(itemToAppend.fill);
                bw.Write((byte)0);
                bw.Write((byte)0);
                bw.Write((byte)0);
                bw.Write((byte)0);
                bw.Write((byte)0);
                //write extra byte padding for alignment
                bw.Flush();
                // Both flushes push the record to disk before the redraw runs, because the stream
                // is still open until the finally block.
                fs.Flush();
                //redraw
                this.RedrawMap();
                return true;
            }
            catch (Exception ee)
            {
                OverlayFileAccessException e = new OverlayFileAccessException(ee);
                e.FilePath = this.ProgramDirectory + "\\c.olf";
                throw e;
            }
            finally
            {
                if (bw != null)
                    bw.Close();
                bw = null;
                if (fs != null)
                    fs.Close();
                fs = null;
            }
        }

        private void AppendLayerToMap(string layerFilePath, string mapFilePath, string layerName)
        {
            FileStream fs = null;
            BinaryWriter bw = null;
            try
            {
                // Append mode opens the map file at its end or creates it; any failure surfaces as
                // AppendLayerToMapException.
                fs = new FileStream(mapFilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
                bw = new BinaryWriter(fs);
            }
            catch (Exception ee)
            {
                AppendLayerToMapException e = new AppendLayerToMapException(ee);
                e.LayerFilePath = mapFilePath;
                throw e;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
                fs = null;
                if (bw != null)
                    bw.Close();
                bw = null;
            }
        }

		public void DrawEntity(int layerNumber, int featureNumber, EntityTypes entityFilter)
		{
			byte entityType=0;
			bool moreEntities=true;

			// An EntityTypes value with no case leaves the code at 0.
			switch(entityFilter)
			{
				case EntityTypes.Area:
					entityType=71;
					break;
				case EntityTypes.Image:
					entityType=73;
					break;
				case EntityTypes.Label:
					entityType=67;
					break;
				case EntityTypes.Link:
					entityType=75;
					break;
				case EntityTypes.PolyLine:
					entityType=80;
					break;
				case EntityTypes.Symbol:
					entityType=83;
					break;
			}

			// GetFirstEntity and GetNextEntity share the entity field as a cursor, so each call
			// moves it forward and entity.entityType always holds the type of the current one.
			GetFirstEntity(layerNumber,featureNumber);
			if(firstentityfound)
			{
				if(entity.entityType==entityType)
				{
					// The first entity whose type matches is handed to the three-argument
					// DrawEntity call and the search ends; later matches are not drawn.
					DrawEntity(layerNumber,3,0);
					return;
				}

				while(moreEntities)
				{
					GetNextEntity(layerNumber);
					// Any nonzero status from GetNextEntity ends the walk, including running past
					// the last entity.
					if(functionstatus==0)
					{
						if(entity.entityType==entityType)
						{
							DrawEntity(layerNumber,3,0);
							return;
						}
					}
					else
						moreEntities=false;
				}
			}
		}

		public void AppendOverlayCircle(string label, int xPoint, int yPoint, int radius, UnitType units, FillType fill, int lineWidth, bool append)
		{
			try
			{
				// With append false the overlay file is emptied first, so this circle becomes its
				// only item.
				if(!append)
					EraseOverlayFile();

				udtOverlayItem item=new udtOverlayItem();
				item.label=label.PadRight(32,' ');
				item.isChecked=1;
				item.persistent=1;
				item.unused=0;
				item.type=82;
				item.n1=1;
				// n2 and n3 carry the centre, n4 the radius, all in the caller's coordinate units.
				item.n2=xPoint;
				item.n3=yPoint;
				item.n4=radius;
				item.units=(byte)units;
				item.fill=(byte)fill;
				// The casts keep only the low byte in the default unchecked context, so a
				// lineWidth of 300 is stored as 44.
				item.lineWidth=(byte)lineWidth;
				AppendItemToOverlay(item);
			}
			catch(Exception ee)
			{
				// Every failure, including an OverlayFileAccessException from the overlay helpers
				// or a null label, is wrapped once more and tagged with the overlay type.
				AppendItemToOverlayException e=new AppendItemToOverlayException(ee);
				e.OverlayType="Circle";
				throw e;
			}
		}

		public bool RemoveAVLUnit(string id)
		{
			return DeleteAVLUnit(id);
		}

		public bool AddAVLUnit(string id, int age, int x, int y, int color, string icon, string note)
		{
			// Removing any unit with the same id first keeps ids unique in the list and the file.
			if(m_avlitems.Count>0)
				DeleteAVLUnit(id);

			AVLItem item=new AVLItem();
			item.ID=id;
			item.Age=age;
			item.Color=color;
			// The conversion leaves its results in xlongitude and ylatitude and its status in
			// functionstatus, which is checked next.
			ConvertCoordinates(CoordinateConversionTypes.tmWelveNiaToLonLat,x,y,0d,0d);
			if(functionstatus==0)
			{
				// The number, written with seven decimals, is cut to a fixed text width and its
				// decimal point dropped: -79.3832124 becomes "-79.383212", then -79383212, and
				// -87.63 becomes "-87.630000". A latitude of 43.653226 becomes "43653226".
				string coordinate=xlongitude.ToString("0.0000000").Substring(0,10).Replace(".","");
				item.X=Convert.ToInt32(coordinate);
				coordinate=ylatitude.ToString("0.0000000").Substring(0,9).Replace(".","");
				item.Y=Convert.ToInt32(coordinate);
			}
			else
				throw new Exception("The coordinates passed for the item cannot be converted to Lat/Lon");

			item.Note=note;
			item.IconFile=icon;
			m_avlitems.Add(item);
			// The file is rewritten a second time here if the earlier DeleteAVLUnit already
			// removed a unit.
			CreateAVLFile();

			return true;
		}

		public UnitStatsItem[] GetUnitStatItems()
		{
			return null;
		}

		public bool DebugOn()
		{
			int Result=0;
			Result=function999998(999,0);
			return Result==0;
		}

		public bool DebugOff()
		{
			int Result=0;
			Result=function999998(998,0);
			return Result==0;
		}

		public bool CloseTM()
		{
			// After the exit command, GetLayerName(0) is polled once a second, up to 10 times,
			// until it returns -2, so the call can block for about ten seconds.
			RunTMCommand("Exit");

			int Result=0;
			for(int attempt=0;attempt<10 && Result!=-2;attempt++)
			{
				System.Threading.Thread.Sleep(1000);
				Result=GetLayerName(0);
			}

			return Result==-2;
		}

		public bool LayerThere(string layerName)
		{
			// A null or empty name is rejected without calling the engine, and functionstatus is
			// set to 1 just as when the layer is not found. A successful lookup also leaves
			// layernumber set.
			if(layerName!=null && layerName!="")
			{
				GetLayerNumber(layerName);
				if(functionstatus==0)
				{
					functionstatus=0;
					return true;
				}
			}

			functionstatus=1;
			return false;
		}

		public bool SaveLayer(string layerName)
		{
			if(LayerThere(layerName))
			{
				// The return value and functionstatus tell only whether the layer was found, not
				// what the command returned.
				RunTMCommand("SaveLayer " + layerName + "\0");
				functionstatus=0;
				return true;
			}

			functionstatus=1;
			return false;
		}

		public bool SaveMap()
		{
			RunTMCommand("RunMenuItem Save");
			functionstatus=0;
			return true;
		}

		public bool RedrawMap()
		{
			RunTMCommand("Redraw");
			functionstatus=0;
			return true;
		}

		public bool EraseLayer(string layerName)
		{
			if(LayerThere(layerName))
			{
				RunTMCommand("EraseLayer " + layerName);
				functionstatus=0;
				return true;
			}

			functionstatus=1;
			return false;
		}

		public bool LockLayer(LockAction lockType, string layerName)
		{
			string lockValue="";

			if(LayerThere(layerName))
			{
				// A lockType other than the two handled cases sends "SetLocks" with the layer name
				// and no value.
				switch(lockType)
				{
					case LockAction.tmLock:
						lockValue="=True";
						break;
					case LockAction.tmUnlock:
						lockValue="=False";
						break;
				}

				RunTMCommand("SetLocks " + layerName + lockValue);
				functionstatus=0;
				return true;
			}

			functionstatus=1;
			return false;
		}

		public int GetLayerNumber(string layerName)
		{
			udtLayerNameNumber var;
			int Result=0;

			var.layerName=layerName;
			var.layerNumber=0;

			int structure_size=Marshal.SizeOf(var);
			// On success the engine fills layerNumber, which is kept in layernumber for callers
			// such as GetLayerHeader(string).
			Result=function2(2,structure_size,ref var);

			if(Result==0)
				layernumber=var.layerNumber;

			functionstatus=Result;
			return Result;
		}

		public int KeyFieldSearch(int layerNumber, int fieldCount, string featureRecord)
		{
			udtFeatureInfo var;
			int Result=0;

			var.layerNumber=layerNumber;
			var.fieldCount=fieldCount;
			var.featureRecord=ToRecordBuffer(featureRecord, udtFeatureInfo.RecordSize);
			var.flags=0;
			var.indexNumber=0;
			var.featureNumber=0;

			int structure_size=Marshal.SizeOf(var);
			Result=function3(3,structure_size,ref var);

			// Both 0 and 1 copy the index number, feature number and record back; any other code
			// leaves those fields unchanged.
			if(Result==0 || Result==1)
			{
				indexnumber=var.indexNumber;
				featurenumber=var.featureNumber;
				featurerecord=FromRecordBuffer(var.featureRecord);
			}

			functionstatus=Result;
			return Result;
		}

		public int UpdateFeature(UpdateAction flags, int layerNumber, int featureNumber, int fieldCount, string featureRecord)
		{
			udtFeatureInfo var;
			int Result=0;

			var.layerNumber=layerNumber;
			var.fieldCount=fieldCount;
			var.featureRecord=ToRecordBuffer(featureRecord, udtFeatureInfo.RecordSize);
			var.flags=(int)flags;
			var.indexNumber=0;
			var.featureNumber=featureNumber;

			int structure_size=Marshal.SizeOf(var);
			Result=function4(4,structure_size,ref var);

			if(Result==0)
				indexnumber=var.indexNumber;

			functionstatus=Result;
			return Result;
		}

		public int UpdateFeature(UpdateAction flags, int layerNumber, int featureNumber, int fieldCount, string[] fields)
		{
			string record="";

			// Fields are joined with a null after each one, so {"12","Main"} becomes "12\0Main\0";
			// a null array or a length that differs from fieldCount sends an empty record.
			if(fields!=null && fields.GetUpperBound(0)+1==fieldCount)
			{
				for(int i=0;i<fieldCount;i++)
					record=record + fields[i] + "\0";
			}

			return UpdateFeature(flags,layerNumber,featureNumber,fieldCount,record);
		}

		public int GetFeatureInfo(GetFeatureBy findType, int layerNumber, int featureID)
		{
			udtFeatureInfo var;
			int Result=0;

			var.layerNumber=layerNumber;
			var.fieldCount=0;
			var.featureRecord=ToRecordBuffer("", udtFeatureInfo.RecordSize);
			// Bit 2 is always set on top of the caller's choice. Only tmIndexNumber puts featureID
			// in indexNumber; every other value puts it in featureNumber.
			var.flags=(int)findType | 2;
			var.indexNumber=0;
			var.featureNumber=0;

			if(findType==GetFeatureBy.tmIndexNumber)
				var.indexNumber=featureID;
			else
				var.featureNumber=featureID;

			int structure_size=Marshal.SizeOf(var);
			Result=function5(5,structure_size,ref var);

			if(Result==0)
			{
				indexnumber=var.indexNumber;
				featurenumber=var.featureNumber;
				fieldcount=var.fieldCount;
				// The record reads back up to its first null; a null left in it would be shown as an
				// underscore.
				featurerecord=FromRecordBuffer(var.featureRecord).Replace("\0","_");
			}

			functionstatus=Result;
			return Result;
		}

		public int GetFeatureInfo(int flags, int layerNumber, int featureID)
		{
			udtFeatureInfo var;
			int Result=0;

			var.layerNumber=layerNumber;
			var.fieldCount=0;
			var.featureRecord=ToRecordBuffer("", udtFeatureInfo.RecordSize);
			var.flags=flags | 2;
			var.indexNumber=0;
			var.featureNumber=0;

			// The test is made before bit 2 is added, so only a flags value of exactly 1 selects
			// the index number.
			if(flags==1)
				var.indexNumber=featureID;
			else
				var.featureNumber=featureID;

			int structure_size=Marshal.SizeOf(var);
			Result=function5(5,structure_size,ref var);

			if(Result==0)
			{
				indexnumber=var.indexNumber;
				featurenumber=var.featureNumber;
				fieldcount=var.fieldCount;
				featurerecord=FromRecordBuffer(var.featureRecord).Replace("\0","_");
			}

			functionstatus=Result;
			return Result;
		}

		public int RunTMCommand(string command)
		{
			udtTMCommand var;
			int Result=0;

			// Every command is sent with a null terminator; callers that already end the text with
			// a null send two.
			var.cmd=command + "\0";

			int structure_size=Marshal.SizeOf(var);
			Result=function6(6,structure_size,ref var);

			functionstatus=Result;
			return Result;
		}

		public void ZoomToLocation(int north, int south, int east, int west)
		{
			// The engine takes the box as west, north, east, south; north 1000, south 500, east
			// 2000, west 1500 gives "ZoomTo 1500,1000,2000,500".
			RunTMCommand("ZoomTo " + west.ToString() + "," + north.ToString() + "," + east.ToString() + "," + south.ToString());
		}

		public void ZoomToFeature(int north, int south, int east, int west, int bufferSize)
		{
			// With north 1000, south 500, east 2000, west 1500 and bufferSize 50 the command
			// becomes "ZoomTo 1550,950,1950,550".
			north-=bufferSize;
			south+=bufferSize;
			east-=bufferSize;
			west+=bufferSize;

			RunTMCommand("ZoomTo " + west.ToString() + "," + north.ToString() + "," + east.ToString() + "," + south.ToString());
		}

		public void ZoomToFeature(int x, int y, int bufferSize)
		{
			// The box around the point follows the same sign pattern as the bounds overload: x
			// 100, y 200, bufferSize 10 give "ZoomTo 110,190,90,210".
			RunTMCommand("ZoomTo " + Convert.ToString(x + bufferSize) + "," + Convert.ToString(y - bufferSize) + "," + Convert.ToString(x - bufferSize) + "," + Convert.ToString(y + bufferSize));
		}

		public void OpenMap(string sMapPath)
		{
			RunTMCommand("OpenMap " + sMapPath);
		}

		public int GetFeatureExtents(int layerNumber, int featureNumber)
		{
			udtFeatureExtents var;
			int Result=0;

			var.layerNumber=layerNumber;
			var.featureNumber=featureNumber;
			var.east=0;
			var.west=0;
			var.north=0;
			var.south=0;

			int structure_size=Marshal.SizeOf(var);
			Result=function7(7,structure_size,ref var);

			// The extents are kept in north, south, east and west and can be passed straight to
			// ZoomToFeature.
			if(Result==0)
			{
				north=var.north;
				south=var.south;
				east=var.east;
				west=var.west;
			}

			functionstatus=Result;
			return Result;
		}

		public int GetLayerHeader(string layerName)
		{
			// The name is resolved first; on failure the lookup status is returned and no header
			// is read.
			GetLayerNumber(layerName);
			if(functionstatus==0)
				return GetLayerHeader(layernumber);

			return functionstatus;
		}

		public int GetLayerHeader(int layerNumber)
		{
			udtLayerHeader var;
			int Result=0;

			var.layerNumber=layerNumber;
			var.indexCount=0;
			var.featureCount=0;
			var.fieldCount=0;
			var.keyFieldCount=0;
			var.label="";
			var.misc="";
			var.recordLength=0;
			var.unused=0;

			int structure_size=Marshal.SizeOf(var);
			Result=function8(8,structure_size,ref var);

			// Only the counts and record length are copied out; label and misc from the engine are
			// dropped.
			if(Result==0)
			{
				indexcount=var.indexCount;
				featurecount=var.featureCount;
				fieldcount=var.fieldCount;
				keyfieldcount=var.keyFieldCount;
				recordlength=var.recordLength;
			}

			functionstatus=Result;
			return Result;
		}

		public int GetLayerName(int layerNumber)
		{
			udtLayerNameNumber var;
			int Result=0;

			var.layerName="";
			var.layerNumber=layerNumber;

			int structure_size=Marshal.SizeOf(var);
			Result=function9(9,structure_size,ref var);

			if(Result==0)
				layername=var.layerName;

			functionstatus=Result;
			return Result;
		}

		public int GetAreasAtPoint(int layerNumber, int x, int y)
		{
			// new initializes every field, including the array, before the engine fills it.
			udtAreasAtPoint var=new udtAreasAtPoint();
			int Result=0;

			var.layerNumber=layerNumber;
			var.x=x;
			var.y=y;

			int structure_size=Marshal.SizeOf(var);
			Result=function10(10,structure_size,ref var);

			if(Result==0)
			{
				// areasfoundcount gives how many entries of areasfound the engine reported.
				areasfoundcount=var.areasReturned;
				areasfound=var.featureNumbers;
			}

			functionstatus=Result;
			return Result;
		}

		public int GetLayerStatus(int layerNumber)
		{
			udtLayerVariables var;
			int Result=0;

			var.action=0;
			var.layerNumber=layerNumber;
			// This size field is set inside the struct in addition to the size passed as an
			// argument.
			var.structureSize=164;
			var.isLoaded=0;
			var.isLocked=0;
			var.isModified=0;
			var.isVisible=0;
			var.symbolVisible=0;
			var.polylineVisible=0;
			var.areaVisible=0;
			var.dataDirectory="";

			int structure_size=Marshal.SizeOf(var);
			Result=function12(12,structure_size,ref var);

			if(Result==0)
			{
				// Each int flag maps to true for any nonzero value. The symbol, polyline and area
				// visibility fields are sent but not copied back.
				if(var.isLoaded==0)
					layerisloaded=false;
				else
					layerisloaded=true;

				if(var.isLocked==0)
					layerislocked=false;
				else
					layerislocked=true;

				if(var.isModified==0)
					layerismodified=false;
				else
					layerismodified=true;

				if(var.isVisible==0)
					layerisvisible=false;
				else
					layerisvisible=true;

				datadirectory=var.dataDirectory;
			}

			functionstatus=Result;
			return Result;
		}

		public int GetFirstEntity(int layerNumber, int featureNumber)
		{
			udtFirstEntity var=new udtFirstEntity();
			int Result=0;

			var.layerNumber=layerNumber;
			var.featureNumber=featureNumber;
			var.entityInfo.entityType=0;
			var.entityInfo.unused="   ";
			var.entityInfo.entitySize=0;
			var.entityInfo.entityNumber=0d;
			var.entityInfo.nextEntityNumber=0d;
			var.entityInfo.featureNumber=0;

			int structure_size=Marshal.SizeOf(var);
			Result=function15(15,structure_size,ref var);

			if(Result==0)
			{
				entity.entityNumber=var.entityInfo.entityNumber;
				entity.entitySize=var.entityInfo.entitySize;
				entity.entityType=var.entityInfo.entityType;
				entity.featureNumber=var.entityInfo.featureNumber;
				entity.nextEntityNumber=var.entityInfo.nextEntityNumber;
				entity.unused=var.entityInfo.unused;
				// firstentityfound gates GetNextEntity and GetParentFeature; a failed call clears
				// it so those return 2 without calling the engine.
				firstentityfound=true;
			}
			else
				firstentityfound=false;

			functionstatus=Result;
			return Result;
		}

		public int GetNextEntity(int layerNumber)
		{
			udtNextEntity var=new udtNextEntity();
			int Result=0;

			if(firstentityfound)
			{
				var.layerNumber=layerNumber;
				// The current entity is sent as the cursor, and on success the engine's next
				// entity overwrites it.
				var.entityInfo.entityType=entity.entityType;
				var.entityInfo.unused="   ";
				var.entityInfo.entitySize=entity.entitySize;
				var.entityInfo.entityNumber=entity.entityNumber;
				var.entityInfo.nextEntityNumber=entity.nextEntityNumber;
				var.entityInfo.featureNumber=entity.featureNumber;

				int structure_size=Marshal.SizeOf(var);
				Result=function16(16,structure_size,ref var);

				if(Result==0)
				{
					entity.entityNumber=var.entityInfo.entityNumber;
					entity.entitySize=var.entityInfo.entitySize;
					entity.entityType=var.entityInfo.entityType;
					entity.featureNumber=var.entityInfo.featureNumber;
					entity.nextEntityNumber=var.entityInfo.nextEntityNumber;
					entity.unused=var.entityInfo.unused;
				}
			}
			else
				Result=2;

			functionstatus=Result;
			return Result;
		}

		public int GetNearestEntity(int layerNumber, int xPoint, int yPoint, int distanceFrom, byte entityTypeFilter, int excludedFeatureNumber)
		{
			udtNearestEntity var=new udtNearestEntity();
			int Result=0;

			var.layerNumber=layerNumber;
			var.x=xPoint;
			var.y=yPoint;
			var.distanceFrom=distanceFrom;
			var.entityType=entityTypeFilter;
			var.unused="   ";
			var.excludedFeatureNumber=excludedFeatureNumber;
			var.entityInfo.entityType=0;
			var.entityInfo.unused="   ";
			var.entityInfo.entitySize=0;
			var.entityInfo.entityNumber=0d;
			var.entityInfo.nextEntityNumber=0d;
			var.entityInfo.featureNumber=0;

			int structure_size=Marshal.SizeOf(var);
			Result=function17(17,structure_size,ref var);

			if(Result==0)
			{
				x=var.x;
				y=var.y;
				distancefrom=var.distanceFrom;
				// The whole entity is taken as the new cursor, but firstentityfound is not
				// changed, so a following GetNextEntity depends on an earlier GetFirstEntity.
				entity=var.entityInfo;
			}

			functionstatus=Result;
			return Result;
		}

		public int GetParentFeature(int layerNumber)
		{
			udtFirstEntity var;
			int Result=0;

			var.layerNumber=layerNumber;
			var.featureNumber=0;
			// The parent is looked up for the entity currently held in the entity field.
			var.entityInfo=entity;

			if(firstentityfound)
			{
				int structure_size=Marshal.SizeOf(var);
				Result=function18(18,structure_size,ref var);

				if(Result==0)
					featurenumber=var.featureNumber;
			}
			else
				Result=2;

			functionstatus=Result;
			return Result;
		}

		public int FindAddress(string house, string direction, string community, string suffix, string street)
		{
			udtFindAddress var;
			int Result=0;

			var.house=house;
			var.suffix=suffix;
			var.direction=direction;
			var.street=street;
			var.community=community;
			var.layerNumber=0;
			var.featureNumber=0;
			var.x=0;
			var.y=0;

			int structure_size=Marshal.SizeOf(var);
			Result=function20(20,structure_size,ref var);

			// Result 0 copies the layer, feature and point; 1 copies only the point; any other
			// code leaves all four unchanged.
			switch(Result)
			{
				case 0:
					layernumber=var.layerNumber;
					featurenumber=var.featureNumber;
					x=var.x;
					y=var.y;
					break;
				case 1:
					x=var.x;
					y=var.y;
					break;
			}

			functionstatus=Result;
			return Result;
		}

		public int FindAddress(string address)
		{
			// The whole address goes in the street part, with every other part left null.
			return FindAddress(null,null,null,null,address);
		}

		public int FindAddress(string address, string community)
		{
			return FindAddress(null,null,community,null,address);
		}
	}
}
