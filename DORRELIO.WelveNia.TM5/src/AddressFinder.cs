/*
 * Resolves a typed street address to a map point by parsing the text, generating street-name
 * variants and scoring features in every layer that carries address fields. The constructor builds
 * the layer list before the community list, because the community list is read from those layers;
 * both then stay fixed. FindResult clones the parsed address for each layer, expands the street
 * with buildStreetNameList, and lets listMatchingAddresses append scored candidates to one shared
 * list. That list is sorted and filtered on result flags, and when top matches differ it is
 * offered as a pick list. The chosen candidate becomes a drawable Result, and LastFind and
 * LastFindFlags record it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace DORRELIO.WelveNia.TM5 {

	public partial class AddressFinder {

		/// <summary>
		/// Score weights; WHOLEWORDSCORE and DIRBONUS are also added to the bonus of joined
		/// compound-word variants in buildStreetNameList, which lifts those variants far above the
		/// minus 1 per step that other variants get.
		/// </summary>
		const int WHOLEWORDSCORE = 100000;
		const int PARTIALWORDSCORE = 90000;
		const int NUMBERBONUS = 200000;
		const int NUMBERPENALTY = -300000;
		const int ZIPBONUS = 39000;
		const int ZIPPENALTY = -300000;
		const int POINTMATCHSCORE = 130000;
		const int STRONGRANGESCORE = 120000;
		const int WEAKRANGESCORE = 115000;
		const int STRONGAPPROXSCORE = 110000;
		const int WEAKAPPROXSCORE = 95000;
		const int PARITYBONUS = 200;
		const int DIRBONUS = 40000;
		const int DIRPENALTY = -150000;
		const int SUFFIXBONUS = 1000;

		/// <summary>
		/// Reset to 0 at the start of each detailed FindResult and set to the chosen candidate's
		/// resultFlags only once a candidate is selected.
		/// </summary>
		public int LastFindFlags;
		/// <summary>
		/// Typed house number followed by the map's direction, street and zone for the chosen
		/// candidate; a search that returns early leaves the previous text in place.
		/// </summary>
		public string LastFind;

		TMMap m_map;
		/// <summary>
		/// Layers that carry address fields, with their field numbers resolved once by
		/// listAddressLayers; every search and the community list read from it.
		/// </summary>
		AddressLayer[] m_layers;
		TM5Viewer m_viewer;
		/// <summary>
		/// Forced false when no viewer is given, because the pick list needs one; when false no
		/// message boxes appear, a missing house number ends the search, and an ambiguous result
		/// yields null instead of a choice.
		/// </summary>
		bool m_userInterface;
		/// <summary>
		/// Street-type words whose members replace each other at one whole-word position; wordCount
		/// also uses them to find where the street type ends.
		/// </summary>
		string[][] m_alias1;
		/// <summary>
		/// Other interchangeable words, swapped with String.Replace, so every occurrence of the
		/// matched text changes at once.
		/// </summary>
		string[][] m_alias2;
		/// <summary>
		/// Distinct upper-case zone values from all address layers, searched by parseZone to
		/// recognise a trailing community or zip.
		/// </summary>
		ArrayList m_comms;

		/// <summary>
		/// Matches by reference against the layers collected at construction, so only the same
		/// layer object counts.
		/// </summary>
		public bool IsAddressLayer(TMLayer layer) {
			foreach (AddressLayer adrLay in this.m_layers) {
				if (layer == adrLay.layer) {
					return true;
				}
			}
			return false;
		}

		public AddressFinder(TMMap map, TM5Viewer viewer, bool userInterface)
		{
			m_map = map;
			m_viewer = viewer;
			m_userInterface = userInterface;
			m_comms = new ArrayList();
			if (m_viewer == null) {
				m_userInterface = false;
			}
			// listCommunities iterates m_layers, so the layer list must be built first.
			this.listAddressLayers();
			this.listCommunities();
			this.m_alias1 = 
				new string[][]{
								  new string[]{"ST","STREET"},
								  new string[]{"DR","DRIVE"},
								  new string[]{"AV","AVENUE","AVE","AVE."},
								  new string[]{"CT","COURT"},
								  new string[]{"PL","PLACE"},
								  new string[]{"RD","ROAD"},
								  new string[]{"CIRCLE","CIR"},
								  new string[]{"BOULEVARD","BLVD"},
								  new string[]{"LN","LANE"},
							  };
			this.m_alias2 = 
				new string[][]{
								  new string[]{"FIRST","1ST"},
								  new string[]{"SECOND","2ND"},
								  new string[]{"THIRD","3RD"},
								  new string[]{"FOURTH","4TH"},
								  new string[]{"FIFTH","5TH"},
								  new string[]{"SIXTH","6TH"},
								  new string[]{"SEVENTH","7TH"},
								  new string[]{"EIGHTH","8TH"},
								  new string[]{"NINTH","9TH"},
								  new string[]{"MOUNTAIN","MTN"},
								  new string[]{"RIDGE","RDG"},
								  new string[]{"CREEK","CRK"},
								  new string[]{"ROUTE","RTE","RTE."},
								  new string[]{"HWY","HIGHWAY"},
								  new string[]{"COUNTY RD","COUNTY ROAD","CO RD","CR"},
							  };
		}

		/// <summary>
		/// Collects every distinct value of each layer's zone field, upper-cased; null and empty
		/// values are dropped, and a value found in several layers is kept once.
		/// </summary>
		private void listCommunities() {
			string[] comms;
			foreach (AddressLayer lay in this.m_layers) {
				comms = lay.layer.SelectDistinct(lay.zoneFieldName);
				if (comms != null) {
					foreach (string comm in comms) {
						if (comm != null && comm.Length > 0){
							string commUp = comm.ToUpper();
							if (!this.m_comms.Contains(commUp)) {
								this.m_comms.Add(commUp);
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// Takes leading digits as the house, any characters glued to them as the suffix, then an
		/// optional unit marker, a one- or two-letter direction, and the rest as the street, from
		/// which parseZone copies the zone. For example "12 1/2 E ELM ST" gives house "12", suffix
		/// "1/2", dir "E", street "ELM ST" and an empty zone. Returns false only when the text,
		/// after leading spaces, does not start with a digit; markers and directions match
		/// regardless of case, and the parts keep their original case.
		/// </summary>
		public bool ParseAddress(string unparsedAddress, out string house, out string suffix, out string dir, out string street, out string zone) {
			string origAdr = unparsedAddress;
			house = "";
			suffix = "";
			dir = "";
			street = "";
			zone = "";

			unparsedAddress = unparsedAddress.ToUpper();
			int x0, x1;
			x0 = x1 = this.eatSpace(origAdr, 0);
			for (int i=x0; i < origAdr.Length; i++){
				if (origAdr[i] >= '0' && origAdr[i] <= '9') {
					x1 = i + 1;
				}
				else {
					break;
				}
			}
			// Leading digits only; "123B" yields "123" here and "B" as the suffix below.
			house = origAdr.Substring(x0, (x1-x0));
			if (house.Length < 1) {
				return false;
			}

			// Whatever follows the digits up to the next space becomes the suffix, so "12-3 MAIN"
			// gives suffix "-3".
			x0 = x1;
			for (int i=x0; i < origAdr.Length; i++){
				if (origAdr[i] == ' '){
					break;
				}
				x1 = i + 1;
			}
			suffix = origAdr.Substring(x0, (x1-x0));

			x0 = x1 = this.eatSpace(origAdr, x1);
			if (x0 > origAdr.Length) {
				return false;
			}
			// A unit marker after the house replaces the suffix with the marker and its following
			// token, e.g. "10 APT 4 MAIN ST" gives suffix "APT 4"; "SUITE" and "APT" need a
			// trailing space but "APT." does not.
			if (String.Compare(origAdr, x0, "SUITE ", 0, 6, true) == 0) {
				x1 = x0 + 6;
				for (int i=x1; i < origAdr.Length; i++){
					if (origAdr[i] == ' '){
						break;
					}
					x1 = i + 1;
				}
				suffix = origAdr.Substring(x0, (x1-x0));
			}
			else if (String.Compare(origAdr, x0, "APT ", 0, 4, true) == 0 || String.Compare(origAdr, x0, "APT.", 0, 4, true) == 0 || String.Compare(origAdr, x0, "LOT ", 0, 4, true) == 0) {
				x1 = x0 + 4;
				for (int i=x1; i < origAdr.Length; i++){
					if (origAdr[i] == ' '){
						break;
					}
					x1 = i + 1;
				}
				suffix = origAdr.Substring(x0, (x1-x0));
			}
			else if (String.Compare(origAdr, x0, "1/2", 0, 3, true) == 0) {
				x1 = x0 + 3;
				for (int i=x1; i < origAdr.Length; i++){
					if (origAdr[i] == ' '){
						break;
					}
					x1 = i + 1;
				}
				suffix = origAdr.Substring(x0, (x1-x0));
			}
			else if (String.Compare(origAdr, x0, "# ", 0, 2, true) == 0) {
				x1 = x0 + 2;
				for (int i=x1; i < origAdr.Length; i++){
					if (origAdr[i] == ' '){
						break;
					}
					x1 = i + 1;
				}
				suffix = origAdr.Substring(x0, (x1-x0));
			}
			else if (String.Compare(origAdr, x0, "#", 0, 1, true) == 0) {
				x1 = x0 + 1;
				for (int i=x1; i < origAdr.Length; i++){
					if (origAdr[i] == ' '){
						break;
					}
					x1 = i + 1;
				}
				suffix = origAdr.Substring(x0, (x1-x0));
			}


			x0 = x1 = this.eatSpace(origAdr, x1);
			if (x0 > origAdr.Length) {
				return false;
			}

			// A one-letter direction must be followed by a space or a dot, which stops words such
			// as "NORTH" or "NE" from matching here; the space or dot is skipped along with the
			// letter.
			if (String.Compare(origAdr, x0, "N ", 0, 2, true) == 0 || String.Compare(origAdr, x0, "S ", 0, 2, true) == 0 || String.Compare(origAdr, x0, "E ", 0, 2, true) == 0 || String.Compare(origAdr, x0, "W ", 0, 2, true) == 0 || String.Compare(origAdr, x0, "N.", 0, 2, true) == 0 || String.Compare(origAdr, x0, "S.", 0, 2, true) == 0 || String.Compare(origAdr, x0, "E.", 0, 2, true) == 0 || String.Compare(origAdr, x0, "W.", 0, 2, true) == 0 ) {
				dir = origAdr.Substring(x0, 1);
				x1 = x0 + 2;
			}
			else if (String.Compare(origAdr, x0, "NW ", 0, 3, true) == 0 || String.Compare(origAdr, x0, "NE ", 0, 3, true) == 0 || String.Compare(origAdr, x0, "SW ", 0, 3, true) == 0 || String.Compare(origAdr, x0, "SE ", 0, 3, true) == 0 || String.Compare(origAdr, x0, "NE.", 0, 3, true) == 0 || String.Compare(origAdr, x0, "NW.", 0, 3, true) == 0 || String.Compare(origAdr, x0, "SE.", 0, 3, true) == 0 || String.Compare(origAdr, x0, "SW.", 0, 3, true) == 0 ) {
				// Two-letter directions follow the same rule, e.g. "NW." gives dir "NW".
				dir = origAdr.Substring(x0, 2);
				x1 = x0 + 3;
			}

			x0 = x1 = this.eatSpace(origAdr, x1);
			if (x0 > origAdr.Length) {
				return false;
			}

			// Everything left is the street, still including any zone or trailing unit text.
			street = origAdr.Substring(x0);

		
			// Extract zones
			zone = this.parseZone(ref street);

			// A unit marker later in the street replaces any earlier suffix with everything from
			// the marker to the end, zone text included; the marker must not start the street,
			// e.g. "MAIN ST APT 4" gives street "MAIN ST" and suffix "APT 4".
			string upper_street = street.ToUpper();
			int pos = upper_street.IndexOf(" SUITE ");
			if (pos < 0) pos = upper_street.IndexOf(" LOT ");
			if (pos < 0) pos = upper_street.IndexOf(" APT ");
			if (pos < 0) pos = upper_street.IndexOf(" APT.");
			if (pos < 0) pos = upper_street.IndexOf(" #");
			if (pos > 0) {
				suffix = street.Substring(pos+1);
				street = street.Substring(0,pos);
			}


			return true;
		}

		/// <summary>
		/// Works backwards over the space- and comma-separated words and returns the zone without
		/// changing street. A last word starting with five digits is returned whole or as its first
		/// five digits when m_comms holds it, and is otherwise skipped; a two-letter last word is
		/// skipped too. Then the longest run of trailing words found in m_comms is returned, never
		/// including the first word. For "MAIN ST, SPRINGFIELD 12345" with only "SPRINGFIELD"
		/// known, the result is "SPRINGFIELD".
		/// </summary>
		private string parseZone(ref string street) {
			string zone="";
			string fragment;
			string[] parts = street.Split(" ,".ToCharArray());
			if (parts == null || parts.Length == 0) return zone;

			int i = parts.Length - 1;
			for (; i >= 0 && parts[i].Length == 0; i--) {}//Skip Empty Fragments
			// The first word always stays street, so a single word yields no zone.
			if (i < 1) return zone; //no useable text left
			
			if (parts[i].Length >= 5) {
				// Check if it looks like a zip code
				for (int j=0; j<5; j++) {
					if (!char.IsDigit(parts[i], j)){
						goto Break_ZipCheckLoop;
					}
				}
				// first five characters are digits
				if (this.m_comms.Contains(parts[i].ToUpper())) {
					// 12345 exists in gazateer - assume it's a community named 12345
					// The entire string is a zip code or community name equal to a zip code
					
					return parts[i];
				}
				// Kept as the result even if no community matches below, so an unknown five-digit
				// zip is still returned.
				zone = parts[i].Substring(0,5);
				if (this.m_comms.Contains(zone)) {
					// First five digits exist in gazateer - assume it's a zip code
					return zone;
				}
				//otherwise we'll pass on this one.
				i--;
			}
		Break_ZipCheckLoop:
		

			while (parts[i].Length == 0) {i--;}
			if (i < 1) return zone; //no useable text left
			
			// A two-letter last word is skipped, so in "ELM ST" the word "ST" is not taken as a
			// zone and only "ELM" remains, which ends the search.
			if (parts[i].Length == 2 && char.IsLetter(parts[i],0) && char.IsLetter(parts[i],1)){
				i--;
			}

			while (parts[i].Length == 0) {i--;}
			if (i < 1) return zone; //no useable text left

			// The last words of the zone will either consist of a
			// single community or a community name joined to a zip code
			// In either case, we should be able to find a match by checking
			// ever additional word of the line ad the removal of the last word
			for (int j=1; j<=i; j++) {
				// Joins words j through i with single spaces; an empty word left by ", " adds a
				// second space, so a phrase spanning a comma will not equal a single-spaced
				// community name. Longer phrases are tried first.
				fragment = parts[j];
				for (int k=j+1; k<=i; k++) {
					fragment += " " + parts[k];
				}
				if (this.m_comms.Contains(fragment.ToUpper())) {
					return fragment;
				}
			}
			return zone;		
		}

		/// <summary>
		/// Returns the index of the first non-space character at or after x1, or adr.Length when
		/// only spaces remain; an x1 already past the end comes back unchanged.
		/// </summary>
		private int eatSpace(string adr, int x1){
			int res = x1;
			for (int i=x1; i < adr.Length; i++){
				if (adr[i] != ' '){
					break;
				}
				res = i + 1;
			}
			return res;
		}

		/// <summary>
		/// Returns (0, 0) when nothing is found, so a caller cannot tell a miss from a real point
		/// at the origin.
		/// </summary>
		public MPoint Find(string unparsedAddress, string zone) {
			Result res = this.FindResult(unparsedAddress, zone);
			if (res == null) {
				return new MPoint(0, 0);
			}
			return res.centroid;
		}

		/// <summary>
		/// The zone parsed from the text is discarded in favour of the caller's zone.
		/// </summary>
		internal Result FindResult(string unparsedAddress, string zone) {
			string house;
			string suffix;
			string dir;
			string street;
			string xzone;
			if (this.ParseAddress(unparsedAddress, out house, out suffix, out dir, out street, out xzone)) {
				return this.FindResult(house, suffix, dir, street, zone);
			}
			return null;
		}

		/// <summary>
		/// Same as above but the zone comes from the parsed text.
		/// </summary>
		public MPoint Find(string unparsedAddress) {
			Result res = this.FindResult(unparsedAddress);
			if (res == null) {
				return new MPoint(0, 0);
			}
			return res.centroid;
		}

		internal Result FindResult(string unparsedAddress) {
			string house;
			string suffix;
			string dir;
			string street;
			string zone;
			if (this.ParseAddress(unparsedAddress, out house, out suffix, out dir, out street, out zone)) {
				return this.FindResult(house, suffix, dir, street, zone);
			}
			return null;
		}

		public MPoint Find(string house, string suffix, string dir, string street, string zone) {
			Result res = this.FindResult(house, suffix, dir, street, zone);
			if (res == null) {
				return new MPoint(0, 0);
			}
			return res.centroid;
		}

		/// <summary>
		/// A layer qualifies as a point layer when it has a house field, or as a range layer when
		/// it has all four left and right from and to fields; it also needs dir and street fields.
		/// The zone field is the first found of community, zip, zip code and zip or community, and
		/// each side's zone prefers its zip field to its community field. Point layers without a
		/// zone field are dropped; a range layer missing a side zone reuses the single zone on both
		/// sides, or is dropped if that is missing too. Returns the number kept.
		/// </summary>
		private int listAddressLayers()
		{
			ArrayList layList = new ArrayList();
			for (int Loop=0; Loop < m_map.Layers.Count; Loop++) {
				if (m_map.Layers[Loop] != null) {
					AddressLayer addLay = new AddressLayer();
					addLay.type=layerType.PointLayer;
					addLay.house=m_map.Layers[Loop].GetFieldNumber("house");
					// GetFieldNumber results below zero are treated as a missing field throughout.
					if (addLay.house < 0){
						addLay.from[0] = m_map.Layers[Loop].GetFieldNumber("left from");
						addLay.to[0] = m_map.Layers[Loop].GetFieldNumber("left to");
						addLay.from[1] = m_map.Layers[Loop].GetFieldNumber("right from");
						addLay.to[1] = m_map.Layers[Loop].GetFieldNumber("right to");
						if (addLay.from[0] < 0 || addLay.to[0] < 0 || addLay.from[1] < 0 || addLay.to[1] < 0){
							continue;
						}
						addLay.type=layerType.RangeLayer;
					}
					addLay.dir=m_map.Layers[Loop].GetFieldNumber("dir");
					addLay.street=m_map.Layers[Loop].GetFieldNumber("street");
					if (addLay.dir >=0 && addLay.street >= 0){
						addLay.zoneFieldName = "community";
						addLay.zone=m_map.Layers[Loop].GetFieldNumber("community");
						if (addLay.zone<0){
							addLay.zoneFieldName = "zip";
							addLay.zone=m_map.Layers[Loop].GetFieldNumber("zip");
						}
						if (addLay.zone<0){
							addLay.zoneFieldName = "zip code";
							addLay.zone=m_map.Layers[Loop].GetFieldNumber("zip code");
						}
						if (addLay.zone<0){
							addLay.zoneFieldName = "zip or community";
							addLay.zone=m_map.Layers[Loop].GetFieldNumber("zip or community");
						}

						// Index 0 holds the left side and 1 the right, matching the from and to
						// arrays that getAddress reads by side.
						addLay.dualZoneFieldName[0] = "left zip";
						addLay.dualZone[0] = m_map.Layers[Loop].GetFieldNumber("left zip");
						if (addLay.dualZone[0] < 0) {
							addLay.dualZoneFieldName[0] = "left community";
							addLay.dualZone[0] = m_map.Layers[Loop].GetFieldNumber("left community");
						}
						addLay.dualZoneFieldName[1] = "right zip";
						addLay.dualZone[1] = m_map.Layers[Loop].GetFieldNumber("right zip");
						if (addLay.dualZone[1] < 0) {
							addLay.dualZoneFieldName[1] = "right community";
							addLay.dualZone[1] = m_map.Layers[Loop].GetFieldNumber("right community");
						}

						if (addLay.type != layerType.PointLayer || addLay.zone >=0 ) {
							if (addLay.type==layerType.RangeLayer){
								if (addLay.dualZone[0] < 0 || addLay.dualZone[1] < 0) {
									if (addLay.zone<0){
										// Range layer with no zone info
										continue;
									}
									//Use zone for both sides if they don't exist.
									addLay.dualZone[0] = addLay.zone;
									addLay.dualZone[1] = addLay.zone;
									addLay.dualZoneFieldName[0] = addLay.zoneFieldName;
									addLay.dualZoneFieldName[1] = addLay.zoneFieldName;
								}
							}
							// The suffix field is optional; a negative number means getAddress
							// leaves the suffix unread.
							addLay.suffixFieldName = "suffix";
							addLay.suffix=m_map.Layers[Loop].GetFieldNumber("suffix");
							if (addLay.suffix<0){
								addLay.suffixFieldName = "apt";
								addLay.suffix=m_map.Layers[Loop].GetFieldNumber("apt");
							}
							if (addLay.suffix<0){
								addLay.suffixFieldName = "lot";
								addLay.suffix=m_map.Layers[Loop].GetFieldNumber("lot");
							}
							addLay.layer=m_map.Layers[Loop];
							layList.Add(addLay);
						}
					}
				}
			}
			m_layers = new AddressLayer[layList.Count];
			layList.CopyTo(m_layers);

			return m_layers.Length;
		}
		
		internal void log(int val, string name){
		}
		internal void log(string mes){
		}
		internal void log(string val, string name){
		}
		
		/// <summary>
		/// Normalises the given parts, searches every address layer, and keeps only candidates
		/// whose two lowest result-flag bits are both set. When equal top scores describe different
		/// addresses, the user picks one or, without a user interface, null is returned; otherwise
		/// the highest score wins. Returns null for an empty street, for a missing house without a
		/// user interface, for no match or for a cancelled pick.
		/// </summary>
		internal Result FindResult(string givenHouse, string givenSuffix, string givenDir, string givenStreet, string givenZone) {
			
			bool debug = false;

			this.LastFindFlags = 0;
			if (debug) {
				log("*-----Address Lookup troubleshooting------------");
				log(givenHouse, "* Given House");
				log(givenSuffix, "* Given Suffix");
				log(givenDir, "* Given Dir");
				log(givenStreet, "* Given Street");
				log(givenZone, "* Given Zip/Community");
			}
			{ //If there's an apartment suffix separated by a dash get rid of it.
				// A dash in the house number splits it, e.g. "12-3" gives house "12" and suffix
				// "3"; a dash at the very start is left alone.
				int x = givenHouse.IndexOf("-");
				if (x>0) {
					givenSuffix = givenHouse.Substring(x+1);
					givenHouse = givenHouse.Substring(0,x);
				}
			}

			parsedAddress adr = new parsedAddress();
			adr.street = givenStreet;
			if (adr.street.Length <= 0){
				if (debug) log("* Stop: No street name given");
				return null;
			}
			adr.house = Tools.atoi(givenHouse);
			// Without a user interface a missing house ends the search; with one the search goes
			// on with whatever number atoi produced.
			if (givenHouse.Length <= 0){
				if (debug) log("* Warn: no given house");
				if (!m_userInterface) {
					return null;
				}
			}
			adr.zip = givenZone;
			adr.dir = givenDir;
			adr.suffix = givenSuffix.ToUpper();
			adr.dir = adr.dir.ToUpper();
			adr.street = adr.street.ToUpper();
			adr.zip = adr.zip.ToUpper();


			// With no direction given, a spelled-out leading direction becomes the letter, e.g.
			// "NORTH MAIN ST" gives dir "N" and street "MAIN ST".
			if (adr.dir == null || adr.dir.Length < 1){
				if (adr.street.StartsWith("NORTH ")){
					adr.street = adr.street.Substring(6);
					adr.dir="N";
				}
				if (adr.street.StartsWith("SOUTH ")){
					adr.street = adr.street.Substring(6);
					adr.dir="S";
				}
				if (adr.street.StartsWith("EAST ")){
					adr.street = adr.street.Substring(5);
					adr.dir="E";
				}
				if (adr.street.StartsWith("WEST ")){
					adr.street = adr.street.Substring(5);
					adr.dir="W";
				}
			}
		
			parsedAddress a2;
			ArrayList foundList = new ArrayList();
			ArrayList streetNameList = new ArrayList();
			foreach (AddressLayer lay in m_layers){
				streetNameList.Clear();
				if (debug) log(lay.layer.GetProperty("DefaultAttributes.LayerName"), "* Address Layer");
				// Each layer gets a fresh clone because listMatchingAddresses overwrites street
				// and wordCount with every variant it tries; the candidate list is shared across
				// layers.
				a2 = (parsedAddress)adr.Clone();
				this.buildStreetNameList(a2, streetNameList);
				
		
				this.listMatchingAddresses(lay, a2, streetNameList, foundList);

			}
			// Sorting puts the highest score first, which the flag filter, isAmbiguous and the
			// default selection of index 0 all rely on.
			this.sortList(foundList);

			{ //Remove sub-perfect matches
				for (int i=0; i < foundList.Count;i++) {
					adrListItem item = (adrListItem) foundList[i];
					// Items lacking either of the two lowest flag bits are dropped; the index
					// steps back after each removal so no item is skipped.
					if ((item.resultFlags & 3) < 3) {
						foundList.RemoveAt(i);
						i--;
					}
				}
				if (foundList.Count == 0) {
					if (debug) log("* Stop: nothing found");
					if (m_userInterface) {
						MessageBox.Show("No matching address could be found.", "Find Address");
					}
					return null;
				}
			}

			{ //Print the scored list of matching results if debug is on
				if (debug) {
					foreach (adrListItem adrItem in foundList){
						TMFtr adrFtr = adrItem.lay.layer.GetFtr(adrItem.ftrn);
						parsedAddress a = this.getAddress(adrItem.lay, adrFtr, adrItem.side);
						if (adrItem.lay.type == layerType.RangeLayer) {
							log("* (R)" + a.house + "-" + a.h2 + " " +a.dir + " " + a.street + ", " + a.zip + " [score=" + adrItem.score + "]");
						}
						else if (adr.house == a.house){
							log("* (P)" + a.house + a.suffix + " " +a.dir + " " + a.street + ", " + a.zip + " [score=" + adrItem.score + "]");
						}
						else {
							log("* (A)" + a.house + " " +a.dir + " " + a.street + ", " + a.zip + " [score=" + adrItem.score + "]");
						}
					}
				}
			}

			int selection = 0;
			// showList may remove rows with duplicate text from foundList, so the returned
			// selection indexes the pruned list.
			if (this.isAmbiguous(foundList, adr.house)) {
				if (m_userInterface) {
					selection = showList(foundList, adr.house);
					if (selection < 0) {
						return null;
					}
				}
				else {
					return null;
				}
			}

			Result res = buildResultOverlay((adrListItem)foundList[selection], adr.house);
			// A null result still lets LastFind and LastFindFlags be updated below from the
			// selected candidate.
			if (res == null && m_userInterface) {
				MessageBox.Show("A geometry error occured locating this address possibly due to a Feature with no Entities", "Find Address");
			}

			adrListItem bestItem = (adrListItem)foundList[selection];
			this.LastFindFlags = bestItem.resultFlags;
			TMFtr bestFtr = bestItem.lay.layer.GetFtr(bestItem.ftrn);
			parsedAddress bestAdr = this.getAddress(bestItem.lay, bestFtr, bestItem.side);

			// The text keeps the typed house number but takes direction, street and zone from the
			// map feature.
			this.LastFind = (adr.house) + " "+ bestAdr.dir + " " + bestAdr.street + ", " + bestAdr.zip;
			return res;

		}

		/// <summary>
		/// Builds one display line per candidate from the given house number and the feature's
		/// fields, tagged (R) for a range feature, (P) for a point at exactly that house and (A)
		/// for another point. Lines repeating earlier text are removed from list itself, so the
		/// rows shown and the list stay index for index and the viewer's choice maps straight back.
		/// </summary>
		private int showList(ArrayList list, int givenHouse){
			

			string[] results = new string[list.Count]; //for tracking duplicates
			TMFtr adrFtr;
			adrListItem item;
			parsedAddress a;
			string displayAdr = "";
			int last_index = 0;
			for (int i=0; i < list.Count; i++) {
				item = (adrListItem)list[i];
				adrFtr = item.lay.layer.GetFtr(item.ftrn);
				a = this.getAddress(item.lay, adrFtr, item.side);
				// The suffix is shown only for a feature at exactly the given house whose h2 is
				// negative, which a range feature with a to-number of zero or more never has.
				if (a.house != givenHouse || a.h2 >= 0){
					// Unless it's a perfect hit don't display suffix
					a.suffix = "";
				}
				
				displayAdr = givenHouse + " " + a.suffix + " " + a.dir + " " + a.street + ", " + a.zip;
				if (item.lay.type == layerType.RangeLayer) {
					displayAdr += " (R)";
				}
				else if (givenHouse == a.house) {
					displayAdr += " (P)";
				}
				else {
					displayAdr += " (A)";
				}

				// Check for duplicates
				foreach (string result in results){
					if (displayAdr == (string)result) {
						list.RemoveAt(i);
						i--;
						goto Continue_Outer_Loop; // continue next i
					}
				}

				results[i] = displayAdr;
				last_index = i;
				Continue_Outer_Loop: ;
			}


			// After pruning, the last kept index plus one equals list.Count, so dispList holds
			// exactly the kept rows.
			int shownCount = (list.Count > 0) ? last_index + 1 : 0;
			string[] dispList = new string[shownCount];
			Array.Copy(results, dispList, shownCount);

			return this.m_viewer.PickFromList("Find Address","Closest matches found", dispList);

		}

		/// <summary>
		/// Range features are placed by getRangePoint from the matched side and the given house; a
		/// point feature at exactly the given house uses the centre of its extents, and any other
		/// point feature is placed by getAproxPoint. Returns null when the chosen helper reports
		/// failure.
		/// </summary>
		private Result buildResultOverlay(adrListItem item, int givenHouse){
			TMFtr adrFtr = item.lay.layer.GetFtr(item.ftrn);
			parsedAddress a = this.getAddress(item.lay, adrFtr, item.side);
			MPoint result_point;

			if (item.lay.type == layerType.RangeLayer) {
				if (getRangePoint(a, adrFtr, item.side, givenHouse, out result_point)){
					return new Result(){mpt=result_point, text=givenHouse+ " " +a.dir + " " + a.street + ", " + a.zip};
				}
			}
			else {
				if (a.house == givenHouse) {
					result_point = adrFtr.GetExtents().centroid;
					return new Result(){mpt=result_point, text=givenHouse+ " " + a.suffix + " " +a.dir + " " + a.street + ", " + a.zip};
					
				}
				else if (getAproxPoint(item.lay, a, adrFtr, givenHouse, out result_point)) {
					return new Result(){mpt=result_point, text=givenHouse+ " " +a.dir + " " + a.street + ", " + a.zip};
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the nearest point on any entity of the feature, ignoring entities at a distance
		/// of 10 * 60 or more; when none qualifies, or roadFtr is null, the given point comes back
		/// unchanged.
		/// </summary>
		private MPoint snapToRoad(TMFtr roadFtr, MPoint pt){
			MPoint pt2=default(MPoint);
			double dist;
			double shortest = double.MaxValue;
			MPoint closest = pt;
			if (roadFtr == null) {
				return pt;
			}
			TMEntSet entSet = roadFtr.ParentLayer.SelectEnts(roadFtr);
			foreach (TMEnt roadEnt in entSet) {
				dist = roadEnt.GetDistanceTo(pt,out pt2);
				if (dist < shortest && dist < 10 * 60) {
					shortest = dist;
					closest = pt2;
				}
			}
			return closest;
		}

		/// <summary>
		/// Compares the top candidate with each following one of exactly equal score, stopping at
		/// the first lower score. A different street, direction or zone, ignoring case, makes the
		/// list ambiguous; a different suffix counts only with a user interface and only when the
		/// top candidate is a point at exactly the given house. Two equal-scored "MAIN ST" features
		/// in zones "12345" and "12346" are ambiguous; fewer than two candidates never are.
		/// </summary>
		private bool isAmbiguous(ArrayList list, int givenHouse){
			TMFtr adrFtr;
			adrListItem item, item2;
			parsedAddress a, a2;
			bool givenHouseFound = false;

			if (list.Count < 2) {
				return false;
			}

			item = (adrListItem)list[0];
			adrFtr = item.lay.layer.GetFtr(item.ftrn);
			a = this.getAddress(item.lay, adrFtr, item.side);
			
			if (givenHouse == a.house && a.h2 == -1) {
				givenHouseFound = true;
			}
			for (int i=1; i < list.Count; i++) {
				item2 = (adrListItem)list[i];
				if (item2.score != item.score) {
					break;
				}
				adrFtr = item2.lay.layer.GetFtr(item2.ftrn);
				a2 = this.getAddress(item2.lay, adrFtr, item2.side);
				if (String.Compare(a.street, a2.street, true) != 0) {
					return true;
				}
				if (String.Compare(a.dir, a2.dir, true) != 0) {
					return true;
				}
				if (this.m_userInterface){
					// Pick list only appears for user interface - ignore suffix (apt, suite, etc)
					// for automated finds
					if (givenHouseFound && String.Compare(a.suffix, a2.suffix, true) != 0) {
						return true;
					}
				}
				if (String.Compare(a.zip, a2.zip, true) != 0) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reads a feature's address fields into a parsedAddress whose house and h2 start at -1.
		/// For a range layer, side 0 or 1 selects that side's zone and its from and to numbers,
		/// which land in house and h2; any other side leaves both at -1.
		/// </summary>
		private parsedAddress getAddress(AddressLayer lay, TMFtr F, int side) {
			parsedAddress res = new parsedAddress();
			res.house = -1;
			res.h2 = -1;
			if (lay.house >= 0) {
				res.house = (int)TMFtr.convertFieldTo(F[lay.house],typeof(int));
			}
			res.street = F[lay.street].ToString();
			res.dir = F[lay.dir].ToString();
			if (lay.suffix >= 0) {
				res.suffix = F[lay.suffix].ToString();
			}
			if (lay.zone >= 0) {
				res.zip = F[lay.zone].ToString();
			}
			if (lay.type == layerType.RangeLayer && side >= 0 && side <= 1) {
				if (lay.dualZone[side] >= 0){
					res.zip = F[lay.dualZone[side]].ToString();
				}
				if (lay.from[side] >= 0){
					res.house = (int)TMFtr.convertFieldTo(F[lay.from[side]],typeof(int));
				}
				if (lay.to[side] >= 0){
					res.h2 = (int)TMFtr.convertFieldTo(F[lay.to[side]],typeof(int));
				}
			}
			return res;
		}
		/// <summary>
		/// Builds variants in fixed passes; each pass walks only the names present when it starts
		/// while appending, so later passes build on earlier variants but a pass never reprocesses
		/// its own output. The typed name keeps bonus 0 and each derived name normally gets its
		/// source's bonus minus 1; only the compound-word pass adds large bonuses.
		/// </summary>
		private void buildStreetNameList(parsedAddress adr, ArrayList streetNames){
			this.addStreet(streetNames, adr.street, 0);
			int Count = streetNames.Count;

			// First pass
			// Add duplicates of the street name with . and / removed or replaced with spaces
			// This way, canonical db names are matched against similarly entered addresses
			for (int i=0; i < Count; i++){
				streetNameItem str = (streetNameItem)streetNames[i];
				// Names containing a dot, dash or backslash get two forms, punctuation turned to
				// spaces and punctuation removed, e.g. "ST. JAMES" gives "ST  JAMES" and "ST
				// JAMES".
				if (str.name.IndexOfAny(".-\\".ToCharArray()) >= 0){
					string res = str.name.Replace(".", " ").Replace("-", " ").Replace("\\", " ").Replace("/", " ");
					this.addStreet(streetNames, res, str.bonus-1);
					res = str.name.Replace(".", "").Replace("-", "").Replace("\\", "").Replace("/", "");
					this.addStreet(streetNames, res, str.bonus-1);
				}
			}

			// single tier synonyms, common misspellings and abbreviations
			Count = streetNames.Count;
			string newName;
			for (int i=0; i < Count; i++){
				streetNameItem str = (streetNameItem)streetNames[i];
				for (int j=0; j < m_alias1.Length; j++){
					for (int k=0; k < m_alias1[j].Length; k++){
						int x = str.name.IndexOf(m_alias1[j][k]);
						int sLen = m_alias1[j][k].Length;
						// The match must be a whole word; each other member of its group is put in
						// its place, e.g. "OAK AVE" adds "OAK AV", "OAK AVENUE" and "OAK AVE.".
						if (x >= 0){
							if (x == 0 || str.name[x-1] == ' '){
								if (x + sLen >= str.name.Length || str.name[x + sLen] == ' '){
									// Word or partial word found
									for (int l=0; l < m_alias1[j].Length; l++){
										if (l != k) {
											newName = str.name.Remove(x, sLen);
											newName = newName.Insert(x, m_alias1[j][l]);
											this.addStreet(streetNames, newName, str.bonus-1);
										}
									}
								}
							}
						}
					}
				}
			}

			// two tier synonyms, common misspellings and abbreviations
			Count = streetNames.Count;
			for (int i=0; i < Count; i++){
				streetNameItem str = (streetNameItem)streetNames[i];
				for (int j=0; j < m_alias2.Length; j++){
					for (int k=0; k < m_alias2[j].Length; k++){
						int x = str.name.IndexOf(m_alias2[j][k]);
						// Unlike the pass above, Replace changes every occurrence of the matched
						// text, e.g. "HWY 9" adds "HIGHWAY 9" and "COUNTY RD 5" adds "COUNTY ROAD
						// 5", "CO RD 5" and "CR 5".
						if (x >= 0){
							if (x == 0 || str.name[x-1] == ' '){
								if (x + m_alias2[j][k].Length >= str.name.Length || str.name[x + m_alias2[j][k].Length] == ' '){
									// Word or partial word found
									for (int l=0; l < m_alias2[j].Length; l++){
										if (l != k) {
											this.addStreet(streetNames, str.name.Replace(m_alias2[j][k], m_alias2[j][l]), str.bonus-1);
										}
									}
								}
							}
						}
					}
				}
			}

			// Space out letters (e.g. H = H or H .)
			Count = streetNames.Count;
			for (int i=0; i < Count; i++){
				streetNameItem str = (streetNameItem)streetNames[i];
				string[] parts = str.name.Split(" ".ToCharArray());
				bool changed = false;
				for (int j=0; j < parts.Length; j++){
					int len = parts[j].Length;
					// Every one-letter word and every two-letter word not ending in a dot gets a
					// dot, all in one variant, e.g. "J F KENNEDY" becomes "J. F. KENNEDY"; empty
					// words from double spaces stay empty.
					if (len == 1 || (len == 2 && parts[j][1] != '.')) {
						parts[j] = parts[j] + ".";
						changed = true;
					}
				}
				if (changed) {
					string newStr = "";
					for (int j=0; j < parts.Length; j++){
						if (j > 0) {
							newStr += " ";
						}
						newStr += parts[j];
					}
					this.addStreet(streetNames, newStr, str.bonus-1);
				}
			}
			
			// Force dir form to dir. form
			Count = streetNames.Count;
			for (int i=0; i < Count; i++){
				streetNameItem str = (streetNameItem)streetNames[i];
				int x = str.name.IndexOf(" ");
				// A two-letter first word without a dot is split and dotted, e.g. "NE MAIN" adds
				// "N E MAIN" and "N.E. MAIN".
				if (x == 2 && str.name[1] != '.') {
					newName = str.name.Insert(1, " ");
					this.addStreet(streetNames, newName, str.bonus-1);
					newName = str.name.Insert(2, ".");
					newName = newName.Insert(1, ".");
					this.addStreet(streetNames, newName, str.bonus-1);
				}
			}
			
			// Remove spaces around compound words
			Count = streetNames.Count;
			for (int i=0; i < Count; i++){
				streetNameItem str = (streetNameItem)streetNames[i];
				int x = str.name.IndexOf(" ");
				// Only the first space is removed, e.g. "OAK HILL RD" adds "OAKHILL RD". When the
				// first word is longer than two characters the variant gains WHOLEWORDSCORE, or
				// DIRBONUS if at most one character follows the space, as in "MAIN N".
				if (x > 0){
					int bon = str.bonus;
					if (x > 2) {
						//normal word
						if (str.name.Length - x -1 <= 1) {
							//dir
							bon += AddressFinder.DIRBONUS;
						}
						else {
							bon += AddressFinder.WHOLEWORDSCORE;
						}
					}
					newName = str.name.Remove(x, 1);
					this.addStreet(streetNames, newName, bon-1);
				}
			}

			// Append direction prefix
			Count = streetNames.Count;
			for (int i=0; i < Count; i++){
				streetNameItem str = (streetNameItem)streetNames[i];

				// With a known direction, adds it as a prefix plus the spelled-out word for N, S,
				// E or W; with none, adds all four one-letter prefixes. Dir "N" with "MAIN ST"
				// adds "N MAIN ST" and "NORTH MAIN ST"; two-letter directions get no spelled-out
				// form.
				if (adr.dir.Length > 0) {
					this.addStreet(streetNames, adr.dir + " " + str.name, str.bonus-1);
					if (adr.dir == "N"){
						this.addStreet(streetNames, "NORTH " + str.name, str.bonus-1);
					}
					if (adr.dir == "S") {
						this.addStreet(streetNames, "SOUTH " + str.name, str.bonus-1);
					}
					if (adr.dir == "E") {
						this.addStreet(streetNames, "EAST " + str.name, str.bonus-1);
					}
					if (adr.dir == "W") {
						this.addStreet(streetNames, "WEST " + str.name, str.bonus-1);
					}
				}
				else {
					this.addStreet(streetNames, "N " + str.name, str.bonus-1);
					this.addStreet(streetNames, "S " + str.name, str.bonus-1);
					this.addStreet(streetNames, "E " + str.name, str.bonus-1);
					this.addStreet(streetNames, "W " + str.name, str.bonus-1);
				}

			}
		}

		/// <summary>
		/// Adds the name only when IndexOf finds no matching entry, so the first bonus recorded for
		/// a name is kept.
		/// </summary>
		private void addStreet(ArrayList streetNames, string newName, int bonus) {
			int nFind = streetNames.IndexOf(newName);
			if (nFind < 0) {
				streetNames.Add(new streetNameItem(newName, bonus));
			} 
		}

		/// <summary>
		/// Queries the layer once per distinct two-character variant prefix, plus once for a number
		/// embedded in the street, scores each returned feature against every relevant variant, and
		/// keeps the best variant's score, side and flags. Features below 185000 are dropped, and
		/// survivors gain that variant's bonus. Consecutive features reporting the street text of
		/// the last appended item merge into it, a feature already listed only raises its score,
		/// and anything else is appended.
		/// </summary>
		private void listMatchingAddresses(AddressLayer lay, parsedAddress adr, ArrayList streetNames, ArrayList list){

			bool isFullMatch;
			string query;
			string bestStreet;
			string house = null;
			string comm = "x";
			{ //Scan for valid housenumber in street
				// The first digit in the street starts a number used to find features whose street
				// contains it, e.g. "HWY 9" gives "9"; five or more digits, or any of the listed
				// unit, route or box markers, cancel it.
				int x;
				for (x = 0; x < adr.street.Length; x++) {

					if (Char.IsDigit(adr.street,x)) {
						
						house = Tools.atoi(adr.street.Substring(x)).ToString();
						if (house.Length >= 5) house = null; // don't take a zip as a house number
						
						if (adr.street.IndexOf(" APT") > 0) house = null;
						if (adr.street.IndexOf(" LOT") > 0) house = null;
						if (adr.street.IndexOf(" BLDG") > 0) house = null;
						if (adr.street.IndexOf(" #") > 0) house = null;
						if (adr.street.IndexOf(" UNIT") > 0) house = null;
						if (adr.street.IndexOf("RR") > 0) house = null;
						if (adr.street.IndexOf("BOX") > 0) house = null;

						break;
					}
				}
			}


			// Find unique substreet names so we can search the street field for those fragments instead of
			// of each parsed possibility - obvious speed issue
			ArrayList partsList = new ArrayList();
			// Variants sharing their first two characters share one LIKE query instead of one
			// query each; a one-letter name is its own fragment.
			foreach (streetNameItem ni in streetNames) {
				if (!partsList.Contains(ni.name.Substring(0,Math.Min(2,ni.name.Length)))){
					partsList.Add(ni.name.Substring(0,Math.Min(2,ni.name.Length)));
				}
			}

			foreach (streetNameItem s in streetNames) {
				s.wordCount = this.wordCount(s.name);
			}

			for (int i=-1; i < partsList.Count; i++) {
				if (i == -1) {
					//query Attributes with housenumber
					if (house == null) {
						continue;
					}
					// This pass runs only when a number was found, and it scores every variant.
					query = "street LIKE '%" + house + "%'";
				}
				else {
					// Single quotes are doubled so the prefix stays one literal in the query.
					query = "street LIKE '" + ((string)partsList[i]).Replace("'", "''") + "%'";
				}
				
				TMFtrSet foundTMFtrs = lay.layer.SelectFtrs(query);
				foreach (TMFtr ftr in foundTMFtrs){
					
					isFullMatch = false;
					string streetInDb = (string)ftr[lay.street];
					streetInDb = streetInDb.ToUpper();

					// When a number was found, every feature from either kind of query must
					// contain it in its street text, and such features are scored as full matches.
					if (house != null) {
						if (streetInDb.IndexOf(house) < 0) {
							continue;
						}
						isFullMatch = true;
					}


					int oldScore = 0;
					int oldBonus = 0;
					bestStreet = "";
					byte bestSide=0;
					ushort bestFlags = 0;
					int score;
					byte side;
					ushort flags;
					foreach (streetNameItem newName in streetNames){
						// Prefix queries score only variants starting with that prefix; scoreFtr
						// hands back the street text it compared, the side and the flags through
						// out parameters.
						if (i < 0 || newName.name.StartsWith((string)partsList[i])) {
							adr.street = newName.name;
							adr.wordCount = newName.wordCount;
							score = this.scoreFtr(lay, adr, ftr, out streetInDb, out side, isFullMatch, out flags);

							if (score > oldScore) {
								oldScore = score;
								bestStreet = streetInDb;
								oldBonus = newName.bonus;
								bestSide = side;
								bestFlags = flags;
							}
						}
					}

					if (oldScore <= 0) {
						continue;
					}
						
					// A best score below 185000 is too weak to list; the variant's bonus is added
					// only after this check.
					if (oldScore < 185000) {
						continue; // don't bother with this one
					}

					oldScore += oldBonus;
					// comm starts as a value no street equals and then holds the street text of
					// the last item appended here, so a run of features with the same text
					// collapses into one item: flag bits 0 and 1 accumulate over the run and the
					// highest-scoring feature represents it.
					if (bestStreet == comm) {
						adrListItem item = (adrListItem)list[list.Count -1];
						item.resultFlags = (ushort)(item.resultFlags | (bestFlags & 3));
						if (oldScore > item.score) {
							item.resultFlags = (ushort)(((item.resultFlags & 3) | bestFlags));
							item.ftrn = ftr.FtrNum;
							item.score = oldScore;
							item.side = bestSide;
						}
					}
					else {
						// A feature already listed from another query keeps its flags and only
						// takes a higher score and its side.
						for (int j=0; j < list.Count; j++) {
							adrListItem otherItem = (adrListItem)list[j];
							if (otherItem.lay == lay && otherItem.ftrn == ftr.FtrNum){
								if (oldScore <= otherItem.score) {
									goto Check_Next_Feature;
								}
								otherItem.score = oldScore;
								otherItem.side = bestSide;
								goto Check_Next_Feature;
							}
						}
						adrListItem newItem = new adrListItem();
						newItem.lay = lay;
						newItem.ftrn = ftr.FtrNum;
						newItem.score = oldScore;
						newItem.side = bestSide;
						newItem.resultFlags = bestFlags;
						list.Add(newItem);
						comm = bestStreet;
					}
					Check_Next_Feature: ; 
				}
			}

		}

		/// <summary>
		/// Returns the 1-based position of the first word that is an m_alias1 street type, with or
		/// without a trailing dot, or else the number of words, e.g. "OAK ST N" gives 2 and
		/// "BROADWAY" gives 1.
		/// </summary>
		private int wordCount(string street) {
			string[] parts = street.Split(" ".ToCharArray());
			for (int i=0; i < parts.Length; i++) {
				foreach (string[] suffArray in m_alias1) {
					foreach (string suff in suffArray) {
						if (suff == parts[i]) {
							return i + 1;
						}
						else if (suff + "." == parts[i]) {
							return i + 1;
						}
					}
				}
			}
			return parts.Length;
		}


		/// <summary>
		/// Counts a shared prefix and, if the last letters agree, a shared ending, then divides by
		/// the longer length. Because both counts cover every letter, identical words such as
		/// "MAPLE" score 10 / 5 = 2.0. An s1 shorter than five letters, or words with different
		/// first letters, score 0.
		/// </summary>
		private float scoreWord(string s1, string s2) {

			int i;
			
			int scoringS1 = s1.Length;
			int scoringS2 = s2.Length;

			bool weakScore = false;
			bool endingsMatch = false;

			if (scoringS1 < 5) {
				return 0;
			}

			int sameCount = 0;
			while (true) {
				if (scoringS1 < 1 || scoringS2 < 1) {
					return 0;
				}
				
				for (i=0; i < scoringS1 && i < scoringS2; i++){
					if (s1[i] != s2[i]){
						break;
					}
					sameCount++;
				}
				if (sameCount < 1) {
					return 0;
				}

				// Differing last letters are retried after dropping a trailing S from s1, or else
				// from s2; each retry counts the shared prefix again.
				if (s1[scoringS1-1] == s2[scoringS2-1]) {
					endingsMatch = true;
					break;
				}
				else if (s1[scoringS1 -1] == 'S') {
					scoringS1--;
				}
				else if (s2[scoringS2 -1] == 'S') {
					scoringS2--;
				}
				else {
					break;
				}
			}


			if (endingsMatch) {
				// Score Similar Endings
				int i2;
				for (i=0; i < scoringS1 && i < scoringS2; i++){
					i2 = scoringS2 - i - 1;
					if (i2 < 0) {
						break;
					}
					if (s1[scoringS1-i-1] != s2[i2]){
						break;
					}
					sameCount++;
				}
			}
			else {
				// Score Similar Vowels
				if (s1[scoringS1-1] == 'A'
					|| s1[scoringS1 -1] == 'E' && scoringS1 > 1
					|| s1[scoringS1 -1] == 'I'
					|| s1[scoringS1 -1] == 'O'
					|| s1[scoringS1 -1] == 'U'
					|| s1[scoringS1 -1] == 'Y') {
					// When the endings differ, both ending in a vowel or Y earns one point, e.g.
					// "MAPLE" against "MAPLY" scores (4 + 1) / 5 = 1.0; otherwise the score is
					// marked weak.
					if (s2[scoringS2-1] == 'A'
						|| s2[scoringS2 -1] == 'E' && scoringS2 > 1
						|| s2[scoringS2 -1] == 'I'
						|| s2[scoringS2 -1] == 'O'
						|| s2[scoringS2 -1] == 'U'
						|| s2[scoringS2 -1] == 'Y') {
						sameCount ++;
					}
					else {
						weakScore = true;
					}

				}
				else {
					weakScore = true;
				}
			}


			
			// overall score = shared / max(a,b) length
			if (scoringS2 > scoringS1) {
				scoringS1 = scoringS2;
			}
			float ret = ((float)sameCount / (float)scoringS1);
			// A weak score of 0.66 or more is capped at 0.67, e.g. "MAPLE" against "MAPLT" drops
			// from 4 / 5 = 0.8 to 0.67.
			if (weakScore && ret >= 0.66) {
				ret = 0.67f;
			}
			return ret;
		}

		/// <summary>
		/// Bubble-sorts by descending score, swapping only on a strictly higher score, so equal
		/// scores keep their discovery order; afterwards any item that Equals an earlier one is
		/// removed.
		/// </summary>
		private void sortList(ArrayList list){
			bool swapped = true;
			while (swapped) {
				swapped = false;
				for (int i=1; i < list.Count; i++){
					adrListItem A2 = (adrListItem)list[i-1];
					adrListItem A1 = (adrListItem)list[i];
					if (A1.score > A2.score) {
						list.Reverse(i-1,2);
						swapped = true;
					}
				}
			}
			// remove duplicates
			for (int i=0; i < list.Count; i++) {
				adrListItem item = (adrListItem)list[i];
				for (int j=i+1; j < list.Count; j++) {
					if (item.Equals(list[j])) {
						list.RemoveAt(j);
						j--;
					}
				}
			}
		}

		
		/// <summary>
		/// Drawable answer of a search: a single point plus its display text, whose extents are the
		/// point itself and which is highlighted in white at line width 5.
		/// </summary>
		internal class Result : IDrawable {
			internal MPoint mpt;
			public string text;
			
			public MPoint centroid {
				get {
					return this.mpt;
				}
			}
			public TMLayerAttributes GetHighlighter(TMMap map) {
				TMLayerAttributes atts = new TMLayerAttributes(Color.White);
				atts.dynAtts.lineWidth = 5;
				return atts;
			}
			public MRect GetExtents() {
				return new MRect(){bottomLeft = this.mpt, topRight=this.mpt};
			}
			public void Draw(Graphics graph, TMView view, TMLayerAttributes atts) {
				this.mpt.Draw(graph, view, atts);
			}
			
		}
	}
}
