/*
 * Turns calls from other programs into fixed-layout structures that are marshaled by reference to
 * the engine's numbered entry points, then copies any results back into instance fields of this
 * partial class. Nearly every wrapper stores the engine's status in functionstatus and also
 * returns it. Callers and other methods read outcomes from shared fields such as x, y,
 * layernumber, featurenumber, fieldname, fieldcount and featurerecord, so call order matters: each
 * call overwrites what the previous one left there. The field readers fetch a whole record with
 * GetFeatureInfo and split it on a separator character. GetPointFromIntersection chains
 * FindIntersection, an entity walk, GetEntityStats and GetPointAlongLine through those same
 * fields, and the structures at the end fix the byte layout the engine receives.
 */
namespace DORRELIO.GarroRia.TM4.Interop.TM4Class 
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;
    using DORRELIO.GarroRia.TM4.Interop.TM4Class.Exceptions;
    using System.Collections;

    public partial class dllFunctions
    {
        /// <summary>
        /// Fills the print structure from the arguments, hands it to function36, and puts the
        /// status in functionstatus as well as returning it. The y bounds go in as north from yMin
        /// and south from yMax, and the x bounds as west from xMin and east from xMax, so callers
        /// must pass them in that pairing.
        /// </summary>
        public int PrintToImage(int imageType, int xMin, int yMin, int xMax, int yMax, int pixelHeight, int pixelWidth, int margin, string filePath)
        {
            // Declared without an initializer, so C# requires every field to be assigned before
            // the structure is passed to Marshal.SizeOf; a field added to udtPrintToImage will not
            // compile until it is also set here.
            dllFunctions.udtPrintToImage udtPrintToImageStructure;
            int num = 0;
            udtPrintToImageStructure.action = 0;
            udtPrintToImageStructure.east = xMax;
            udtPrintToImageStructure.west = xMin;
            udtPrintToImageStructure.north = yMin;
            udtPrintToImageStructure.south = yMax;
            udtPrintToImageStructure.filename = filePath;
            udtPrintToImageStructure.height = pixelHeight;
            udtPrintToImageStructure.width = pixelWidth;
            udtPrintToImageStructure.margin = margin;
            // Marshal.SizeOf gives the unmanaged size, inline string buffers included, not the
            // managed size; that byte count is sent alongside the structure.
            int size = Marshal.SizeOf(udtPrintToImageStructure);
            // The first argument, 0x24, is 36 in hex and matches the number in function36's name;
            // the other wrappers in this class keep the same pairing (0x25 with function37, 0x2b
            // with function43, and so on).
            num = function36(0x24, size, ref udtPrintToImageStructure);
            this.functionstatus = num;
            return num;
        }
        
        /// <summary>
        /// Asks the engine to let the user pick a rectangle, passing the aspect ratio and the
        /// instruction text. On status 0 the picked edges are copied into south, north, east and
        /// west.
        /// </summary>
        public int PickRectangle(int xAspect, int yAspect, string instructions)
        {
            int num = 0;
            dllFunctions.udtPickRectangle udtPickRectangleStructure;
            udtPickRectangleStructure.action = 0;
            // A zero aspect component is replaced by 1, so (0, 0) is sent as 1:1 and (4, 0) as
            // 4:1; any nonzero value, negative ones included, is passed unchanged.
            if (xAspect == 0)
            {
                udtPickRectangleStructure.dX = 1;
            }
            else
            {
                udtPickRectangleStructure.dX = xAspect;
            }
            if (yAspect == 0)
            {
                udtPickRectangleStructure.dY = 1;
            }
            else
            {
                udtPickRectangleStructure.dY = yAspect;
            }
            udtPickRectangleStructure.instructions = instructions;
            // The four edges are outputs. They are zeroed here because the uninitialized structure
            // must be fully assigned before it can be marshaled.
            udtPickRectangleStructure.bottom = 0;
            udtPickRectangleStructure.left = 0;
            udtPickRectangleStructure.right = 0;
            udtPickRectangleStructure.top = 0;
            // future must be assigned for the same reason, and it is sent as four spaces.
            udtPickRectangleStructure.future = "    ";
            int size = Marshal.SizeOf(udtPickRectangleStructure);
            num = function37(0x25, size, ref udtPickRectangleStructure);
            // The edges are copied only on success, so after a failed pick north, south, east and
            // west keep their previous values.
            if (num == 0)
            {
                // bottom maps to south and top to north, the same north/south naming the extents
                // structures use.
                this.south = udtPickRectangleStructure.bottom;
                this.north = udtPickRectangleStructure.top;
                this.east = udtPickRectangleStructure.right;
                this.west = udtPickRectangleStructure.left;
            }
            this.functionstatus = num;
            return num;
        }
        
        /// <summary>
        /// Sends the layer number with featureNumber zeroed. On success the number the engine
        /// writes back is kept in featurenumber for later calls; on failure featurenumber is left
        /// as it was.
        /// </summary>
        public int NewFeatureForm(int layerNumber)
        {
            udtFeatureForm udtFeatureFormStructure;
            int num = 0;
            udtFeatureFormStructure.layerNumber = layerNumber;
            udtFeatureFormStructure.featureNumber = 0;
            int size = Marshal.SizeOf(udtFeatureFormStructure);
            num = function38(0x26, size, ref udtFeatureFormStructure);
            if (num == 0)
            {
                this.featurenumber = udtFeatureFormStructure.featureNumber;
            }
            this.functionstatus = num;
            return num;
        }
        
        /// <summary>
        /// Requests a layer's advanced settings. On status 0 the contents string is copied to
        /// advancedlayersettings and partialals is set; on failure both fields keep their previous
        /// values.
        /// </summary>
        public int GetAdvancedLayerSettings(int layerNumber)
        {
            udtAdvancedLayerSettings udtAdvancedLayerSettingsStructure;
            int num = 0;
            // Every field must be set before marshaling. Only layerNumber carries input here, and
            // of the outputs only partial and contents are copied back; locked and size are not
            // read afterwards.
            udtAdvancedLayerSettingsStructure.action = 0;
            udtAdvancedLayerSettingsStructure.contents = "";
            udtAdvancedLayerSettingsStructure.layerNumber = layerNumber;
            udtAdvancedLayerSettingsStructure.locked = 0;
            udtAdvancedLayerSettingsStructure.size = 0;
            udtAdvancedLayerSettingsStructure.partial = 0;
            int size = Marshal.SizeOf(udtAdvancedLayerSettingsStructure);
            num = function39(0x27, size, ref udtAdvancedLayerSettingsStructure);
            if (num == 0)
            {
                // partialals is true only when partial comes back as exactly 1; 0, 2 or any other
                // value all give false.
                if (udtAdvancedLayerSettingsStructure.partial == 1)
                {
                    this.partialals = true;
                }
                else
                {
                    this.partialals = false;
                }
                this.advancedlayersettings = udtAdvancedLayerSettingsStructure.contents;
            }
            this.functionstatus = num;
            return num;
        }

        /// <summary>
        /// Appends a layer built from a template file (actionType 1). On success the new layer
        /// number is stored and GetLayerVariables is called for it before returning.
        /// </summary>
        public int AppendLayer(string layerName, string templateName)
        {
            // default(...) zeroes every field, including the 100 numbered name and length slots
            // this overload never sets, so they go out as null strings and zero lengths.
            dllFunctions.udtAppendLayer udtAppendLayerStructure = default(dllFunctions.udtAppendLayer);
            int num = 0;
            udtAppendLayerStructure.layerName = layerName;
            udtAppendLayerStructure.pathFile = templateName;
            udtAppendLayerStructure.actionType = 1;
            int size = Marshal.SizeOf(udtAppendLayerStructure);
            num = function43(0x2b, size, ref udtAppendLayerStructure);
            if (num == 0)
            {
                this.layernumber = udtAppendLayerStructure.layerNumber;
                this.GetLayerVariables(this.layernumber);
            }
            // Set after GetLayerVariables, so functionstatus ends up holding the append status
            // whatever that refresh call left in it.
            this.functionstatus = num;
            return num;
        }

        /// <summary>
        /// Appends a layer defined field by field (actionType 2). Names and lengths are copied into
        /// two 100-slot arrays and then spread over the structure's numbered members. fieldCount is
        /// sent exactly as passed and is not checked against the length of either array.
        /// </summary>
        public int AppendLayer(string layerName, int fieldCount, string[] fieldNames, short[] fieldLengths)
        {
            dllFunctions.udtAppendLayer udtAppendLayerStructure = default(dllFunctions.udtAppendLayer);
            int num = 0;
            short num2 = 0;
            // Fixed capacity of 100: more than 100 names makes the copy loop throw
            // IndexOutOfRangeException, as does a fieldLengths array shorter than fieldNames.
            string[] textArray1 = new string[100];
            short[] numArray1 = new short[100];
            for (int i = 0; i <= fieldNames.GetUpperBound(0); i++)
            {
                textArray1[i] = fieldNames[i];
                // Each length is sent one larger than given, so a field declared as 10 goes out as
                // 11. Slots past the last name keep null and 0.
                numArray1[i] = (short)(fieldLengths[i] + 1);
            }
            udtAppendLayerStructure.actionType = 2;
            udtAppendLayerStructure.layerName = layerName;
            udtAppendLayerStructure.fieldCount = fieldCount;
            udtAppendLayerStructure.fieldName0 = textArray1[0];
            udtAppendLayerStructure.fieldName1 = textArray1[1];
            udtAppendLayerStructure.fieldName2 = textArray1[2];
            udtAppendLayerStructure.fieldName3 = textArray1[3];
            udtAppendLayerStructure.fieldName4 = textArray1[4];
            udtAppendLayerStructure.fieldName5 = textArray1[5];
            udtAppendLayerStructure.fieldName6 = textArray1[6];
            udtAppendLayerStructure.fieldName7 = textArray1[7];
            udtAppendLayerStructure.fieldName8 = textArray1[8];
            udtAppendLayerStructure.fieldName9 = textArray1[9];
            udtAppendLayerStructure.fieldName10 = textArray1[10];
            udtAppendLayerStructure.fieldName11 = textArray1[11];
            udtAppendLayerStructure.fieldName12 = textArray1[12];
            udtAppendLayerStructure.fieldName13 = textArray1[13];
            udtAppendLayerStructure.fieldName14 = textArray1[14];
            udtAppendLayerStructure.fieldName15 = textArray1[15];
            udtAppendLayerStructure.fieldName16 = textArray1[16];
            udtAppendLayerStructure.fieldName17 = textArray1[17];
            udtAppendLayerStructure.fieldName18 = textArray1[18];
            udtAppendLayerStructure.fieldName19 = textArray1[19];
            udtAppendLayerStructure.fieldName20 = textArray1[20];
            udtAppendLayerStructure.fieldName21 = textArray1[21];
            udtAppendLayerStructure.fieldName22 = textArray1[22];
            udtAppendLayerStructure.fieldName23 = textArray1[23];
            udtAppendLayerStructure.fieldName24 = textArray1[24];
            udtAppendLayerStructure.fieldName25 = textArray1[25];
            udtAppendLayerStructure.fieldName26 = textArray1[26];
            udtAppendLayerStructure.fieldName27 = textArray1[27];
            udtAppendLayerStructure.fieldName28 = textArray1[28];
            udtAppendLayerStructure.fieldName29 = textArray1[29];
            udtAppendLayerStructure.fieldName30 = textArray1[30];
            udtAppendLayerStructure.fieldName31 = textArray1[31];
            udtAppendLayerStructure.fieldName32 = textArray1[32];
            udtAppendLayerStructure.fieldName33 = textArray1[33];
            udtAppendLayerStructure.fieldName34 = textArray1[34];
            udtAppendLayerStructure.fieldName35 = textArray1[35];
            udtAppendLayerStructure.fieldName36 = textArray1[36];
            udtAppendLayerStructure.fieldName37 = textArray1[37];
            udtAppendLayerStructure.fieldName38 = textArray1[38];
            udtAppendLayerStructure.fieldName39 = textArray1[39];
            udtAppendLayerStructure.fieldName40 = textArray1[40];
            udtAppendLayerStructure.fieldName41 = textArray1[41];
            udtAppendLayerStructure.fieldName42 = textArray1[42];
            udtAppendLayerStructure.fieldName43 = textArray1[43];
            udtAppendLayerStructure.fieldName44 = textArray1[44];
            udtAppendLayerStructure.fieldName45 = textArray1[45];
            udtAppendLayerStructure.fieldName46 = textArray1[46];
            udtAppendLayerStructure.fieldName47 = textArray1[47];
            udtAppendLayerStructure.fieldName48 = textArray1[48];
            udtAppendLayerStructure.fieldName49 = textArray1[49];
            udtAppendLayerStructure.fieldName50 = textArray1[50];
            udtAppendLayerStructure.fieldName51 = textArray1[51];
            udtAppendLayerStructure.fieldName52 = textArray1[52];
            udtAppendLayerStructure.fieldName53 = textArray1[53];
            udtAppendLayerStructure.fieldName54 = textArray1[54];
            udtAppendLayerStructure.fieldName55 = textArray1[55];
            udtAppendLayerStructure.fieldName56 = textArray1[56];
            udtAppendLayerStructure.fieldName57 = textArray1[57];
            udtAppendLayerStructure.fieldName58 = textArray1[58];
            udtAppendLayerStructure.fieldName59 = textArray1[59];
            udtAppendLayerStructure.fieldName60 = textArray1[60];
            udtAppendLayerStructure.fieldName61 = textArray1[61];
            udtAppendLayerStructure.fieldName62 = textArray1[62];
            udtAppendLayerStructure.fieldName63 = textArray1[63];
            udtAppendLayerStructure.fieldName64 = textArray1[64];
            udtAppendLayerStructure.fieldName65 = textArray1[65];
            udtAppendLayerStructure.fieldName66 = textArray1[66];
            udtAppendLayerStructure.fieldName67 = textArray1[67];
            udtAppendLayerStructure.fieldName68 = textArray1[68];
            udtAppendLayerStructure.fieldName69 = textArray1[69];
            udtAppendLayerStructure.fieldName70 = textArray1[70];
            udtAppendLayerStructure.fieldName71 = textArray1[71];
            udtAppendLayerStructure.fieldName72 = textArray1[72];
            udtAppendLayerStructure.fieldName73 = textArray1[73];
            udtAppendLayerStructure.fieldName74 = textArray1[74];
            udtAppendLayerStructure.fieldName75 = textArray1[75];
            udtAppendLayerStructure.fieldName76 = textArray1[76];
            udtAppendLayerStructure.fieldName77 = textArray1[77];
            udtAppendLayerStructure.fieldName78 = textArray1[78];
            udtAppendLayerStructure.fieldName79 = textArray1[79];
            udtAppendLayerStructure.fieldName80 = textArray1[80];
            udtAppendLayerStructure.fieldName81 = textArray1[81];
            udtAppendLayerStructure.fieldName82 = textArray1[82];
            udtAppendLayerStructure.fieldName83 = textArray1[83];
            udtAppendLayerStructure.fieldName84 = textArray1[84];
            udtAppendLayerStructure.fieldName85 = textArray1[85];
            udtAppendLayerStructure.fieldName86 = textArray1[86];
            udtAppendLayerStructure.fieldName87 = textArray1[87];
            udtAppendLayerStructure.fieldName88 = textArray1[88];
            udtAppendLayerStructure.fieldName89 = textArray1[89];
            udtAppendLayerStructure.fieldName90 = textArray1[90];
            udtAppendLayerStructure.fieldName91 = textArray1[91];
            udtAppendLayerStructure.fieldName92 = textArray1[92];
            udtAppendLayerStructure.fieldName93 = textArray1[93];
            udtAppendLayerStructure.fieldName94 = textArray1[94];
            udtAppendLayerStructure.fieldName95 = textArray1[95];
            udtAppendLayerStructure.fieldName96 = textArray1[96];
            udtAppendLayerStructure.fieldName97 = textArray1[97];
            udtAppendLayerStructure.fieldName98 = textArray1[98];
            udtAppendLayerStructure.fieldName99 = textArray1[99];
            udtAppendLayerStructure.fieldLength0 = numArray1[0];
            udtAppendLayerStructure.fieldLength1 = numArray1[1];
            udtAppendLayerStructure.fieldLength2 = numArray1[2];
            udtAppendLayerStructure.fieldLength3 = numArray1[3];
            udtAppendLayerStructure.fieldLength4 = numArray1[4];
            udtAppendLayerStructure.fieldLength5 = numArray1[5];
            udtAppendLayerStructure.fieldLength6 = numArray1[6];
            udtAppendLayerStructure.fieldLength7 = numArray1[7];
            udtAppendLayerStructure.fieldLength8 = numArray1[8];
            udtAppendLayerStructure.fieldLength9 = numArray1[9];
            udtAppendLayerStructure.fieldLength10 = numArray1[10];
            udtAppendLayerStructure.fieldLength11 = numArray1[11];
            udtAppendLayerStructure.fieldLength12 = numArray1[12];
            udtAppendLayerStructure.fieldLength13 = numArray1[13];
            udtAppendLayerStructure.fieldLength14 = numArray1[14];
            udtAppendLayerStructure.fieldLength15 = numArray1[15];
            udtAppendLayerStructure.fieldLength16 = numArray1[16];
            udtAppendLayerStructure.fieldLength17 = numArray1[17];
            udtAppendLayerStructure.fieldLength18 = numArray1[18];
            udtAppendLayerStructure.fieldLength19 = numArray1[19];
            udtAppendLayerStructure.fieldLength20 = numArray1[20];
            udtAppendLayerStructure.fieldLength21 = numArray1[21];
            udtAppendLayerStructure.fieldLength22 = numArray1[22];
            udtAppendLayerStructure.fieldLength23 = numArray1[23];
            udtAppendLayerStructure.fieldLength24 = numArray1[24];
            udtAppendLayerStructure.fieldLength25 = numArray1[25];
            udtAppendLayerStructure.fieldLength26 = numArray1[26];
            udtAppendLayerStructure.fieldLength27 = numArray1[27];
            udtAppendLayerStructure.fieldLength28 = numArray1[28];
            udtAppendLayerStructure.fieldLength29 = numArray1[29];
            udtAppendLayerStructure.fieldLength30 = numArray1[30];
            udtAppendLayerStructure.fieldLength31 = numArray1[31];
            udtAppendLayerStructure.fieldLength32 = numArray1[32];
            udtAppendLayerStructure.fieldLength33 = numArray1[33];
            udtAppendLayerStructure.fieldLength34 = numArray1[34];
            udtAppendLayerStructure.fieldLength35 = numArray1[35];
            udtAppendLayerStructure.fieldLength36 = numArray1[36];
            udtAppendLayerStructure.fieldLength37 = numArray1[37];
            udtAppendLayerStructure.fieldLength38 = numArray1[38];
            udtAppendLayerStructure.fieldLength39 = numArray1[39];
            udtAppendLayerStructure.fieldLength40 = numArray1[40];
            udtAppendLayerStructure.fieldLength41 = numArray1[41];
            udtAppendLayerStructure.fieldLength42 = numArray1[42];
            udtAppendLayerStructure.fieldLength43 = numArray1[43];
            udtAppendLayerStructure.fieldLength44 = numArray1[44];
            udtAppendLayerStructure.fieldLength45 = numArray1[45];
            udtAppendLayerStructure.fieldLength46 = numArray1[46];
            udtAppendLayerStructure.fieldLength47 = numArray1[47];
            udtAppendLayerStructure.fieldLength48 = numArray1[48];
            udtAppendLayerStructure.fieldLength49 = numArray1[49];
            udtAppendLayerStructure.fieldLength50 = numArray1[50];
            udtAppendLayerStructure.fieldLength51 = numArray1[51];
            udtAppendLayerStructure.fieldLength52 = numArray1[52];
            udtAppendLayerStructure.fieldLength53 = numArray1[53];
            udtAppendLayerStructure.fieldLength54 = numArray1[54];
            udtAppendLayerStructure.fieldLength55 = numArray1[55];
            udtAppendLayerStructure.fieldLength56 = numArray1[56];
            udtAppendLayerStructure.fieldLength57 = numArray1[57];
            udtAppendLayerStructure.fieldLength58 = numArray1[58];
            udtAppendLayerStructure.fieldLength59 = numArray1[59];
            udtAppendLayerStructure.fieldLength60 = numArray1[60];
            udtAppendLayerStructure.fieldLength61 = numArray1[61];
            udtAppendLayerStructure.fieldLength62 = numArray1[62];
            udtAppendLayerStructure.fieldLength63 = numArray1[63];
            udtAppendLayerStructure.fieldLength64 = numArray1[64];
            udtAppendLayerStructure.fieldLength65 = numArray1[65];
            udtAppendLayerStructure.fieldLength66 = numArray1[66];
            udtAppendLayerStructure.fieldLength67 = numArray1[67];
            udtAppendLayerStructure.fieldLength68 = numArray1[68];
            udtAppendLayerStructure.fieldLength69 = numArray1[69];
            udtAppendLayerStructure.fieldLength70 = numArray1[70];
            udtAppendLayerStructure.fieldLength71 = numArray1[71];
            udtAppendLayerStructure.fieldLength72 = numArray1[72];
            udtAppendLayerStructure.fieldLength73 = numArray1[73];
            udtAppendLayerStructure.fieldLength74 = numArray1[74];
            udtAppendLayerStructure.fieldLength75 = numArray1[75];
            udtAppendLayerStructure.fieldLength76 = numArray1[76];
            udtAppendLayerStructure.fieldLength77 = numArray1[77];
            udtAppendLayerStructure.fieldLength78 = numArray1[78];
            udtAppendLayerStructure.fieldLength79 = numArray1[79];
            udtAppendLayerStructure.fieldLength80 = numArray1[80];
            udtAppendLayerStructure.fieldLength81 = numArray1[81];
            udtAppendLayerStructure.fieldLength82 = numArray1[82];
            udtAppendLayerStructure.fieldLength83 = numArray1[83];
            udtAppendLayerStructure.fieldLength84 = numArray1[84];
            udtAppendLayerStructure.fieldLength85 = numArray1[85];
            udtAppendLayerStructure.fieldLength86 = numArray1[86];
            udtAppendLayerStructure.fieldLength87 = numArray1[87];
            udtAppendLayerStructure.fieldLength88 = numArray1[88];
            udtAppendLayerStructure.fieldLength89 = numArray1[89];
            udtAppendLayerStructure.fieldLength90 = numArray1[90];
            udtAppendLayerStructure.fieldLength91 = numArray1[91];
            udtAppendLayerStructure.fieldLength92 = numArray1[92];
            udtAppendLayerStructure.fieldLength93 = numArray1[93];
            udtAppendLayerStructure.fieldLength94 = numArray1[94];
            udtAppendLayerStructure.fieldLength95 = numArray1[95];
            udtAppendLayerStructure.fieldLength96 = numArray1[96];
            udtAppendLayerStructure.fieldLength97 = numArray1[97];
            udtAppendLayerStructure.fieldLength98 = numArray1[98];
            udtAppendLayerStructure.fieldLength99 = numArray1[99];
            // The size check runs on the lengths as passed, before the +1, and returns -1 as soon
            // as the running total exceeds 0xffc (4092). For example, lengths 4000 and 100 stop at
            // the second entry. This exit skips the engine call and leaves functionstatus
            // unchanged.
            foreach (short num3 in fieldLengths)
            {
                // The running total is a short, and the cast keeps the sum at 16 bits.
                num2 = (short) (num2 + num3);
                if (num2 > 0xffc)
                {
                    return -1;
                }
            }
            int size = Marshal.SizeOf(udtAppendLayerStructure);
            num = function43(0x2b, size, ref udtAppendLayerStructure);
            if (num == 0)
            {
                // As in the template overload, a success stores the new layer number and refreshes
                // that layer's variables before the status is recorded.
                this.layernumber = udtAppendLayerStructure.layerNumber;
                this.GetLayerVariables(this.layernumber);
            }
            this.functionstatus = num;
            return num;
        }
        
        /// <summary>
        /// Asks the engine where the two features cross. On status 0 the coordinates land in x and
        /// y, which GetPointFromIntersection reads next; on failure x and y keep whatever they held
        /// before.
        /// </summary>
        public int FindIntersection(int layerNumber1, int featureNumber1, int layerNumber2, int featureNumber2)
        {
            udtFindIntersection udtFindIntersectionStructure;
            int num = 0;
            udtFindIntersectionStructure.firstLayerNumber = layerNumber1;
            udtFindIntersectionStructure.firstFeatureNumber = featureNumber1;
            udtFindIntersectionStructure.secondLayerNumber = layerNumber2;
            udtFindIntersectionStructure.secondFeatureNumber = featureNumber2;
            // x and y are outputs; they are zeroed to complete the assignment the marshaling call
            // requires.
            udtFindIntersectionStructure.x = 0;
            udtFindIntersectionStructure.y = 0;
            int size = Marshal.SizeOf(udtFindIntersectionStructure);
            num = function44(0x2c, size, ref udtFindIntersectionStructure);
            if (num == 0)
            {
                this.x = udtFindIntersectionStructure.x;
                this.y = udtFindIntersectionStructure.y;
            }
            this.functionstatus = num;
            return num;
        }
        
        /// <summary>
        /// This method returns an X,Y location based on the intersection of two line features
        /// on the TM map window.
        /// </summary>
        /// <param name="layerNumber1">An integer representing the LayerNumber of the layer.</param>
        /// <param name="featureNumber1">The integer representation of the feature on layerNumber1</param>
        /// <param name="layerNumber2">An integer representing the LayerNumber of the 2nd layer.</param>
        /// <param name="featureNumber2">The integer representation of the feature remaining in the second layer</param>
        /// <param name="direction">A Direction that determines which line leaving the intersection is followed</param>
        /// <param name="distance">Distance along the chosen line, measured from the intersection</param>
        /// <returns>A MapPoint, or null when no point could be determined</returns>
        public MapPoint GetPointFromIntersection(int layerNumber1, int featureNumber1, int layerNumber2, int featureNumber2, Direction direction, int distance)
        {

            // al gathers every polyline piece of either feature that touches the intersection, and
            // winner ends up as the piece chosen for the requested direction.
            ArrayList al;
            EntityExtended lineEntity, winner;

            // Stays null unless the final GetPointAlongLine call succeeds, so a failed
            // intersection or point lookup returns null rather than throwing.
            MapPoint mapPoint = null;
            int myXValue;
            int myYValue;

            // Any exception in the steps below is rethrown as a TM4ClassException that carries the
            // original as its inner exception.
            try
            {

                lineEntity = new EntityExtended();
                winner = null;
                al = new ArrayList();

                //Intersection values
                int lastESBValue = 0, lastNSBValue = 0;
                // pX1 and pY1 hold the best far-end coordinate found so far. 0 means none has been
                // found yet, so the first qualifying piece seeds them.
                int pX1 = 0, pY1 = 0;
                int ySpan = 0, xSpan = 0;

                //Structure values
                udtENT entity1, entity2;

                //Local variables
                byte polyLine;
                // Only entities whose type byte equals the character 'P' are examined;
                // Convert.ToByte('P') gives that character's code as a byte.
                byte WorkingValue = System.Convert.ToByte('P');
                // One flag ends both entity walks. It becomes true once GetFirstEntity or
                // GetNextEntity reports a nonzero status.
                bool PolyLine1Done = false;

                // The return value is ignored; the outcome is read through FunctionStatus and from
                // the x and y fields that FindIntersection sets.
                FindIntersection(layerNumber1, featureNumber1, layerNumber2, featureNumber2);

                if (this.FunctionStatus == 0)
                {
                    // The intersection is copied into locals because this.x and this.y are also
                    // where GetPointAlongLine leaves its result at the end.
                    myXValue = this.x;
                    myYValue = this.y;


                    //Collect the polyline entities of the first line feature that begin or end
                    //at the intersection.

                    GetFirstEntity(layerNumber1, featureNumber1);
                    // If the first entity of the first feature cannot be read, the walk of that
                    // feature is skipped entirely.
                    if (this.FunctionStatus != 0)
                    {
                        PolyLine1Done = true;
                    }
                    else
                    {
                        // GetFirstEntity and GetNextEntity leave the current entity in the entity
                        // field, so it is copied before the next call replaces it.
                        entity1 = entity;
                        polyLine = entity1.entityType;
                        if (polyLine == WorkingValue)
                        {
                            // GetEntityStats fills x1, y1, x2, y2 and length for the piece. A
                            // piece qualifies only if its begin or end point equals the
                            // intersection exactly; there is no tolerance.
                            GetEntityStats(layerNumber1, entity1);
                            if (this.FunctionStatus == 0)
                            {
                                // Example: with the intersection at (500, 800), a piece from (500,
                                // 800) to (500, 300) qualifies, but one starting at (501, 800)
                                // does not.
                                if ((x1 == myXValue && y1 == myYValue) || (x2 == myXValue && y2 == myYValue))
                                {
                                    lineEntity = new EntityExtended();
                                    lineEntity.EntityInfo = entity1;
                                    lineEntity.LayerNumber = layerNumber1;
                                    // The length is stored as an int and used later to measure
                                    // from the piece's other end.
                                    lineEntity.Length = System.Convert.ToInt32(this.length);
                                    lineEntity.BeginPoint.X = x1;
                                    lineEntity.BeginPoint.Y = y1;
                                    lineEntity.EndPoint.X = x2;
                                    lineEntity.EndPoint.Y = y2;

                                    al.Add(lineEntity);
                                }
                            }
                        }
                    }

                    // Walks the remaining entities of the first feature until GetNextEntity
                    // reports a nonzero status. The body repeats the same test and record as the
                    // first entity.
                    while (PolyLine1Done == false)
                    {

                        // Only the layer number is passed, so which feature is walked depends on
                        // the GetFirstEntity call made just before this loop.
                        GetNextEntity(layerNumber1);
                        if (this.FunctionStatus == 0)
                        {
                            entity2 = entity;
                            polyLine = entity2.entityType;
                            if (polyLine == WorkingValue)
                            {
                                GetEntityStats(layerNumber1, entity2);
                                if (this.FunctionStatus == 0)
                                {
                                    if ((x1 == myXValue && y1 == myYValue) || (x2 == myXValue && y2 == myYValue))
                                    {
                                        lineEntity = new EntityExtended();
                                        lineEntity.EntityInfo = entity2;
                                        lineEntity.LayerNumber = layerNumber1;
                                        lineEntity.Length = System.Convert.ToInt32(this.length);
                                        lineEntity.BeginPoint.X = x1;
                                        lineEntity.BeginPoint.Y = y1;
                                        lineEntity.EndPoint.X = x2;
                                        lineEntity.EndPoint.Y = y2;

                                        al.Add(lineEntity);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any nonzero status ends the walk, whether it marks the end of the
                            // entities or an error.
                            PolyLine1Done = true;
                        }
                    }


                    //The same for the second line feature.


                    GetFirstEntity(layerNumber2, featureNumber2);
                    // Collects the second feature into the same list. Each piece keeps its own
                    // LayerNumber, so the final call uses the right layer whichever feature wins.
                    if (this.FunctionStatus != 0)
                    {
                        PolyLine1Done = true;
                    }
                    else
                    {
                        // The flag has to be reset here because the first walk always ends with it
                        // true; when the second feature's first entity fails, it stays true and
                        // the loop below is skipped.
                        PolyLine1Done = false;
                        entity1 = entity;
                        polyLine = entity1.entityType;
                        if (polyLine == WorkingValue)
                        {
                            GetEntityStats(layerNumber2, entity1);
                            if (this.FunctionStatus == 0)
                            {
                                if ((x1 == myXValue && y1 == myYValue) || (x2 == myXValue && y2 == myYValue))
                                {
                                    lineEntity = new EntityExtended();
                                    lineEntity.EntityInfo = entity1;
                                    lineEntity.LayerNumber = layerNumber2;
                                    lineEntity.Length = System.Convert.ToInt32(this.length);
                                    lineEntity.BeginPoint.X = x1;
                                    lineEntity.BeginPoint.Y = y1;
                                    lineEntity.EndPoint.X = x2;
                                    lineEntity.EndPoint.Y = y2;

                                    al.Add(lineEntity);
                                }
                            }
                        }
                    }

                    while (PolyLine1Done == false)
                    {

                        GetNextEntity(layerNumber2);
                        if (this.FunctionStatus == 0)
                        {
                            entity2 = entity;
                            polyLine = entity2.entityType;
                            if (polyLine == WorkingValue)
                            {
                                GetEntityStats(layerNumber2, entity2);
                                if (this.FunctionStatus == 0)
                                {
                                    if ((x1 == myXValue && y1 == myYValue) || (x2 == myXValue && y2 == myYValue))
                                    {
                                        lineEntity = new EntityExtended();
                                        lineEntity.EntityInfo = entity2;
                                        lineEntity.LayerNumber = layerNumber2;
                                        lineEntity.Length = System.Convert.ToInt32(this.length);
                                        lineEntity.BeginPoint.X = x1;
                                        lineEntity.BeginPoint.Y = y1;
                                        lineEntity.EndPoint.X = x2;
                                        lineEntity.EndPoint.Y = y2;

                                        al.Add(lineEntity);
                                    }
                                }
                            }
                        }
                        else
                        {
                            PolyLine1Done = true;
                        }
                    }


                    // Each collected piece is scored for the requested direction, in list order:
                    // the first feature's pieces come before the second's.
                    if (al != null && al.Count > 0)
                    {

                        foreach (EntityExtended tempEntity in al)
                        {

                            // A Direction value other than the four handled cases matches no case,
                            // so winner is left unchanged.
                            switch (direction)
                            {
                                #region TM_NORTH

                                case Direction.tmNorth:


                                    // Spans compare absolute coordinate values. A piece from (100,
                                    // 200) to (110, 260) has ySpan 60 and xSpan 10, so only north
                                    // and south consider it. A piece with equal spans is
                                    // considered for no direction.
                                    ySpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.Y) - System.Math.Abs(tempEntity.EndPoint.Y));

                                    xSpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.X) - System.Math.Abs(tempEntity.EndPoint.X));

                                    if (ySpan > xSpan)
                                    {
                                        // The far end is whichever end is not at the intersection.
                                        // FlipPoly is true when the intersection sits at the
                                        // piece's end point, which means the distance must later
                                        // be measured from the other end.
                                        if (tempEntity.BeginPoint.X == myXValue && tempEntity.BeginPoint.Y == myYValue)
                                        {
                                            lastNSBValue = tempEntity.EndPoint.Y; //This should be the N/S direction overshoot
                                            tempEntity.FlipPoly = false;
                                        }
                                        else
                                        {
                                            lastNSBValue = tempEntity.BeginPoint.Y; //This should be the N/S direction overshoot
                                            tempEntity.FlipPoly = true;
                                        }

                                        // Seeds pY1 from the first vertical candidate. Because 0
                                        // also marks "none yet", a candidate whose far end lies at
                                        // Y 0 reseeds it as well.
                                        if (pY1 == 0)
                                        {
                                            pY1 = lastNSBValue;
                                        }

                                        // North keeps the candidate with the smallest far-end Y,
                                        // and a tie goes to the later piece: far ends at Y 300 and
                                        // Y 250 pick the 250 piece.
                                        if (lastNSBValue <= pY1) //Only if the last NSB is LESS THAN OR EQUAL to what we already have
                                        {
                                            pY1 = lastNSBValue;
                                            winner = tempEntity;
                                        }


                                    }

                                    break;

                                #endregion

                                #region TM_EAST

                                case Direction.tmEast:


                                    ySpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.Y) - System.Math.Abs(tempEntity.EndPoint.Y));

                                    xSpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.X) - System.Math.Abs(tempEntity.EndPoint.X));

                                    // East considers only mostly horizontal pieces and keeps the
                                    // largest far-end X, with later pieces winning ties: far ends
                                    // at X 900 and X 950 pick the 950 piece.
                                    if (xSpan > ySpan)
                                    {
                                        if (tempEntity.BeginPoint.X == myXValue && tempEntity.BeginPoint.Y == myYValue)
                                        {
                                            lastESBValue = tempEntity.EndPoint.X; //This should be the E/W direction overshoot
                                            tempEntity.FlipPoly = false;
                                        }
                                        else
                                        {
                                            lastESBValue = tempEntity.BeginPoint.X; //This should be the E/W direction overshoot
                                            tempEntity.FlipPoly = true;
                                        }

                                        if (pX1 == 0)
                                        {
                                            pX1 = lastESBValue;
                                        }

                                        if (lastESBValue >= pX1) //Only if the last ESB is GREATER THAN OR EQUAL to what we already have
                                        {
                                            pX1 = lastESBValue;
                                            winner = tempEntity;
                                        }

                                    }

                                    break;

                                #endregion

                                #region TM_SOUTH

                                case Direction.tmSouth:


                                    ySpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.Y) - System.Math.Abs(tempEntity.EndPoint.Y));

                                    xSpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.X) - System.Math.Abs(tempEntity.EndPoint.X));



                                    // South applies the same vertical test as north but keeps the
                                    // largest far-end Y instead.
                                    if (ySpan > xSpan)
                                    {
                                        if (tempEntity.BeginPoint.X == myXValue && tempEntity.BeginPoint.Y == myYValue)
                                        {
                                            lastNSBValue = tempEntity.EndPoint.Y; //This should be the N/S direction overshoot
                                            tempEntity.FlipPoly = false;
                                        }
                                        else
                                        {
                                            lastNSBValue = tempEntity.BeginPoint.Y; //This should be the N/S direction overshoot
                                            tempEntity.FlipPoly = true;
                                        }

                                        if (pY1 == 0)
                                        {
                                            pY1 = lastNSBValue;
                                        }

                                        if (lastNSBValue >= pY1) //Only if the last NSB is GREATER THAN OR EQUAL to what we already have
                                        {
                                            pY1 = lastNSBValue;
                                            winner = tempEntity;
                                        }


                                    }

                                    break;

                                #endregion

                                #region TM_WEST

                                case Direction.tmWest:


                                    ySpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.Y) - System.Math.Abs(tempEntity.EndPoint.Y));

                                    xSpan = System.Math.Abs(System.Math.Abs(tempEntity.BeginPoint.X) - System.Math.Abs(tempEntity.EndPoint.X));

                                    // West applies the same horizontal test as east but keeps the
                                    // smallest far-end X instead.
                                    if (xSpan > ySpan)
                                    {
                                        if (tempEntity.BeginPoint.X == myXValue && tempEntity.BeginPoint.Y == myYValue)
                                        {
                                            lastESBValue = tempEntity.EndPoint.X; //This should be the E/W direction overshoot
                                            tempEntity.FlipPoly = false;
                                        }
                                        else
                                        {
                                            lastESBValue = tempEntity.BeginPoint.X; //This should be the E/W direction overshoot
                                            tempEntity.FlipPoly = true;
                                        }

                                        if (pX1 == 0)
                                        {
                                            pX1 = lastESBValue;
                                        }

                                        if (lastESBValue <= pX1) //Only if the last ESB is LESS THAN OR EQUAL to what we already have
                                        {
                                            pX1 = lastESBValue;
                                            winner = tempEntity;
                                        }


                                    }

                                    break;

                                #endregion

                            }

                        }

                    }


                    if (winner != null)
                    {
                        // GetPointAlongLine measures from the piece's begin point. When the
                        // intersection is at the end point, the distance is mirrored: a length of
                        // 500 and a distance of 120 become 380.
                        if (winner.FlipPoly == true)
                        {
                            distance = winner.Length - distance;
                        }

                        // The result comes back in x and y and is read only when the status is 0;
                        // the last argument is always passed as 0.
                        GetPointAlongLine(winner.LayerNumber, winner.EntityInfo, distance, 0);
                        if (this.FunctionStatus == 0)
                        {
                            mapPoint = new MapPoint();
                            mapPoint.X = this.x;
                            mapPoint.Y = this.y;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The message text is fixed, and the cause stays available in the inner exception.
                TM4ClassException tmc = new TM4ClassException("Error Getting Point From Intersection", ex);
                throw tmc;
            }

            return mapPoint;
        }
        
        /// <summary>
        /// Deletes an entity from a layer.
        /// </summary>
        /// <param name="layerNumber">LayerNumber of the layer that contains the line feature</param>
        /// <param name="entityNumber">The EntityNumber of the line feature</param>
        /// <returns>Integer denoting if the function executed successfully</returns>
        public int DeleteEntity(int layerNumber, double entityNumber)
        {
            // Declared without an initializer, so both fields must be set before marshaling. The
            // entity number is a double, the same type as udtENT.entityNumber, so a value read
            // from an entity can be passed unchanged.
            dllFunctions.udtDeleteEntity udtDeleteEntityStructure;
            int num = 0;
            udtDeleteEntityStructure.layerNumber = layerNumber;
            udtDeleteEntityStructure.entityNumber = entityNumber;
            int size = Marshal.SizeOf(udtDeleteEntityStructure);
            // The status goes to both functionstatus and the return value; no other field is
            // updated.
            num = function42(0x2a, size, ref udtDeleteEntityStructure);
            this.functionstatus = num;

            return num;
        }

        /// <summary>
        /// This method is dependant on several other overriden public methods to be successfull.
        /// </summary>
        /// <param name="layerToSearch">An integer value of the layer that you are looking for a feature in</param>
        /// <param name="featureToFind">An integer value of the feature you are seeking.</param>
        /// <param name="fieldToReturn">An integer value representing the position of the field to return</param>
        /// <returns></returns>
        public int GetFieldValue(int layerToSearch, int featureToFind, int fieldToReturn)
        {
            // This local shares the field's name and hides it, so the status stored here never
            // reaches this.functionstatus.
            int functionstatus = 0;

            // Fields in featurerecord are separated by character code 11, the ASCII vertical tab.
            char[] sep = new char[1] { ((char)11) };
            string[] elements = null;

            functionstatus = this.GetFeatureInfo(0, layerToSearch, featureToFind);

            if (functionstatus == 0)
            {
                // fieldToReturn is a zero-based position: for the record "A\vB\vC", 1 gives "B". A
                // position past the last element throws IndexOutOfRangeException, which is not
                // caught here.
                elements = this.featurerecord.Split(sep);
                this.fieldvalue = elements[fieldToReturn];
                return 0;
            }
            else
            {
                // Any failure of GetFeatureInfo comes back as 1, not as the actual status code.
                return 1;
            }

        }

        /// <summary>
        /// A method to delete a layer out of the system.  This layer is specificed with an integer value.
        /// </summary>
        /// <param name="layerToDelete">Integer representation of the layerNumber value</param>
        /// <returns>Integer representation of whether function ran correctly</returns>
        public int DeleteLayer(int layerToDelete)
        {
            // default(...) zeroes the structure. The layer is deleted by number, and the status is
            // both stored and returned.
            dllFunctions.udtDeleteLayer udtDeleteLayerStructure = default(dllFunctions.udtDeleteLayer);
            int num = 0;
            udtDeleteLayerStructure.layerToDelete = layerToDelete;
            udtDeleteLayerStructure.futureUse = 0;
            int size = Marshal.SizeOf(udtDeleteLayerStructure);
            num = function47(0x2f, size, ref udtDeleteLayerStructure);
            this.functionstatus = num;
            return num;
        }
        
        /// <summary>
        /// A method to delete a layer out of the system.  This layer is specificed with a string value.
        /// </summary>
        /// <param name="layerToDelete">String value of layer</param>
        /// <returns>Integer representation of whether function ran correctly</returns>
        public int DeleteLayer(string layerToDelete)
        {
            dllFunctions.udtDeleteLayer udtDeleteLayerStructure = default(dllFunctions.udtDeleteLayer);
            int num = 0;

            // A null name returns 1 and sets functionstatus to 1 without calling the engine.
            if (layerToDelete != null)
            {
                // The return value is overwritten below. Success is judged from functionstatus,
                // and the number to delete is read from layernumber, both after this call.
                num = this.GetLayerNumber(layerToDelete);

                if (this.functionstatus == 0)
                {

                    udtDeleteLayerStructure.layerToDelete = this.layernumber;
                    udtDeleteLayerStructure.futureUse = 0;
                    int size = Marshal.SizeOf(udtDeleteLayerStructure);
                    num = function47(0x2f, size, ref udtDeleteLayerStructure);
                    this.functionstatus = num;

                }
                else
                {
                    // When the name cannot be resolved, the method resets functionstatus to 0 and
                    // returns 0 without deleting anything, so callers see the same result as a
                    // successful delete.
                    this.functionstatus = 0;
                    return 0;
                }
            }
            else
            {
                this.functionstatus = 1;
                return 1;
            }

            return num;
        }

        /// <summary>
        /// A a legacy method to retrieve feature records from the underlying library.  We dont like how this method functions, so it is a tad complex by modern standards.
        /// Results in a string array -> any further manipulation from here must be done by hand.
        /// 
        /// </summary>
        /// <param name="layerToSearch">An integer value represening the layer to search</param>
        /// <param name="featureToReturn">An integer value representing the featurenumber of the feature you are interested in.</param>
        /// <returns></returns>
        public string[] GetAllFields(int layerToSearch, int featureToReturn)
        {
            int intReturn = 0;
            string[] returnArray = null;
            char[] sep = new char[1] { ((char)11) };

            // GetFeatureInfo's return value decides the outcome; on success the record text is
            // read from featurerecord and the split count from fieldcount.
            intReturn = this.GetFeatureInfo(0, layerToSearch, featureToReturn);

            if (intReturn == 0)
            {
                // The final character of the record is dropped before splitting, so a trailing
                // separator does not produce an extra empty field. An empty record makes Substring
                // throw ArgumentOutOfRangeException.
                string featureRecordStripped = this.featurerecord.Substring(0, this.featurerecord.Length - 1);
                // Splitting stops at fieldcount parts, so any further separators stay inside the
                // last element: with fieldcount 2, "A\vB\vC" gives "A" and "B\vC".
                returnArray = featureRecordStripped.Split(sep, this.fieldcount);
                return returnArray;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// This method returns the field names of a layer, in field order.
        /// </summary>
        /// <param name="layerToSearch">An integer reference to the layer to read</param>
        /// <returns>An array of field names, or null when the layer header could not be read</returns>
        public string[] GetAllFieldNames(int layerToSearch)
        {

            string fieldNames = "";
            string[] fieldNameArray = null;
            char[] sep = new char[1] { ((char)11) };

                          
            // The field count used below comes from this header read, and its status decides
            // whether any names are collected.
            this.GetLayerHeader(layerToSearch);

            if (this.functionstatus == 0)
            {
                // Captured once, so the loop bound and the split count stay the same even if later
                // calls change fieldcount.
                int intOfFieldCount = this.fieldcount;
                for (int i = 0; i < intOfFieldCount; i++)
                {
                    // GetFieldDefinitions leaves the name of field i in fieldname. A field whose
                    // definition read fails is skipped, which shortens the list and moves later
                    // names to earlier positions.
                    this.GetFieldDefinitions(layerToSearch, i);
                    if (this.functionstatus == 0)
                    {
                        if (i == intOfFieldCount -1)
                        {
                            //No need to append the separator to the last item in the list!
                            fieldNames += this.fieldname;
                        }
                        else
                        {
                            fieldNames += this.fieldname + (((char)11).ToString());
                        }
                    }
                }
                // The names are joined with vertical tabs and split again into at most fieldcount
                // parts, so "ID" and "NAME" become "ID\vNAME" and then two elements. A layer with
                // no fields gives an empty array, because a count of 0 returns no parts.
                fieldNameArray = fieldNames.Split(sep, intOfFieldCount);
            }
            // fieldNameArray is still null here only when the header read failed.
            if (fieldNameArray != null)
            {
                return fieldNameArray;
            }
            return null;
        }

        /// <summary>
        /// This method is dependant on several other overriden public methods to be successfull.  This method will work as expected
        /// </summary>
        /// <param name="layerToSearch">An integer value of the layer that you are looking for a feature in</param>
        /// <param name="featureToFind">An integer value of the feature you are seeking.</param>
        /// <param name="fieldToReturn">a string value representing the field that is being searched for (i.e. "OFFREF")</param>
        /// <returns></returns>
        public int GetFieldValue(int layerToSearch, int featureToFind, string fieldToReturn)
        {
            int functionstatus = 0;

            string[] elements = null;
            char[] sep = new char[1] { ((char)11) };
            int i = 0;

            functionstatus = this.GetFeatureInfo(0, layerToSearch, featureToFind);

            if (functionstatus == 0)
            {
                // Splits into at most 200 parts, so a record with more fields keeps the remainder
                // in element 199.
                elements = this.featurerecord.Split(sep, 200);

                // Names are looked up one by one through GetFieldDefinitions, so the cost grows
                // with the field's position. The first exact, case-sensitive match wins.
                for (; i < this.fieldcount; i++)
                {
                    // If the definition read fails for one field, that field is skipped and the
                    // search continues.
                    functionstatus = this.GetFieldDefinitions(layerToSearch, i);
                    if (functionstatus == 0)
                    {
                        if (this.fieldname == fieldToReturn)
                        {
                            // The field's position in the definitions is used to index the split
                            // record, which assumes both follow the same order.
                            this.fieldvalue = elements[i];
                            return 0;
                        }
                    }
                }

            }
            // 1 covers both a failed record read and a name that was not found.
            return 1;

        }


        /// <summary>
        /// A method to return an enum that expresses the availability of a TerraMap libary for use.  This function will return an enumerated 
        /// value expressing that the interpreter is already in use.
        /// </summary>
        /// <returns>MapStatus value</returns>
        public MapStatus DetermineMapStatus()
        {
            try
            {
                // Probes the engine with a layer-name lookup and maps the resulting status
                // straight to MapStatus.
                bool retry = true;
                int reTryCounter = 0;

                dllFunctions.udtLayerNameNumber udtLayerNameNumberStructure;
                udtLayerNameNumberStructure = default(dllFunctions.udtLayerNameNumber);
                // The lookup uses a made-up name; only the status is used, never the returned
                // layer number.
                udtLayerNameNumberStructure.layerName = "NonExistantLayerNamez";
                udtLayerNameNumberStructure.layerNumber = -1;


                while (retry)
                {
                    retry = false;

                    int size = Marshal.SizeOf(udtLayerNameNumberStructure);
                    // Code 2 goes to function2, the same code-to-name pairing the other wrappers
                    // use.
                    int num = function2(2, size, ref udtLayerNameNumberStructure);

                    // Statuses -5 and -3 are retried after a one-second pause, up to three
                    // attempts in all: three -5 results wait two seconds and then return
                    // (MapStatus)-5.
                    if (num == -5 || num == -3)
                    {
                        reTryCounter++;
                        if (reTryCounter < 3)
                        {
                            System.Threading.Thread.Sleep(1000); //Pause for 1 second
                            retry = true;
                        }
                    }

                    if (!retry)
                    {
                        // Any other status, 0 included, returns at once. The value is cast, so a
                        // status with no matching MapStatus member still comes back as that
                        // number.
                        return (MapStatus)num;
                    }


                }

            }
            catch
            {
                // Any exception raised while probing yields MapStatus.Unknown.
                return MapStatus.Unknown; 
            }


            return MapStatus.Unknown;
        }

        /// <summary>
        /// A Structure in which to hold an AVL Item for travel
        /// </summary>
        private struct udtAVLItem : ICloneable
        {
            /// <summary>
            /// AVL Messages
            /// </summary>
            public char recordType;
            /// <summary>
            /// AVL Messages
            /// </summary>
            public char ageOfUnit;
            /// <summary>
            /// AVL Messages
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string unitID;
            /// <summary>
            /// With no StructLayout attribute this struct is sequential with the Ansi character
            /// set, so each char is one byte. unitID spans bytes 2 to 11, longitude starts at 12,
            /// latitude at 16 and unitColor at 20, and the icon and note buffers bring the total to
            /// 256 bytes.
            /// </summary>
            public int longitude; // maColRsl
            public int latitude;  // maRowRsl
            public int unitColor; // Windows color format
            /// <summary>
            /// ByValTStr buffers are inline fixed-length character arrays; a longer string is cut
            /// to fit, leaving room for a terminating null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x10)]
            public string unitIcon;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0xd8)]
            public string note;

            #region ICloneable Members

            /// <summary>
            /// Clone returns a boxed copy. The struct holds only value fields and strings, so the
            /// result matches a plain struct assignment.
            /// </summary>
            public object Clone()
            {
                dllFunctions.udtAVLItem item = new dllFunctions.udtAVLItem();
                item.ageOfUnit = this.ageOfUnit;
                item.latitude = this.latitude;
                item.longitude = this.longitude;
                item.note = this.note;
                item.recordType = this.recordType;
                item.unitColor = this.unitColor;
                item.unitIcon = this.unitIcon;
                item.unitID = this.unitID;
                return item;
            }

            #endregion
        }

        /// <summary>
        /// Laid out like udtAVLItem: two single-byte chars, unitID in bytes 2 to 11, and unitColor
        /// at 12. The text buffers fill bytes 16 to 239, which puts x at offset 240 and y at 244,
        /// for 248 bytes in total.
        /// </summary>
        private struct udtUnitStatusItem : ICloneable
        {
            public char recordType;
            public char unused;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string unitID;
            public int unitColor; // Windows color format
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
            public string locationText;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
            public string commentText;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string statusText;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string unitIcon; // The part after the \
            public int x;
            public int y;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtUnitStatusItem item = new dllFunctions.udtUnitStatusItem();

                item.commentText = this.commentText;
                item.locationText = this.locationText;
                item.recordType = this.recordType;
                item.statusText = this.statusText;
                item.unitColor = this.unitColor;
                item.unitIcon = this.unitIcon;
                item.unitID = this.unitID;
                item.unused = this.unused;
                item.x = this.x;
                item.y = this.y;

                return item;

            }
            #endregion
        }

        /// <summary>
        /// A 32-byte name buffer followed by an int at offset 32, 36 bytes in all. The probe name
        /// used by DetermineMapStatus is 21 characters long, so it fits within the 31 usable
        /// characters.
        /// </summary>
        private struct udtLayerNameNumber : ICloneable
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string layerName;
            public int layerNumber;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtLayerNameNumber item = new dllFunctions.udtLayerNameNumber();

                item.layerName = this.layerName;
                item.layerNumber = this.layerNumber;

                return item;
            }

            #endregion
        }

        /// <summary>
        /// A feature record as the map reads it: its ANSI bytes, nulls between fields included,
        /// cut to leave one terminating null and padded with nulls to the record buffer's size.
        /// </summary>
        private static byte[] ToRecordBuffer(string record, int size)
        {
            byte[] buffer = new byte[size];
            byte[] text = System.Text.Encoding.Default.GetBytes(record == null ? "" : record);

            Array.Copy(text, buffer, Math.Min(text.Length, size - 1));
            return buffer;
        }

        /// <summary>
        /// The text of a record buffer the map filled, up to its first null.
        /// </summary>
        private static string FromRecordBuffer(byte[] buffer)
        {
            int length = Array.IndexOf(buffer, (byte)0);

            return System.Text.Encoding.Default.GetString(buffer, 0, length < 0 ? buffer.Length : length);
        }

        /// <summary>
        /// Five ints take the first 20 bytes and the record buffer adds 0xfec more, so the
        /// structure is 0x1000 bytes in total.
        /// </summary>
        private struct udtFeatureInfo : ICloneable
        {
            public int flags;
            public int layerNumber;
            public int indexNumber;
            public int featureNumber;
            public int fieldCount;
            /// <summary>
            /// Held as bytes (see ToRecordBuffer), so the nulls between fields reach the map under
            /// every runtime; Mono cuts a ByValTStr string at its first null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = RecordSize)]
            public byte[] featureRecord;
            public const int RecordSize = 0xfec;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtFeatureInfo item = new dllFunctions.udtFeatureInfo();

                item.featureNumber = this.featureNumber;
                item.featureRecord = this.featureRecord;
                item.fieldCount = this.fieldCount;
                item.flags = this.flags;
                item.indexNumber = this.indexNumber;
                item.layerNumber = this.layerNumber;

                return item;

            }

            #endregion
        }

        /// <summary>
        /// A single 256-character buffer, so a command can hold at most 255 characters before it is
        /// cut.
        /// </summary>
        private struct udtTMCommand : ICloneable
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x100)]
            public string cmd;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtTMCommand item = new dllFunctions.udtTMCommand();
                item.cmd = this.cmd;
                return item;
            }

            #endregion
        }

        /// <summary>
        /// Six ints in the order layer, feature, west, north, east, south; that order is the order
        /// the engine sees.
        /// </summary>
        private struct udtFeatureExtents : ICloneable
        {
            public int layerNumber;
            public int featureNumber;
            public int west;
            public int north;
            public int east;
            public int south;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtFeatureExtents item = new dllFunctions.udtFeatureExtents();
                item.east = this.east;
                item.featureNumber = this.featureNumber;
                item.layerNumber = this.layerNumber;
                item.north = this.north;
                item.south = this.south;
                item.west = this.west;

                return item;
            }

            #endregion
        }

        /// <summary>
        /// layerNumber is followed by the 0x2a0 and 0x34 text buffers, which puts indexCount at
        /// byte 0x2d8. The four shorts at the end bring the size to 744 bytes, and fieldCount here
        /// is only 16 bits wide.
        /// </summary>
        private struct udtLayerHeader : ICloneable
        {
            public int layerNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x2a0)]
            public string misc;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x34)]
            public string label;
            public int indexCount;
            public int featureCount;
            public short recordLength;
            public short fieldCount;
            public short unused;
            public short keyFieldCount;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtLayerHeader item = new dllFunctions.udtLayerHeader();
                item.featureCount = this.featureCount;
                item.fieldCount = this.fieldCount;
                item.indexCount = this.indexCount;
                item.keyFieldCount = this.keyFieldCount;
                item.label = this.label;
                item.layerNumber = this.layerNumber;
                item.misc = this.misc;
                item.recordLength = this.recordLength;
                item.unused = this.unused;

                return item;
            }

            #endregion
        }

        /// <summary>
        /// Pack = 4 and ByValArray place the ten feature numbers inline after the four ints, 56
        /// bytes in all. Only the first areasReturned entries come from the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtAreasAtPoint : ICloneable
        {
            public int layerNumber;
            public int x;
            public int y;
            public int areasReturned;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] featureNumbers;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtAreasAtPoint item = new dllFunctions.udtAreasAtPoint();
                item.areasReturned = this.areasReturned;
                // This copies the array reference, so the clone and the original share one
                // featureNumbers array, and changing an element through either one shows in both.
                item.featureNumbers = this.featureNumbers;
                item.layerNumber = this.layerNumber;
                item.x = this.x;
                item.y = this.y;
                return item;
            }

            #endregion
        }

        /// <summary>
        /// Ten ints followed by a 128-character directory buffer make 168 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct udtLayerVariables : ICloneable
        {
            public int action;
            public int layerNumber;
            public int structureSize;
            public int isLoaded;
            public int isLocked;
            public int isModified;
            public int isVisible;
            public int symbolVisible;
            public int polylineVisible;
            public int areaVisible;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x80)]
            public string dataDirectory;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtLayerVariables item = new dllFunctions.udtLayerVariables();

                item.action = this.action;
                item.areaVisible = this.areaVisible;
                item.dataDirectory = this.dataDirectory;
                item.isLoaded = this.isLoaded;
                item.isLocked = this.isLocked;
                item.isModified = this.isModified;
                item.isVisible = this.isVisible;
                item.layerNumber = this.layerNumber;
                item.polylineVisible = this.polylineVisible;
                item.structureSize = this.structureSize;
                item.symbolVisible = this.symbolVisible;

                return item;
            }

            #endregion
        }


        /// <summary>
        /// entityType is at byte 0, the three-byte unused buffer fills bytes 1 to 3, entitySize is
        /// at 4, the two doubles at 8 and 16, and featureNumber at 24. Pack = 4 keeps the total at
        /// 28 bytes; the default packing would pad it to 32.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct udtENT : ICloneable
        {
            /// <summary>
            /// GetPointFromIntersection compares this byte with the character 'P' to decide which
            /// entities are polyline pieces.
            /// </summary>
            public byte entityType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string unused;
            public int entitySize;
            /// <summary>
            /// A double, like the entity number DeleteEntity accepts, so the value can be passed
            /// between them without conversion.
            /// </summary>
            public double entityNumber;
            public double nextEntityNumber;
            public int featureNumber;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtENT item = new dllFunctions.udtENT();
                item.entityNumber = this.entityNumber;
                item.entitySize = this.entitySize;
                item.entityType = this.entityType;
                item.featureNumber = this.featureNumber;
                item.nextEntityNumber = this.nextEntityNumber;
                item.unused = this.unused;
                return item;
            }

            #endregion
        }

        /// <summary>
        /// Two 16-bit coordinates, four bytes in total, so each coordinate is limited to the short
        /// range of -32768 to 32767.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct udtShortPoints : ICloneable
        {
            public short x;
            public short y;

            #region ICloneable Members

            public object Clone()
            {
                dllFunctions.udtShortPoints item = new dllFunctions.udtShortPoints();
                item.x = this.x;
                item.y = this.y;
                return item;
            }
            #endregion
        }
    }
}
