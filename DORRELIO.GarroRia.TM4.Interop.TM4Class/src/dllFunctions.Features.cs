/*
 * Wraps one native library call per method so scripts can read layer settings and field
 * definitions, let the user pick a map point, draw or reverse an entity, get entity statistics,
 * read or write feature form values, and create features with symbols, labels, raster images and
 * links. Every method follows the same path. It fills a parameter struct, measures it with
 * Marshal.SizeOf, and passes the function code, that size and the struct by reference to the
 * matching native entry point. Only when the call returns 0 does it copy output fields into this
 * instance. Every method stores the status in functionstatus, so results from an earlier
 * successful call stay in place when a later call fails.
 */
using System;

using System.Runtime.InteropServices;

namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
    public partial class dllFunctions
    {
        //-----------------------------------------------------------------------
        // Methods
        //-----------------------------------------------------------------------

        #region [General Methods]
        /// <summary>
        /// GetLayerVariables Method.
        /// 
        /// This method calls the TM4 function '22* Get Layer Attributes' .
        /// </summary>
        public int GetLayerVariables(int layerNumber)
        {
            // Only layerNumber is set on input; all other members of the block stay at their
            // defaults until the native call fills them.
            udtLayerAttributes passedParameters = new udtLayerAttributes();
            int returnStatus = 0;

            passedParameters.layerNumber = layerNumber;
            // Marshal.SizeOf gives the struct's unmanaged size, so the native side receives a size
            // that matches the marshalled layout. Changing the struct's fields or their
            // marshalling attributes changes this number.
            int parameterBlockSize = Marshal.SizeOf(passedParameters);

            // The struct goes by reference, so the values the native call writes into it are
            // visible in passedParameters when the call returns.
            returnStatus = function22(22, parameterBlockSize, ref passedParameters);
            // A non-zero status skips every copy below. The layer fields then keep whatever an
            // earlier call left in them, and callers should check the return value or
            // functionstatus before reading them.
            if (returnStatus == 0)
            {
                this.layernumber = passedParameters.layerNumber;
                this.layername = passedParameters.layerName;
                this.layerfilename = passedParameters.fileName;
                this.colorcodingfield = passedParameters.colorCodingField;
                this.colorcodingtype = passedParameters.colorCodingType;
                this.colorcodingcount = passedParameters.colorCodingCount;
                // The thirty flat colorCoding0 to colorCoding29 members are copied into indexes 0
                // to 29. The colorcoding array must therefore hold at least 30 entries, or this
                // block throws IndexOutOfRangeException partway through and leaves the fields only
                // partly updated.
                this.colorcoding[0] = passedParameters.colorCoding0;
                this.colorcoding[1] = passedParameters.colorCoding1;
                this.colorcoding[2] = passedParameters.colorCoding2;
                this.colorcoding[3] = passedParameters.colorCoding3;
                this.colorcoding[4] = passedParameters.colorCoding4;
                this.colorcoding[5] = passedParameters.colorCoding5;
                this.colorcoding[6] = passedParameters.colorCoding6;
                this.colorcoding[7] = passedParameters.colorCoding7;
                this.colorcoding[8] = passedParameters.colorCoding8;
                this.colorcoding[9] = passedParameters.colorCoding9;
                this.colorcoding[10] = passedParameters.colorCoding10;
                this.colorcoding[11] = passedParameters.colorCoding11;
                this.colorcoding[12] = passedParameters.colorCoding12;
                this.colorcoding[13] = passedParameters.colorCoding13;
                this.colorcoding[14] = passedParameters.colorCoding14;
                this.colorcoding[15] = passedParameters.colorCoding15;
                this.colorcoding[16] = passedParameters.colorCoding16;
                this.colorcoding[17] = passedParameters.colorCoding17;
                this.colorcoding[18] = passedParameters.colorCoding18;
                this.colorcoding[19] = passedParameters.colorCoding19;
                this.colorcoding[20] = passedParameters.colorCoding20;
                this.colorcoding[21] = passedParameters.colorCoding21;
                this.colorcoding[22] = passedParameters.colorCoding22;
                this.colorcoding[23] = passedParameters.colorCoding23;
                this.colorcoding[24] = passedParameters.colorCoding24;
                this.colorcoding[25] = passedParameters.colorCoding25;
                this.colorcoding[26] = passedParameters.colorCoding26;
                this.colorcoding[27] = passedParameters.colorCoding27;
                this.colorcoding[28] = passedParameters.colorCoding28;
                this.colorcoding[29] = passedParameters.colorCoding29;
                this.linecolor = passedParameters.lineColor;
                this.textcolor = passedParameters.textColor;
                this.fillcolor = passedParameters.fillColor;
                this.flags = passedParameters.flags;
                this.visibility = passedParameters.visibility;
                this.minimumdisplayscale = passedParameters.minimumDisplayScale;
                this.maximumdisplayscale = passedParameters.maximumDisplayScale;
                this.autolabel = passedParameters.autoLabel;
                this.minimumautolabelscale = passedParameters.minimumAutolabelScale;
                this.maximumautolabelscale = passedParameters.maximumAutolabelScale;
                this.autolabelsize = passedParameters.autolabeLSize;
                this.linewidth = passedParameters.lineWidth;
                this.linestyle = passedParameters.lineStyle;
                this.symboltype = passedParameters.symbolType;
                this.requiredstoragetype = passedParameters.requiredStorageType;
                this.usegloballink = passedParameters.useGlobalLink;
                this.globallink = passedParameters.globalLink;
            }
            // The status is recorded on both success and failure, so functionstatus always
            // reflects this call.
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        /// <summary>
        /// GetFieldDefinitions Method.
        /// 
        /// This method calls the TM4 function '23* Get Field Definitions'.
        /// </summary>
        public int GetFieldDefinitions(int layerNumber, int fieldNumber)
        {
            // The layer and field number select the definition, and the output members are cleared
            // before the call so nothing left from construction is sent in.
            udtFieldDefinition passedParameters = new udtFieldDefinition();
            int returnStatus = 0;

            passedParameters.layerNumber = layerNumber;
            passedParameters.fieldNumber = fieldNumber;
            passedParameters.fieldName = "";
            passedParameters.fieldType = 0;
            passedParameters.fieldOffset = 0;
            passedParameters.fieldLength = 0;
            passedParameters.fieldFlags = 0;
            passedParameters.futureUse = "";
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            // On success, name, type, offset, length and flags are copied into the instance;
            // futureUse is sent but never read back.
            returnStatus = function23(23, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                this.fieldname = passedParameters.fieldName;
                this.fieldtype = passedParameters.fieldType;
                this.fieldoffset = passedParameters.fieldOffset;
                this.fieldlength = passedParameters.fieldLength;
                this.fieldflags = passedParameters.fieldFlags;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        public int PickMapPoint(int cursor, bool SnapsOn, string instructions)
        {
            // The picked point comes back in x and y, which are zeroed first and copied to this.x
            // and this.y only on success.
            udtUserPickPoint passedParameters = new udtUserPickPoint();
            int returnStatus = 0;
            passedParameters.x = 0;
            passedParameters.y = 0;
            passedParameters.flags = 0;
            // Snapping is expressed by the flags value alone: SnapsOn true leaves flags at 0, and
            // SnapsOn false sets flags to 1.
            if (!SnapsOn) { passedParameters.flags = 1; }
            passedParameters.cursor = cursor;
            passedParameters.instructions = instructions;
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            // The cursor value and the instructions text are passed through unchanged.
            returnStatus = function25(25, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                this.x = passedParameters.x;
                this.y = passedParameters.y;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        public int DrawEntity(int layerNumber, int colorType, int fillType)
        {
            // No output is read back here. Only the status is returned and stored.
            udtDrawEntity passedParameters = new udtDrawEntity();
            int returnStatus = 0;
            // The entity drawn is whatever this.entity holds when the call is made, not a
            // parameter. That field must be set before DrawEntity is called, or the previous or
            // default entity is sent.
            passedParameters.entityInfo = this.entity;
            passedParameters.color = colorType;
            passedParameters.fill = fillType;
            passedParameters.layerNumber = layerNumber;

            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function26(26, parameterBlockSize, ref passedParameters);
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        public int ReversePolyline(int layerNumber, udtENT entityInfo)
        {
            // Unlike DrawEntity, this method takes the entity as an argument and leaves
            // this.entity untouched. It copies no output back.
            udtReversePolyline passedParameters = new udtReversePolyline();
            int returnStatus = 0;
            passedParameters.layerNumber = layerNumber;
            passedParameters.EntityInfo = entityInfo;
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function27(27, parameterBlockSize, ref passedParameters);
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        /// <summary>
        /// GetEntityStats Method.
        /// 
        /// This method calls the TM4 function '29* Get Entity Statistics' .
        /// </summary>
        public int GetEntityStats(int layerNumber, udtENT entityInfo)
        {
            // The entity to measure comes from the arguments. Every output member is zeroed before
            // the call so the block starts from known values.
            udtEntityStats passedParameters = new udtEntityStats();
            int returnStatus = 0;

            passedParameters.layerNumber = layerNumber;
            passedParameters.entityInfo = entityInfo;
            passedParameters.west = 0;
            passedParameters.north = 0;
            passedParameters.east = 0;
            passedParameters.south = 0;
            passedParameters.x1 = 0;
            passedParameters.y1 = 0;
            passedParameters.x2 = 0;
            passedParameters.y2 = 0;
            passedParameters.length = 0;
            passedParameters.area = 0;
            passedParameters.x3 = 0;
            passedParameters.y3 = 0;
            // The future member is filled with eight spaces rather than left unset, and it is
            // never read back.
            passedParameters.future = "        ";
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function29(29, parameterBlockSize, ref passedParameters);
            // On success, the bounding values west, north, east and south, the three coordinate
            // pairs x1/y1, x2/y2 and x3/y3, and length and area are copied to same-named instance
            // fields. On failure, those fields keep their earlier values.
            if (returnStatus == 0)
            {
                this.west = passedParameters.west;
                this.north = passedParameters.north;
                this.east = passedParameters.east;
                this.south = passedParameters.south;
                this.x1 = passedParameters.x1;
                this.y1 = passedParameters.y1;
                this.x2 = passedParameters.x2;
                this.y2 = passedParameters.y2;
                this.length = passedParameters.length;
                this.area = passedParameters.area;
                this.x3 = passedParameters.x3;
                this.y3 = passedParameters.y3;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        /// <summary>
        /// GetFormValue Method.
        /// 
        /// This method calls the TM4 function '31* Update Feature Form' .
        /// </summary>
        public string GetFormValue(int fieldNumber)
        {
            // Both GetFormValue overloads and both SetFormValue overloads use the same native
            // function with the same struct and differ only in actionType and in how the field is
            // identified.
            udtUpdateFeatureForm passedParameters = new udtUpdateFeatureForm();
            int returnStatus = 0;
            // actionType 0 is used by both GetFormValue overloads and actionType 1 by both
            // SetFormValue overloads.
            passedParameters.actionType = 0;
            // With lookup by number, fieldName is blanked and fieldNumber carries the index.
            passedParameters.fieldName = "";
            passedParameters.fieldNumber = fieldNumber;
            passedParameters.fieldValue = "";
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function31(31, parameterBlockSize, ref passedParameters);
            // On success, the value is both cached in featureformvalue and returned.
            if (returnStatus == 0)
            {
                this.featureformvalue = passedParameters.fieldValue;
                this.functionstatus = returnStatus;
                return passedParameters.fieldValue;
            }
            this.functionstatus = returnStatus;
            // Failure is signalled by null, not by the status, so callers needing the reason must
            // read functionstatus. featureformvalue is left unchanged.
            return null;
        }

        /// <summary>
        /// GetFormValue Method.
        /// 
        /// This method calls the TM4 function '31* Update Feature Form' .
        /// </summary>
        public string GetFormValue(string fieldName)
        {
            udtUpdateFeatureForm passedParameters = new udtUpdateFeatureForm();
            int returnStatus = 0;
            passedParameters.actionType = 0;
            passedParameters.fieldName = fieldName;
            // With lookup by name, fieldNumber is set to -1 and fieldName carries the name. This
            // is the reverse of the number-based overload.
            passedParameters.fieldNumber = -1;
            passedParameters.fieldValue = "";
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function31(31, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                this.featureformvalue = passedParameters.fieldValue;
                this.functionstatus = returnStatus;
                return passedParameters.fieldValue;
            }
            this.functionstatus = returnStatus;
            return null;
        }

        /// <summary>
        /// SetFormValue Method.
        /// 
        /// This method calls the TM4 function '31* Update Feature Form' .
        /// </summary>
        public int SetFormValue(int fieldNumber, string fieldValue)
        {
            // The new text travels in fieldValue alongside the field number, and the method
            // returns the status code rather than a value.
            udtUpdateFeatureForm passedParameters = new udtUpdateFeatureForm();
            int returnStatus = 0;
            passedParameters.actionType = 1;
            passedParameters.fieldName = "";
            passedParameters.fieldNumber = fieldNumber;
            passedParameters.fieldValue = fieldValue;
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function31(31, parameterBlockSize, ref passedParameters);
            // On success, featureformvalue receives fieldValue as it stands in the block after the
            // call, so a later read of that field reflects this write.
            if (returnStatus == 0)
            {
                this.featureformvalue = passedParameters.fieldValue;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        /// <summary>
        /// SetFormValue Method.
        /// 
        /// This method calls the TM4 function '31* Update Feature Form' .
        /// </summary>
        public int SetFormValue(string fieldName, string fieldValue)
        {
            udtUpdateFeatureForm passedParameters = new udtUpdateFeatureForm();
            int returnStatus = 0;
            passedParameters.actionType = 1;
            passedParameters.fieldName = fieldName;
            // As in the name-based getter, -1 in fieldNumber marks that fieldName identifies the
            // field.
            passedParameters.fieldNumber = -1;
            passedParameters.fieldValue = fieldValue;
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function31(31, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                this.featureformvalue = passedParameters.fieldValue;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        /// <summary>
        /// CreateFeature Method.
        /// 
        /// This method calls the TM4 function '32* Create Feature'.
        /// </summary>
        public int CreateFeature(int ifExists, int layerNumber, int fieldCount, string featureRecord)
        {
            // The whole record is passed as one string in featureRecord, with fieldCount giving
            // how many fields it holds. The method itself does not check that the two agree.
            udtCreateFeature passedParameters = new udtCreateFeature();
            int returnStatus = 0;

            // The caller's ifExists argument is written into the flags member unchanged.
            passedParameters.flags = ifExists;
            passedParameters.fieldCount = fieldCount;
            passedParameters.featureNumber = 0;
            passedParameters.featureRecord = ToRecordBuffer(featureRecord, udtCreateFeature.RecordSize);
            // featureNumber and indexNumber are zeroed going in and read back on success, so they
            // serve as outputs only.
            passedParameters.indexNumber = 0;
            passedParameters.layerNumber = layerNumber;
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            returnStatus = function32(32, parameterBlockSize, ref passedParameters);
            // The new feature's number lands in this.featurenumber. Callers pass that value as
            // parentFeatureNumber to the Append methods below to attach entities to this feature.
            if (returnStatus == 0)
            {
                this.featurenumber = passedParameters.featureNumber;
                this.indexnumber = passedParameters.indexNumber;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        public int AppendSymbol(int layerNumber, int parentFeatureNumber, int xCoordinate, int yCoordinate)
        {
            // The four Append methods share one pattern. Each fills an entity header with a fixed
            // size and type, zeroes entityNumber and nextEntityNumber, and calls the same function
            // code 33 through a separate entry point typed for its own struct.
            udtAppendSymbol passedParameters = new udtAppendSymbol();
            int returnStatus = 0;
            // The entity size and type are fixed constants sent with every symbol. Each Append
            // method uses its own pair, and they must stay in step with the struct layout that
            // entry point expects.
            passedParameters.entitySize = 60;
            passedParameters.entityType = 83;
            // These two numbers are outputs. They are zeroed here and copied back only on success.
            passedParameters.entityNumber = 0;
            passedParameters.nextEntityNumber = 0;
            passedParameters.featureNumber = parentFeatureNumber;
            passedParameters.layerNumber = layerNumber;
            passedParameters.x = xCoordinate;
            passedParameters.y = yCoordinate;
            passedParameters.unused1 = "   ";
            passedParameters.unused2 = "                    ";
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            // The symbol is placed at the given integer coordinates. The unused members are sent
            // as runs of spaces.
            returnStatus = function33symbol(33, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                // All four Append methods write the same entitynumber and nextentitynumber fields,
                // so each successful append overwrites the numbers from the previous one.
                this.entitynumber = passedParameters.entityNumber;
                this.nextentitynumber = passedParameters.nextEntityNumber;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        public int AppendLabel(int layerNumber, int parentFeatureNumber, int xCoordinate, int yCoordinate, int height, System.Int16 angle, System.Int16 alignment)
        {
            // A label takes a position plus a height and two Int16 values, angle and alignment,
            // passed through to the native call unchanged.
            udtAppendLabel passedParameters = new udtAppendLabel();
            int returnStatus = 0;
            // Its size and type constants differ from the symbol's, but its output handling
            // matches.
            passedParameters.entitySize = 44;
            passedParameters.entityType = 67;
            passedParameters.entityNumber = 0;
            passedParameters.nextEntityNumber = 0;
            passedParameters.featureNumber = parentFeatureNumber;
            passedParameters.layerNumber = layerNumber;
            passedParameters.x = xCoordinate;
            passedParameters.y = yCoordinate;
            passedParameters.unused1 = "   ";
            passedParameters.height = height;
            passedParameters.angle = angle;
            passedParameters.alignment = alignment;
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            // A failed call leaves entitynumber and nextentitynumber as the last successful append
            // set them.
            returnStatus = function33label(33, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                this.entitynumber = passedParameters.entityNumber;
                this.nextentitynumber = passedParameters.nextEntityNumber;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        public int AppendRasterImage(int layerNumber, int parentFeatureNumber, int xMin, int yMin, int xMax, int yMax)
        {
            // A raster image is placed by two corners, xMin/yMin and xMax/yMax. This method sends
            // them as given and does not check that min is below max.
            udtAppendRaster passedParameters = new udtAppendRaster();
            int returnStatus = 0;
            // Its fixed size and type are specific to the raster struct, and the trailing unused
            // member is a run of spaces.
            passedParameters.entitySize = 76;
            passedParameters.entityType = 73;
            passedParameters.entityNumber = 0;
            passedParameters.nextEntityNumber = 0;
            passedParameters.featureNumber = parentFeatureNumber;
            passedParameters.layerNumber = layerNumber;
            passedParameters.xMin = xMin;
            passedParameters.yMin = yMin;
            passedParameters.unused1 = "   ";
            passedParameters.xMax = xMax;
            passedParameters.yMax = yMax;
            passedParameters.unused2 = "                                ";
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            // It is the same function code 33, called through the raster-typed entry point.
            returnStatus = function33raster(33, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                this.entitynumber = passedParameters.entityNumber;
                this.nextentitynumber = passedParameters.nextEntityNumber;
            }
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        public int AppendLink(int layerNumber, int parentFeatureNumber, int flags, string linkName, string linkCommand)
        {
            // A link carries a flags value, a name and a command string, all sent as given.
            udtAppendLink passedParameters = new udtAppendLink();
            int returnStatus = 0;
            // This entity uses the largest fixed size of the four, with its own type constant.
            passedParameters.entitySize = 256;
            passedParameters.entityType = 75;
            passedParameters.entityNumber = 0;
            passedParameters.nextEntityNumber = 0;
            passedParameters.featureNumber = parentFeatureNumber;
            passedParameters.layerNumber = layerNumber;
            passedParameters.flags = flags;
            // The name and command are passed straight into the struct. Their allowed length is
            // whatever the struct's marshalling allows, and this method does no trimming.
            passedParameters.name = linkName;
            passedParameters.command = linkCommand;
            passedParameters.unused1 = "   ";
            int parameterBlockSize = Marshal.SizeOf(passedParameters);
            // On success, the new entity numbers are copied to the shared fields, as in the other
            // Append methods.
            returnStatus = function33link(33, parameterBlockSize, ref passedParameters);
            if (returnStatus == 0)
            {
                this.entitynumber = passedParameters.entityNumber;
                this.nextentitynumber = passedParameters.nextEntityNumber;
            }
            // The status is stored and returned whether the call succeeded or not.
            this.functionstatus = returnStatus;
            return returnStatus;
        }

        #endregion [General Methods]
    }
}
