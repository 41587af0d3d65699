/*
 * Wraps three calls into a native mapping library, each identified by a numeric function code.
 * Each public method follows the same steps: copy its arguments into a fixed-layout parameter
 * struct, measure that struct with Marshal.SizeOf, and pass it by reference together with the code
 * and the byte count. The native side writes its answers back into the same struct. When the call
 * returns 0, the wrapper copies those answers into fields of the partial class. Every call also
 * overwrites the shared functionstatus field, whether it succeeds or not. Because of that, callers
 * read results from the object, and only the latest call's status is kept.
 */
using System;
using System.Runtime.InteropServices;

namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
    public partial class dllFunctions
    {
        /// <summary>
        /// Appends an area to a designated layer. The polyline is assigned user-specified stations which
        /// specify lat/long.
        /// </summary>
        /// <param name="layerNumber">Layer number</param>
        /// <param name="parentFeatureNumber">Parent Node ID (0 if none)</param>
        /// <param name="xBegin">Description: Starting point longitude Data Type: Long integer Units: Seconds (scaled by 10000) Min: -648000000 Max: +648000000 (±180 degrees)</param>
        /// <param name="yBegin">Description: Starting point latitude Data Type: Long integer Units: Seconds (scaled by 10000) Min: -324000000 Max: +324000000 (±90 degrees)</param>
        /// <param name="numberOfPoints">Description: Number of 4 byte points being passed in this call Data Type: Integer Min: 3 Max: 1012</param>
        /// <param name="points">Description: Each of the 4 byte points in the polyline Data Type: 2, 2 byte integers Longitude is relative to xBegin Latitude is relative to yBegin   Min: -32767 Max: +32767</param>
        /// <returns>Result</returns>
        public int AppendArea(int layerNumber, int parentFeatureNumber, int xBegin, int yBegin, int numberOfPoints, dllFunctions.udtShortPoints[] points)
        {
            // Builds the area request as one struct that has a separate named field for each of
            // the 1012 vertex slots, rather than a variable-length array. The whole struct travels
            // to the native call by reference. On success, the entity numbers that native code
            // writes into it are copied to entitynumber and nextentitynumber. Every field is
            // assigned before the call, so nothing depends on the struct's default contents.
            dllFunctions.udtAppendPolyline appendPolyline = new dllFunctions.udtAppendPolyline();
            // The initial 0 is never used as a result, because the native call's return value
            // replaces it before anything reads it.
            int appendAreaResult = 0;
            
            // TransCAD entity size should equal 40 bytes plus 4 bytes for each coordinate pair.
            appendPolyline.entitySize = numberOfPoints * 4 + 40;
            // This type code is the same for every area this method appends. None of the arguments
            // changes it.
            appendPolyline.entityType = 71;
            // Both entity numbers go out as zero. They only carry meaning after the native call
            // fills them, and they are read back only when the call returns 0.
            appendPolyline.entityNumber = 0;
            appendPolyline.nextEntityNumber = 0;
            // The parent feature number is passed through unchanged, and 0 is the documented value
            // for "no parent".
            appendPolyline.featureNumber = parentFeatureNumber;
            appendPolyline.layerNumber = layerNumber;
            // According to the parameter notes, xBegin and yBegin are the absolute start of the
            // polyline. Each entry in points is measured from this start rather than from the
            // previous vertex. For example, with xBegin 1000000, yBegin 500000 and a vertex of
            // (250, -100), the vertex lies at (1000250, 499900) in the same scaled units.
            appendPolyline.xBegin = xBegin;
            appendPolyline.yBegin = yBegin;
            // This count tells the native side how many of the 1012 slots hold real vertices. It
            // is not compared with points.Length. The caller must keep the count, the array
            // contents and entitySize consistent with one another.
            appendPolyline.numberOfPoints = numberOfPoints;
            // The reserved text field is given spaces rather than left null, so the marshaler
            // always has a defined string to copy into the struct.
            appendPolyline.unused1 = "   ";

            // Copying starts here and always covers all 1012 slots, whatever numberOfPoints says.
            // A shorter array, such as one sized to numberOfPoints, is copied into a 1012-slot one
            // first, so the slots past its end are zero; the caller's array is left as it is.
            if (points.Length < 1012) Array.Resize(ref points, 1012);
            appendPolyline.points0 = points[0];
            appendPolyline.points1 = points[1];
            // points[2] is the third vertex. With the documented minimum of three points, slots 0
            // to 2 are the only ones the native side is told to use. The remaining slots are still
            // copied over with whatever the array holds.
            appendPolyline.points2 = points[2];
            appendPolyline.points3 = points[3];
            appendPolyline.points4 = points[4];
            appendPolyline.points5 = points[5];
            appendPolyline.points6 = points[6];
            appendPolyline.points7 = points[7];
            appendPolyline.points8 = points[8];
            appendPolyline.points9 = points[9];
            appendPolyline.points10 = points[10];
            appendPolyline.points11 = points[11];
            appendPolyline.points12 = points[12];
            appendPolyline.points13 = points[13];
            appendPolyline.points14 = points[14];
            appendPolyline.points15 = points[15];
            appendPolyline.points16 = points[16];
            appendPolyline.points17 = points[17];
            appendPolyline.points18 = points[18];
            appendPolyline.points19 = points[19];
            appendPolyline.points20 = points[20];
            appendPolyline.points21 = points[21];
            appendPolyline.points22 = points[22];
            appendPolyline.points23 = points[23];
            appendPolyline.points24 = points[24];
            appendPolyline.points25 = points[25];
            appendPolyline.points26 = points[26];
            appendPolyline.points27 = points[27];
            appendPolyline.points28 = points[28];
            appendPolyline.points29 = points[29];
            appendPolyline.points30 = points[30];
            appendPolyline.points31 = points[31];
            appendPolyline.points32 = points[32];
            appendPolyline.points33 = points[33];
            appendPolyline.points34 = points[34];
            appendPolyline.points35 = points[35];
            appendPolyline.points36 = points[36];
            appendPolyline.points37 = points[37];
            appendPolyline.points38 = points[38];
            appendPolyline.points39 = points[39];
            appendPolyline.points40 = points[40];
            appendPolyline.points41 = points[41];
            appendPolyline.points42 = points[42];
            appendPolyline.points43 = points[43];
            appendPolyline.points44 = points[44];
            appendPolyline.points45 = points[45];
            appendPolyline.points46 = points[46];
            appendPolyline.points47 = points[47];
            appendPolyline.points48 = points[48];
            appendPolyline.points49 = points[49];
            appendPolyline.points50 = points[50];
            appendPolyline.points51 = points[51];
            appendPolyline.points52 = points[52];
            appendPolyline.points53 = points[53];
            appendPolyline.points54 = points[54];
            appendPolyline.points55 = points[55];
            appendPolyline.points56 = points[56];
            appendPolyline.points57 = points[57];
            appendPolyline.points58 = points[58];
            appendPolyline.points59 = points[59];
            appendPolyline.points60 = points[60];
            appendPolyline.points61 = points[61];
            appendPolyline.points62 = points[62];
            appendPolyline.points63 = points[63];
            appendPolyline.points64 = points[64];
            appendPolyline.points65 = points[65];
            appendPolyline.points66 = points[66];
            appendPolyline.points67 = points[67];
            appendPolyline.points68 = points[68];
            appendPolyline.points69 = points[69];
            appendPolyline.points70 = points[70];
            appendPolyline.points71 = points[71];
            appendPolyline.points72 = points[72];
            appendPolyline.points73 = points[73];
            appendPolyline.points74 = points[74];
            appendPolyline.points75 = points[75];
            appendPolyline.points76 = points[76];
            appendPolyline.points77 = points[77];
            appendPolyline.points78 = points[78];
            appendPolyline.points79 = points[79];
            appendPolyline.points80 = points[80];
            appendPolyline.points81 = points[81];
            appendPolyline.points82 = points[82];
            appendPolyline.points83 = points[83];
            appendPolyline.points84 = points[84];
            appendPolyline.points85 = points[85];
            appendPolyline.points86 = points[86];
            appendPolyline.points87 = points[87];
            appendPolyline.points88 = points[88];
            appendPolyline.points89 = points[89];
            appendPolyline.points90 = points[90];
            appendPolyline.points91 = points[91];
            appendPolyline.points92 = points[92];
            appendPolyline.points93 = points[93];
            appendPolyline.points94 = points[94];
            appendPolyline.points95 = points[95];
            appendPolyline.points96 = points[96];
            appendPolyline.points97 = points[97];
            appendPolyline.points98 = points[98];
            // Each assignment writes a different field, and the field suffix always equals the
            // array index, so vertex k ends up in field pointsk. The order of these statements
            // does not matter, because only the finished struct is sent.
            appendPolyline.points99 = points[99];
            appendPolyline.points100 = points[100];
            appendPolyline.points101 = points[101];
            appendPolyline.points102 = points[102];
            appendPolyline.points103 = points[103];
            appendPolyline.points104 = points[104];
            appendPolyline.points105 = points[105];
            appendPolyline.points106 = points[106];
            appendPolyline.points107 = points[107];
            appendPolyline.points108 = points[108];
            appendPolyline.points109 = points[109];
            appendPolyline.points110 = points[110];
            appendPolyline.points111 = points[111];
            appendPolyline.points112 = points[112];
            appendPolyline.points113 = points[113];
            appendPolyline.points114 = points[114];
            appendPolyline.points115 = points[115];
            appendPolyline.points116 = points[116];
            appendPolyline.points117 = points[117];
            appendPolyline.points118 = points[118];
            appendPolyline.points119 = points[119];
            appendPolyline.points120 = points[120];
            appendPolyline.points121 = points[121];
            appendPolyline.points122 = points[122];
            appendPolyline.points123 = points[123];
            appendPolyline.points124 = points[124];
            appendPolyline.points125 = points[125];
            appendPolyline.points126 = points[126];
            appendPolyline.points127 = points[127];
            appendPolyline.points128 = points[128];
            appendPolyline.points129 = points[129];
            appendPolyline.points130 = points[130];
            appendPolyline.points131 = points[131];
            appendPolyline.points132 = points[132];
            appendPolyline.points133 = points[133];
            appendPolyline.points134 = points[134];
            appendPolyline.points135 = points[135];
            appendPolyline.points136 = points[136];
            appendPolyline.points137 = points[137];
            appendPolyline.points138 = points[138];
            appendPolyline.points139 = points[139];
            appendPolyline.points140 = points[140];
            appendPolyline.points141 = points[141];
            appendPolyline.points142 = points[142];
            appendPolyline.points143 = points[143];
            appendPolyline.points144 = points[144];
            appendPolyline.points145 = points[145];
            appendPolyline.points146 = points[146];
            appendPolyline.points147 = points[147];
            appendPolyline.points148 = points[148];
            appendPolyline.points149 = points[149];
            appendPolyline.points150 = points[150];
            appendPolyline.points151 = points[151];
            appendPolyline.points152 = points[152];
            appendPolyline.points153 = points[153];
            appendPolyline.points154 = points[154];
            appendPolyline.points155 = points[155];
            appendPolyline.points156 = points[156];
            appendPolyline.points157 = points[157];
            appendPolyline.points158 = points[158];
            appendPolyline.points159 = points[159];
            appendPolyline.points160 = points[160];
            appendPolyline.points161 = points[161];
            appendPolyline.points162 = points[162];
            appendPolyline.points163 = points[163];
            appendPolyline.points164 = points[164];
            appendPolyline.points165 = points[165];
            appendPolyline.points166 = points[166];
            appendPolyline.points167 = points[167];
            appendPolyline.points168 = points[168];
            appendPolyline.points169 = points[169];
            appendPolyline.points170 = points[170];
            appendPolyline.points171 = points[171];
            appendPolyline.points172 = points[172];
            appendPolyline.points173 = points[173];
            appendPolyline.points174 = points[174];
            appendPolyline.points175 = points[175];
            appendPolyline.points176 = points[176];
            appendPolyline.points177 = points[177];
            appendPolyline.points178 = points[178];
            appendPolyline.points179 = points[179];
            appendPolyline.points180 = points[180];
            appendPolyline.points181 = points[181];
            appendPolyline.points182 = points[182];
            appendPolyline.points183 = points[183];
            appendPolyline.points184 = points[184];
            appendPolyline.points185 = points[185];
            appendPolyline.points186 = points[186];
            appendPolyline.points187 = points[187];
            appendPolyline.points188 = points[188];
            appendPolyline.points189 = points[189];
            appendPolyline.points190 = points[190];
            appendPolyline.points191 = points[191];
            appendPolyline.points192 = points[192];
            appendPolyline.points193 = points[193];
            appendPolyline.points194 = points[194];
            appendPolyline.points195 = points[195];
            appendPolyline.points196 = points[196];
            appendPolyline.points197 = points[197];
            appendPolyline.points198 = points[198];
            appendPolyline.points199 = points[199];
            appendPolyline.points200 = points[200];
            appendPolyline.points201 = points[201];
            appendPolyline.points202 = points[202];
            appendPolyline.points203 = points[203];
            appendPolyline.points204 = points[204];
            appendPolyline.points205 = points[205];
            appendPolyline.points206 = points[206];
            appendPolyline.points207 = points[207];
            appendPolyline.points208 = points[208];
            appendPolyline.points209 = points[209];
            appendPolyline.points210 = points[210];
            appendPolyline.points211 = points[211];
            appendPolyline.points212 = points[212];
            appendPolyline.points213 = points[213];
            appendPolyline.points214 = points[214];
            appendPolyline.points215 = points[215];
            appendPolyline.points216 = points[216];
            appendPolyline.points217 = points[217];
            appendPolyline.points218 = points[218];
            appendPolyline.points219 = points[219];
            appendPolyline.points220 = points[220];
            appendPolyline.points221 = points[221];
            appendPolyline.points222 = points[222];
            appendPolyline.points223 = points[223];
            appendPolyline.points224 = points[224];
            appendPolyline.points225 = points[225];
            appendPolyline.points226 = points[226];
            appendPolyline.points227 = points[227];
            appendPolyline.points228 = points[228];
            appendPolyline.points229 = points[229];
            appendPolyline.points230 = points[230];
            appendPolyline.points231 = points[231];
            appendPolyline.points232 = points[232];
            appendPolyline.points233 = points[233];
            appendPolyline.points234 = points[234];
            appendPolyline.points235 = points[235];
            appendPolyline.points236 = points[236];
            appendPolyline.points237 = points[237];
            appendPolyline.points238 = points[238];
            appendPolyline.points239 = points[239];
            appendPolyline.points240 = points[240];
            appendPolyline.points241 = points[241];
            appendPolyline.points242 = points[242];
            appendPolyline.points243 = points[243];
            appendPolyline.points244 = points[244];
            appendPolyline.points245 = points[245];
            appendPolyline.points246 = points[246];
            appendPolyline.points247 = points[247];
            appendPolyline.points248 = points[248];
            appendPolyline.points249 = points[249];
            appendPolyline.points250 = points[250];
            appendPolyline.points251 = points[251];
            appendPolyline.points252 = points[252];
            appendPolyline.points253 = points[253];
            appendPolyline.points254 = points[254];
            appendPolyline.points255 = points[255];
            appendPolyline.points256 = points[256];
            appendPolyline.points257 = points[257];
            appendPolyline.points258 = points[258];
            appendPolyline.points259 = points[259];
            appendPolyline.points260 = points[260];
            appendPolyline.points261 = points[261];
            appendPolyline.points262 = points[262];
            appendPolyline.points263 = points[263];
            appendPolyline.points264 = points[264];
            appendPolyline.points265 = points[265];
            appendPolyline.points266 = points[266];
            appendPolyline.points267 = points[267];
            appendPolyline.points268 = points[268];
            appendPolyline.points269 = points[269];
            appendPolyline.points270 = points[270];
            appendPolyline.points271 = points[271];
            appendPolyline.points272 = points[272];
            appendPolyline.points273 = points[273];
            appendPolyline.points274 = points[274];
            appendPolyline.points275 = points[275];
            appendPolyline.points276 = points[276];
            appendPolyline.points277 = points[277];
            appendPolyline.points278 = points[278];
            appendPolyline.points279 = points[279];
            appendPolyline.points280 = points[280];
            appendPolyline.points281 = points[281];
            appendPolyline.points282 = points[282];
            appendPolyline.points283 = points[283];
            appendPolyline.points284 = points[284];
            appendPolyline.points285 = points[285];
            appendPolyline.points286 = points[286];
            appendPolyline.points287 = points[287];
            appendPolyline.points288 = points[288];
            appendPolyline.points289 = points[289];
            appendPolyline.points290 = points[290];
            appendPolyline.points291 = points[291];
            appendPolyline.points292 = points[292];
            appendPolyline.points293 = points[293];
            appendPolyline.points294 = points[294];
            appendPolyline.points295 = points[295];
            appendPolyline.points296 = points[296];
            appendPolyline.points297 = points[297];
            appendPolyline.points298 = points[298];
            appendPolyline.points299 = points[299];
            appendPolyline.points300 = points[300];
            appendPolyline.points301 = points[301];
            appendPolyline.points302 = points[302];
            appendPolyline.points303 = points[303];
            appendPolyline.points304 = points[304];
            appendPolyline.points305 = points[305];
            appendPolyline.points306 = points[306];
            appendPolyline.points307 = points[307];
            appendPolyline.points308 = points[308];
            appendPolyline.points309 = points[309];
            appendPolyline.points310 = points[310];
            appendPolyline.points311 = points[311];
            appendPolyline.points312 = points[312];
            appendPolyline.points313 = points[313];
            appendPolyline.points314 = points[314];
            appendPolyline.points315 = points[315];
            appendPolyline.points316 = points[316];
            appendPolyline.points317 = points[317];
            appendPolyline.points318 = points[318];
            appendPolyline.points319 = points[319];
            appendPolyline.points320 = points[320];
            appendPolyline.points321 = points[321];
            appendPolyline.points322 = points[322];
            appendPolyline.points323 = points[323];
            appendPolyline.points324 = points[324];
            appendPolyline.points325 = points[325];
            appendPolyline.points326 = points[326];
            appendPolyline.points327 = points[327];
            appendPolyline.points328 = points[328];
            appendPolyline.points329 = points[329];
            appendPolyline.points330 = points[330];
            appendPolyline.points331 = points[331];
            appendPolyline.points332 = points[332];
            appendPolyline.points333 = points[333];
            appendPolyline.points334 = points[334];
            appendPolyline.points335 = points[335];
            appendPolyline.points336 = points[336];
            appendPolyline.points337 = points[337];
            appendPolyline.points338 = points[338];
            appendPolyline.points339 = points[339];
            appendPolyline.points340 = points[340];
            appendPolyline.points341 = points[341];
            appendPolyline.points342 = points[342];
            appendPolyline.points343 = points[343];
            appendPolyline.points344 = points[344];
            appendPolyline.points345 = points[345];
            appendPolyline.points346 = points[346];
            appendPolyline.points347 = points[347];
            appendPolyline.points348 = points[348];
            appendPolyline.points349 = points[349];
            appendPolyline.points350 = points[350];
            appendPolyline.points351 = points[351];
            appendPolyline.points352 = points[352];
            appendPolyline.points353 = points[353];
            appendPolyline.points354 = points[354];
            appendPolyline.points355 = points[355];
            appendPolyline.points356 = points[356];
            appendPolyline.points357 = points[357];
            appendPolyline.points358 = points[358];
            appendPolyline.points359 = points[359];
            appendPolyline.points360 = points[360];
            appendPolyline.points361 = points[361];
            appendPolyline.points362 = points[362];
            appendPolyline.points363 = points[363];
            appendPolyline.points364 = points[364];
            appendPolyline.points365 = points[365];
            appendPolyline.points366 = points[366];
            appendPolyline.points367 = points[367];
            appendPolyline.points368 = points[368];
            appendPolyline.points369 = points[369];
            appendPolyline.points370 = points[370];
            appendPolyline.points371 = points[371];
            appendPolyline.points372 = points[372];
            appendPolyline.points373 = points[373];
            appendPolyline.points374 = points[374];
            appendPolyline.points375 = points[375];
            appendPolyline.points376 = points[376];
            appendPolyline.points377 = points[377];
            appendPolyline.points378 = points[378];
            appendPolyline.points379 = points[379];
            appendPolyline.points380 = points[380];
            appendPolyline.points381 = points[381];
            appendPolyline.points382 = points[382];
            appendPolyline.points383 = points[383];
            appendPolyline.points384 = points[384];
            appendPolyline.points385 = points[385];
            appendPolyline.points386 = points[386];
            appendPolyline.points387 = points[387];
            appendPolyline.points388 = points[388];
            appendPolyline.points389 = points[389];
            appendPolyline.points390 = points[390];
            appendPolyline.points391 = points[391];
            appendPolyline.points392 = points[392];
            appendPolyline.points393 = points[393];
            appendPolyline.points394 = points[394];
            appendPolyline.points395 = points[395];
            appendPolyline.points396 = points[396];
            appendPolyline.points397 = points[397];
            appendPolyline.points398 = points[398];
            appendPolyline.points399 = points[399];
            appendPolyline.points400 = points[400];
            appendPolyline.points401 = points[401];
            appendPolyline.points402 = points[402];
            appendPolyline.points403 = points[403];
            appendPolyline.points404 = points[404];
            appendPolyline.points405 = points[405];
            appendPolyline.points406 = points[406];
            appendPolyline.points407 = points[407];
            appendPolyline.points408 = points[408];
            appendPolyline.points409 = points[409];
            appendPolyline.points410 = points[410];
            appendPolyline.points411 = points[411];
            appendPolyline.points412 = points[412];
            appendPolyline.points413 = points[413];
            appendPolyline.points414 = points[414];
            appendPolyline.points415 = points[415];
            appendPolyline.points416 = points[416];
            appendPolyline.points417 = points[417];
            appendPolyline.points418 = points[418];
            appendPolyline.points419 = points[419];
            appendPolyline.points420 = points[420];
            appendPolyline.points421 = points[421];
            appendPolyline.points422 = points[422];
            appendPolyline.points423 = points[423];
            appendPolyline.points424 = points[424];
            appendPolyline.points425 = points[425];
            appendPolyline.points426 = points[426];
            appendPolyline.points427 = points[427];
            appendPolyline.points428 = points[428];
            appendPolyline.points429 = points[429];
            appendPolyline.points430 = points[430];
            appendPolyline.points431 = points[431];
            appendPolyline.points432 = points[432];
            appendPolyline.points433 = points[433];
            appendPolyline.points434 = points[434];
            appendPolyline.points435 = points[435];
            appendPolyline.points436 = points[436];
            appendPolyline.points437 = points[437];
            appendPolyline.points438 = points[438];
            appendPolyline.points439 = points[439];
            appendPolyline.points440 = points[440];
            appendPolyline.points441 = points[441];
            appendPolyline.points442 = points[442];
            appendPolyline.points443 = points[443];
            appendPolyline.points444 = points[444];
            appendPolyline.points445 = points[445];
            appendPolyline.points446 = points[446];
            appendPolyline.points447 = points[447];
            appendPolyline.points448 = points[448];
            appendPolyline.points449 = points[449];
            appendPolyline.points450 = points[450];
            appendPolyline.points451 = points[451];
            appendPolyline.points452 = points[452];
            appendPolyline.points453 = points[453];
            appendPolyline.points454 = points[454];
            appendPolyline.points455 = points[455];
            appendPolyline.points456 = points[456];
            appendPolyline.points457 = points[457];
            appendPolyline.points458 = points[458];
            appendPolyline.points459 = points[459];
            appendPolyline.points460 = points[460];
            appendPolyline.points461 = points[461];
            appendPolyline.points462 = points[462];
            appendPolyline.points463 = points[463];
            appendPolyline.points464 = points[464];
            appendPolyline.points465 = points[465];
            appendPolyline.points466 = points[466];
            appendPolyline.points467 = points[467];
            appendPolyline.points468 = points[468];
            appendPolyline.points469 = points[469];
            appendPolyline.points470 = points[470];
            appendPolyline.points471 = points[471];
            appendPolyline.points472 = points[472];
            appendPolyline.points473 = points[473];
            appendPolyline.points474 = points[474];
            appendPolyline.points475 = points[475];
            appendPolyline.points476 = points[476];
            appendPolyline.points477 = points[477];
            appendPolyline.points478 = points[478];
            appendPolyline.points479 = points[479];
            appendPolyline.points480 = points[480];
            appendPolyline.points481 = points[481];
            appendPolyline.points482 = points[482];
            appendPolyline.points483 = points[483];
            appendPolyline.points484 = points[484];
            appendPolyline.points485 = points[485];
            appendPolyline.points486 = points[486];
            appendPolyline.points487 = points[487];
            appendPolyline.points488 = points[488];
            appendPolyline.points489 = points[489];
            appendPolyline.points490 = points[490];
            appendPolyline.points491 = points[491];
            appendPolyline.points492 = points[492];
            appendPolyline.points493 = points[493];
            appendPolyline.points494 = points[494];
            appendPolyline.points495 = points[495];
            appendPolyline.points496 = points[496];
            appendPolyline.points497 = points[497];
            appendPolyline.points498 = points[498];
            appendPolyline.points499 = points[499];
            // Every slot in this run is filled the same way. Adding or removing a slot requires
            // changing both the struct definition and this list, together with the size rules used
            // by entitySize.
            appendPolyline.points500 = points[500];
            appendPolyline.points501 = points[501];
            appendPolyline.points502 = points[502];
            appendPolyline.points503 = points[503];
            appendPolyline.points504 = points[504];
            appendPolyline.points505 = points[505];
            appendPolyline.points506 = points[506];
            appendPolyline.points507 = points[507];
            appendPolyline.points508 = points[508];
            appendPolyline.points509 = points[509];
            appendPolyline.points510 = points[510];
            appendPolyline.points511 = points[511];
            appendPolyline.points512 = points[512];
            appendPolyline.points513 = points[513];
            appendPolyline.points514 = points[514];
            appendPolyline.points515 = points[515];
            appendPolyline.points516 = points[516];
            appendPolyline.points517 = points[517];
            appendPolyline.points518 = points[518];
            appendPolyline.points519 = points[519];
            appendPolyline.points520 = points[520];
            appendPolyline.points521 = points[521];
            appendPolyline.points522 = points[522];
            appendPolyline.points523 = points[523];
            appendPolyline.points524 = points[524];
            appendPolyline.points525 = points[525];
            appendPolyline.points526 = points[526];
            appendPolyline.points527 = points[527];
            appendPolyline.points528 = points[528];
            appendPolyline.points529 = points[529];
            appendPolyline.points530 = points[530];
            appendPolyline.points531 = points[531];
            appendPolyline.points532 = points[532];
            appendPolyline.points533 = points[533];
            appendPolyline.points534 = points[534];
            appendPolyline.points535 = points[535];
            appendPolyline.points536 = points[536];
            appendPolyline.points537 = points[537];
            appendPolyline.points538 = points[538];
            appendPolyline.points539 = points[539];
            appendPolyline.points540 = points[540];
            appendPolyline.points541 = points[541];
            appendPolyline.points542 = points[542];
            appendPolyline.points543 = points[543];
            appendPolyline.points544 = points[544];
            appendPolyline.points545 = points[545];
            appendPolyline.points546 = points[546];
            appendPolyline.points547 = points[547];
            appendPolyline.points548 = points[548];
            appendPolyline.points549 = points[549];
            appendPolyline.points550 = points[550];
            appendPolyline.points551 = points[551];
            appendPolyline.points552 = points[552];
            appendPolyline.points553 = points[553];
            appendPolyline.points554 = points[554];
            appendPolyline.points555 = points[555];
            appendPolyline.points556 = points[556];
            appendPolyline.points557 = points[557];
            appendPolyline.points558 = points[558];
            appendPolyline.points559 = points[559];
            appendPolyline.points560 = points[560];
            appendPolyline.points561 = points[561];
            appendPolyline.points562 = points[562];
            appendPolyline.points563 = points[563];
            appendPolyline.points564 = points[564];
            appendPolyline.points565 = points[565];
            appendPolyline.points566 = points[566];
            appendPolyline.points567 = points[567];
            appendPolyline.points568 = points[568];
            appendPolyline.points569 = points[569];
            appendPolyline.points570 = points[570];
            appendPolyline.points571 = points[571];
            appendPolyline.points572 = points[572];
            appendPolyline.points573 = points[573];
            appendPolyline.points574 = points[574];
            appendPolyline.points575 = points[575];
            appendPolyline.points576 = points[576];
            appendPolyline.points577 = points[577];
            appendPolyline.points578 = points[578];
            appendPolyline.points579 = points[579];
            appendPolyline.points580 = points[580];
            appendPolyline.points581 = points[581];
            appendPolyline.points582 = points[582];
            appendPolyline.points583 = points[583];
            appendPolyline.points584 = points[584];
            appendPolyline.points585 = points[585];
            appendPolyline.points586 = points[586];
            appendPolyline.points587 = points[587];
            appendPolyline.points588 = points[588];
            appendPolyline.points589 = points[589];
            appendPolyline.points590 = points[590];
            appendPolyline.points591 = points[591];
            appendPolyline.points592 = points[592];
            appendPolyline.points593 = points[593];
            appendPolyline.points594 = points[594];
            appendPolyline.points595 = points[595];
            appendPolyline.points596 = points[596];
            appendPolyline.points597 = points[597];
            appendPolyline.points598 = points[598];
            appendPolyline.points599 = points[599];
            appendPolyline.points600 = points[600];
            appendPolyline.points601 = points[601];
            appendPolyline.points602 = points[602];
            appendPolyline.points603 = points[603];
            appendPolyline.points604 = points[604];
            appendPolyline.points605 = points[605];
            appendPolyline.points606 = points[606];
            appendPolyline.points607 = points[607];
            appendPolyline.points608 = points[608];
            appendPolyline.points609 = points[609];
            appendPolyline.points610 = points[610];
            appendPolyline.points611 = points[611];
            appendPolyline.points612 = points[612];
            appendPolyline.points613 = points[613];
            appendPolyline.points614 = points[614];
            appendPolyline.points615 = points[615];
            appendPolyline.points616 = points[616];
            appendPolyline.points617 = points[617];
            appendPolyline.points618 = points[618];
            appendPolyline.points619 = points[619];
            appendPolyline.points620 = points[620];
            appendPolyline.points621 = points[621];
            appendPolyline.points622 = points[622];
            appendPolyline.points623 = points[623];
            appendPolyline.points624 = points[624];
            appendPolyline.points625 = points[625];
            appendPolyline.points626 = points[626];
            appendPolyline.points627 = points[627];
            appendPolyline.points628 = points[628];
            appendPolyline.points629 = points[629];
            appendPolyline.points630 = points[630];
            appendPolyline.points631 = points[631];
            appendPolyline.points632 = points[632];
            appendPolyline.points633 = points[633];
            appendPolyline.points634 = points[634];
            appendPolyline.points635 = points[635];
            appendPolyline.points636 = points[636];
            appendPolyline.points637 = points[637];
            appendPolyline.points638 = points[638];
            appendPolyline.points639 = points[639];
            appendPolyline.points640 = points[640];
            appendPolyline.points641 = points[641];
            appendPolyline.points642 = points[642];
            appendPolyline.points643 = points[643];
            appendPolyline.points644 = points[644];
            appendPolyline.points645 = points[645];
            appendPolyline.points646 = points[646];
            appendPolyline.points647 = points[647];
            appendPolyline.points648 = points[648];
            appendPolyline.points649 = points[649];
            appendPolyline.points650 = points[650];
            appendPolyline.points651 = points[651];
            appendPolyline.points652 = points[652];
            appendPolyline.points653 = points[653];
            appendPolyline.points654 = points[654];
            appendPolyline.points655 = points[655];
            appendPolyline.points656 = points[656];
            appendPolyline.points657 = points[657];
            appendPolyline.points658 = points[658];
            appendPolyline.points659 = points[659];
            appendPolyline.points660 = points[660];
            appendPolyline.points661 = points[661];
            appendPolyline.points662 = points[662];
            appendPolyline.points663 = points[663];
            appendPolyline.points664 = points[664];
            appendPolyline.points665 = points[665];
            appendPolyline.points666 = points[666];
            appendPolyline.points667 = points[667];
            appendPolyline.points668 = points[668];
            appendPolyline.points669 = points[669];
            appendPolyline.points670 = points[670];
            appendPolyline.points671 = points[671];
            appendPolyline.points672 = points[672];
            appendPolyline.points673 = points[673];
            appendPolyline.points674 = points[674];
            appendPolyline.points675 = points[675];
            appendPolyline.points676 = points[676];
            appendPolyline.points677 = points[677];
            appendPolyline.points678 = points[678];
            appendPolyline.points679 = points[679];
            appendPolyline.points680 = points[680];
            appendPolyline.points681 = points[681];
            appendPolyline.points682 = points[682];
            appendPolyline.points683 = points[683];
            appendPolyline.points684 = points[684];
            appendPolyline.points685 = points[685];
            appendPolyline.points686 = points[686];
            appendPolyline.points687 = points[687];
            appendPolyline.points688 = points[688];
            appendPolyline.points689 = points[689];
            appendPolyline.points690 = points[690];
            appendPolyline.points691 = points[691];
            appendPolyline.points692 = points[692];
            appendPolyline.points693 = points[693];
            appendPolyline.points694 = points[694];
            appendPolyline.points695 = points[695];
            appendPolyline.points696 = points[696];
            appendPolyline.points697 = points[697];
            appendPolyline.points698 = points[698];
            appendPolyline.points699 = points[699];
            appendPolyline.points700 = points[700];
            appendPolyline.points701 = points[701];
            appendPolyline.points702 = points[702];
            appendPolyline.points703 = points[703];
            appendPolyline.points704 = points[704];
            appendPolyline.points705 = points[705];
            appendPolyline.points706 = points[706];
            appendPolyline.points707 = points[707];
            appendPolyline.points708 = points[708];
            appendPolyline.points709 = points[709];
            appendPolyline.points710 = points[710];
            appendPolyline.points711 = points[711];
            appendPolyline.points712 = points[712];
            appendPolyline.points713 = points[713];
            appendPolyline.points714 = points[714];
            appendPolyline.points715 = points[715];
            appendPolyline.points716 = points[716];
            appendPolyline.points717 = points[717];
            appendPolyline.points718 = points[718];
            appendPolyline.points719 = points[719];
            appendPolyline.points720 = points[720];
            appendPolyline.points721 = points[721];
            appendPolyline.points722 = points[722];
            appendPolyline.points723 = points[723];
            appendPolyline.points724 = points[724];
            appendPolyline.points725 = points[725];
            appendPolyline.points726 = points[726];
            appendPolyline.points727 = points[727];
            appendPolyline.points728 = points[728];
            appendPolyline.points729 = points[729];
            appendPolyline.points730 = points[730];
            appendPolyline.points731 = points[731];
            appendPolyline.points732 = points[732];
            appendPolyline.points733 = points[733];
            appendPolyline.points734 = points[734];
            appendPolyline.points735 = points[735];
            appendPolyline.points736 = points[736];
            appendPolyline.points737 = points[737];
            appendPolyline.points738 = points[738];
            appendPolyline.points739 = points[739];
            appendPolyline.points740 = points[740];
            appendPolyline.points741 = points[741];
            appendPolyline.points742 = points[742];
            appendPolyline.points743 = points[743];
            appendPolyline.points744 = points[744];
            appendPolyline.points745 = points[745];
            appendPolyline.points746 = points[746];
            appendPolyline.points747 = points[747];
            appendPolyline.points748 = points[748];
            appendPolyline.points749 = points[749];
            appendPolyline.points750 = points[750];
            appendPolyline.points751 = points[751];
            appendPolyline.points752 = points[752];
            appendPolyline.points753 = points[753];
            appendPolyline.points754 = points[754];
            appendPolyline.points755 = points[755];
            appendPolyline.points756 = points[756];
            appendPolyline.points757 = points[757];
            appendPolyline.points758 = points[758];
            appendPolyline.points759 = points[759];
            appendPolyline.points760 = points[760];
            appendPolyline.points761 = points[761];
            appendPolyline.points762 = points[762];
            appendPolyline.points763 = points[763];
            appendPolyline.points764 = points[764];
            appendPolyline.points765 = points[765];
            appendPolyline.points766 = points[766];
            appendPolyline.points767 = points[767];
            appendPolyline.points768 = points[768];
            appendPolyline.points769 = points[769];
            appendPolyline.points770 = points[770];
            appendPolyline.points771 = points[771];
            appendPolyline.points772 = points[772];
            appendPolyline.points773 = points[773];
            appendPolyline.points774 = points[774];
            appendPolyline.points775 = points[775];
            appendPolyline.points776 = points[776];
            appendPolyline.points777 = points[777];
            appendPolyline.points778 = points[778];
            appendPolyline.points779 = points[779];
            appendPolyline.points780 = points[780];
            appendPolyline.points781 = points[781];
            appendPolyline.points782 = points[782];
            appendPolyline.points783 = points[783];
            appendPolyline.points784 = points[784];
            appendPolyline.points785 = points[785];
            appendPolyline.points786 = points[786];
            appendPolyline.points787 = points[787];
            appendPolyline.points788 = points[788];
            appendPolyline.points789 = points[789];
            appendPolyline.points790 = points[790];
            appendPolyline.points791 = points[791];
            appendPolyline.points792 = points[792];
            appendPolyline.points793 = points[793];
            appendPolyline.points794 = points[794];
            appendPolyline.points795 = points[795];
            appendPolyline.points796 = points[796];
            appendPolyline.points797 = points[797];
            appendPolyline.points798 = points[798];
            appendPolyline.points799 = points[799];
            appendPolyline.points800 = points[800];
            appendPolyline.points801 = points[801];
            appendPolyline.points802 = points[802];
            appendPolyline.points803 = points[803];
            appendPolyline.points804 = points[804];
            appendPolyline.points805 = points[805];
            appendPolyline.points806 = points[806];
            appendPolyline.points807 = points[807];
            appendPolyline.points808 = points[808];
            appendPolyline.points809 = points[809];
            appendPolyline.points810 = points[810];
            appendPolyline.points811 = points[811];
            appendPolyline.points812 = points[812];
            appendPolyline.points813 = points[813];
            appendPolyline.points814 = points[814];
            appendPolyline.points815 = points[815];
            appendPolyline.points816 = points[816];
            appendPolyline.points817 = points[817];
            appendPolyline.points818 = points[818];
            appendPolyline.points819 = points[819];
            appendPolyline.points820 = points[820];
            appendPolyline.points821 = points[821];
            appendPolyline.points822 = points[822];
            appendPolyline.points823 = points[823];
            appendPolyline.points824 = points[824];
            appendPolyline.points825 = points[825];
            appendPolyline.points826 = points[826];
            appendPolyline.points827 = points[827];
            appendPolyline.points828 = points[828];
            appendPolyline.points829 = points[829];
            appendPolyline.points830 = points[830];
            appendPolyline.points831 = points[831];
            appendPolyline.points832 = points[832];
            appendPolyline.points833 = points[833];
            appendPolyline.points834 = points[834];
            appendPolyline.points835 = points[835];
            appendPolyline.points836 = points[836];
            appendPolyline.points837 = points[837];
            appendPolyline.points838 = points[838];
            appendPolyline.points839 = points[839];
            appendPolyline.points840 = points[840];
            appendPolyline.points841 = points[841];
            appendPolyline.points842 = points[842];
            appendPolyline.points843 = points[843];
            appendPolyline.points844 = points[844];
            appendPolyline.points845 = points[845];
            appendPolyline.points846 = points[846];
            appendPolyline.points847 = points[847];
            appendPolyline.points848 = points[848];
            appendPolyline.points849 = points[849];
            appendPolyline.points850 = points[850];
            appendPolyline.points851 = points[851];
            appendPolyline.points852 = points[852];
            appendPolyline.points853 = points[853];
            appendPolyline.points854 = points[854];
            appendPolyline.points855 = points[855];
            appendPolyline.points856 = points[856];
            appendPolyline.points857 = points[857];
            appendPolyline.points858 = points[858];
            appendPolyline.points859 = points[859];
            appendPolyline.points860 = points[860];
            appendPolyline.points861 = points[861];
            appendPolyline.points862 = points[862];
            appendPolyline.points863 = points[863];
            appendPolyline.points864 = points[864];
            appendPolyline.points865 = points[865];
            appendPolyline.points866 = points[866];
            appendPolyline.points867 = points[867];
            appendPolyline.points868 = points[868];
            appendPolyline.points869 = points[869];
            appendPolyline.points870 = points[870];
            appendPolyline.points871 = points[871];
            appendPolyline.points872 = points[872];
            appendPolyline.points873 = points[873];
            appendPolyline.points874 = points[874];
            appendPolyline.points875 = points[875];
            appendPolyline.points876 = points[876];
            appendPolyline.points877 = points[877];
            appendPolyline.points878 = points[878];
            appendPolyline.points879 = points[879];
            appendPolyline.points880 = points[880];
            appendPolyline.points881 = points[881];
            appendPolyline.points882 = points[882];
            appendPolyline.points883 = points[883];
            appendPolyline.points884 = points[884];
            appendPolyline.points885 = points[885];
            appendPolyline.points886 = points[886];
            appendPolyline.points887 = points[887];
            appendPolyline.points888 = points[888];
            appendPolyline.points889 = points[889];
            appendPolyline.points890 = points[890];
            appendPolyline.points891 = points[891];
            appendPolyline.points892 = points[892];
            appendPolyline.points893 = points[893];
            appendPolyline.points894 = points[894];
            appendPolyline.points895 = points[895];
            appendPolyline.points896 = points[896];
            appendPolyline.points897 = points[897];
            appendPolyline.points898 = points[898];
            appendPolyline.points899 = points[899];
            appendPolyline.points900 = points[900];
            appendPolyline.points901 = points[901];
            appendPolyline.points902 = points[902];
            appendPolyline.points903 = points[903];
            appendPolyline.points904 = points[904];
            appendPolyline.points905 = points[905];
            appendPolyline.points906 = points[906];
            appendPolyline.points907 = points[907];
            appendPolyline.points908 = points[908];
            appendPolyline.points909 = points[909];
            appendPolyline.points910 = points[910];
            appendPolyline.points911 = points[911];
            appendPolyline.points912 = points[912];
            appendPolyline.points913 = points[913];
            appendPolyline.points914 = points[914];
            appendPolyline.points915 = points[915];
            appendPolyline.points916 = points[916];
            appendPolyline.points917 = points[917];
            appendPolyline.points918 = points[918];
            appendPolyline.points919 = points[919];
            appendPolyline.points920 = points[920];
            appendPolyline.points921 = points[921];
            appendPolyline.points922 = points[922];
            appendPolyline.points923 = points[923];
            appendPolyline.points924 = points[924];
            appendPolyline.points925 = points[925];
            appendPolyline.points926 = points[926];
            appendPolyline.points927 = points[927];
            appendPolyline.points928 = points[928];
            appendPolyline.points929 = points[929];
            appendPolyline.points930 = points[930];
            appendPolyline.points931 = points[931];
            appendPolyline.points932 = points[932];
            appendPolyline.points933 = points[933];
            appendPolyline.points934 = points[934];
            appendPolyline.points935 = points[935];
            appendPolyline.points936 = points[936];
            appendPolyline.points937 = points[937];
            appendPolyline.points938 = points[938];
            appendPolyline.points939 = points[939];
            appendPolyline.points940 = points[940];
            appendPolyline.points941 = points[941];
            appendPolyline.points942 = points[942];
            appendPolyline.points943 = points[943];
            appendPolyline.points944 = points[944];
            appendPolyline.points945 = points[945];
            appendPolyline.points946 = points[946];
            appendPolyline.points947 = points[947];
            appendPolyline.points948 = points[948];
            appendPolyline.points949 = points[949];
            appendPolyline.points950 = points[950];
            appendPolyline.points951 = points[951];
            appendPolyline.points952 = points[952];
            appendPolyline.points953 = points[953];
            appendPolyline.points954 = points[954];
            appendPolyline.points955 = points[955];
            appendPolyline.points956 = points[956];
            appendPolyline.points957 = points[957];
            appendPolyline.points958 = points[958];
            appendPolyline.points959 = points[959];
            appendPolyline.points960 = points[960];
            appendPolyline.points961 = points[961];
            appendPolyline.points962 = points[962];
            appendPolyline.points963 = points[963];
            appendPolyline.points964 = points[964];
            appendPolyline.points965 = points[965];
            appendPolyline.points966 = points[966];
            appendPolyline.points967 = points[967];
            appendPolyline.points968 = points[968];
            appendPolyline.points969 = points[969];
            appendPolyline.points970 = points[970];
            appendPolyline.points971 = points[971];
            appendPolyline.points972 = points[972];
            appendPolyline.points973 = points[973];
            appendPolyline.points974 = points[974];
            appendPolyline.points975 = points[975];
            appendPolyline.points976 = points[976];
            appendPolyline.points977 = points[977];
            appendPolyline.points978 = points[978];
            appendPolyline.points979 = points[979];
            appendPolyline.points980 = points[980];
            appendPolyline.points981 = points[981];
            appendPolyline.points982 = points[982];
            appendPolyline.points983 = points[983];
            appendPolyline.points984 = points[984];
            appendPolyline.points985 = points[985];
            appendPolyline.points986 = points[986];
            appendPolyline.points987 = points[987];
            appendPolyline.points988 = points[988];
            appendPolyline.points989 = points[989];
            appendPolyline.points990 = points[990];
            appendPolyline.points991 = points[991];
            appendPolyline.points992 = points[992];
            appendPolyline.points993 = points[993];
            appendPolyline.points994 = points[994];
            appendPolyline.points995 = points[995];
            appendPolyline.points996 = points[996];
            appendPolyline.points997 = points[997];
            appendPolyline.points998 = points[998];
            appendPolyline.points999 = points[999];
            appendPolyline.points1000 = points[1000];
            appendPolyline.points1001 = points[1001];
            appendPolyline.points1002 = points[1002];
            appendPolyline.points1003 = points[1003];
            appendPolyline.points1004 = points[1004];
            appendPolyline.points1005 = points[1005];
            appendPolyline.points1006 = points[1006];
            appendPolyline.points1007 = points[1007];
            appendPolyline.points1008 = points[1008];
            appendPolyline.points1009 = points[1009];
            appendPolyline.points1010 = points[1010];
            // Index 1011 is the last slot, which is one less than the documented maximum of 1012
            // points. A call that uses every slot has entitySize 4088.
            appendPolyline.points1011 = points[1011];
            
            // Marshal.SizeOf measures the unmanaged size of the entire struct, including all 1012
            // slots and the reserved text. This byte count is therefore the same on every call,
            // while entitySize changes with numberOfPoints. With 3 points, for example, entitySize
            // is 52 but the full struct size is still what gets passed here.
            int passedByteCount = Marshal.SizeOf(appendPolyline);
            // Function code 33, the byte count and the struct by reference are handed to the
            // native entry point. Passing by reference lets the entity numbers written on the
            // native side come back into appendPolyline.
            appendAreaResult = dllFunctions.function33area(33, passedByteCount, ref appendPolyline);
            // Only a zero return updates the stored entity numbers. After a nonzero result,
            // entitynumber and nextentitynumber still hold whatever an earlier successful append
            // left there.
            if (appendAreaResult == 0)
            {
                // The numbers taken from the returned struct become the object's current entity
                // pair. Callers read them from the object, because the method itself returns only
                // the status code.
                this.entitynumber = appendPolyline.entityNumber;
                this.nextentitynumber = appendPolyline.nextEntityNumber;
            }
            // functionstatus is set on both paths, and the same field is written by
            // GetPointAlongLine and ConvertCoordinates. It therefore always shows the status of
            // the most recent of the three calls, not necessarily this one.
            this.functionstatus = appendAreaResult;
            // The same code is returned, so callers can test the return value directly instead of
            // reading functionstatus.
            return appendAreaResult;
        }

        /// <summary>
        /// Get X,Y coordinates of point at a given distance and perpendicular offset from the start of a line.
        /// 
        /// </summary>
        /// <param name="layerNumber">Layer for the line</param>
        /// <param name="entityInfo">Information structure for the line</param>
        /// <param name="distance">Description: Distance from start of line Data Type: Long integer Units: Decimal feet Min: 0 Max: +1,048,576 (0 to 1,048,576 feet)</param>
        /// <param name="offset">Description: Perpendicular distance at a right angle to direction of line Data Type: Long integer Units: Decimal feet Min: -1048576 Max: +1048576  (-1,048,576 to +1,048,576 feet) Negative values indicate an offset to the left when facing direction of line; positive values indicate an offset to the right.</param>
        /// <returns>Result</returns>
        public int GetPointAlongLine(int layerNumber, dllFunctions.udtENT entityInfo, int distance, int offset)
        {
            // Fills the request struct for function 34 with the line's layer and info structure,
            // the distance and the offset. On a zero return, the computed point is copied from the
            // struct into this.x and this.y.
            dllFunctions.udtPointAlongLine getPointAlongLineParams = new dllFunctions.udtPointAlongLine();
            // This starting value is replaced by the native call's return before it is ever read.
            int returnResult = 0;
            // The distance is measured from the start of the line in decimal feet, documented as 0
            // to 1,048,576. The value is forwarded without clamping, so a larger or negative
            // distance reaches the native side unchanged.
            getPointAlongLineParams.distance = distance;
            // The line is identified by entityInfo together with layerNumber. Both go into the
            // same request, so they must describe the same line.
            getPointAlongLineParams.entityInfo = entityInfo;
            getPointAlongLineParams.layerNumber = layerNumber;
            // The sign of the offset picks the side, looking along the line's direction: negative
            // is left, positive is right. For example, distance 500 with offset -20 asks for the
            // point 500 feet along the line and 20 feet to its left. An offset of 0 gives a point
            // on the line itself.
            getPointAlongLineParams.offset = offset;
            // x and y are output slots. They are cleared before the call, and their contents are
            // used only if the native side returns 0.
            getPointAlongLineParams.x = 0;
            getPointAlongLineParams.y = 0;
            
            // The byte count is taken from the struct's unmanaged size, so it follows any change
            // to udtPointAlongLine without further edits here.
            int passedByteCount = Marshal.SizeOf(getPointAlongLineParams);
            // Function code 34, the size and the struct are passed by reference. This lets the
            // native side write the point's coordinates back into getPointAlongLineParams.
            returnResult = dllFunctions.function34(34, passedByteCount, ref getPointAlongLineParams);
            // Only a successful call moves the point into the object. After a failure, this.x and
            // this.y keep the point from the last successful call.
            if (returnResult == 0)
            {
                // These are the same x and y slots that were cleared before the call, now holding
                // the coordinates the native side computed.
                this.x = getPointAlongLineParams.x;
                this.y = getPointAlongLineParams.y;
            }
            // The status is stored even on failure, replacing whatever an earlier call left in the
            // shared functionstatus field.
            this.functionstatus = returnResult;
            return returnResult;
        }


        /// <summary>
        /// Converts coordinates from TransCAD map units to X, Y coordinates (easting, northing) and back.  Also converts TransCAD map units to longitude and latitude (+/- decimal format in TransCAD longitude/latitude datum) and back.
        /// 
        /// </summary>
        /// <param name="conversionType">See CoordinateConversionTypes.</param>
        /// <param name="xTM">Description: TransCAD map unit x-coordinate Data Type: Integer (32 bit) (input to TM4 only) Modifiable: Yes (output to DLL, input to TM4) Access: Read/Write</param>
        /// <param name="yTM">Description: TransCAD map unit y-coordinate Data Type: Integer (32 bit) (input to TM4 only) Modifiable: Yes (output to DLL, input to TM4) Access: Read/Write</param>
        /// <param name="xProj">Description: Projection x-coordinate (easting or longitude) Data Type: Double (64 bit) (input to TM4 only) Modifiable: Yes (output to DLL, input to TM4) Access: Read/Write</param>
        /// <param name="yProj">Description: Projection y-coordinate (northing or latitude) Data Type: Double (64 bit) (input to TM4 only) Modifiable: Yes (output to DLL, input to TM4) Access: Read/Write</param>
        /// <returns>Result</returns>
        public int ConvertCoordinates(dllFunctions.CoordinateConversionTypes conversionType, int xTM, int yTM, double xProj, double yProj)
        {
            // Sends one conversion request that carries both coordinate pairs: the 32-bit map-unit
            // pair in x1/y1 and the 64-bit projected or latitude/longitude pair in x2/y2. On a
            // zero return, all four values from the returned struct are stored on the object.
            dllFunctions.udtConvertCoordinates convertCoordsParams = new dllFunctions.udtConvertCoordinates();
            // This value is overwritten by the native call's return before any use.
            int convertCoordsResult = 0;
            // The enum member's underlying integer is what the native side receives as the action.
            // Renumbering CoordinateConversionTypes changes which conversion is performed.
            convertCoordsParams.action = (int)conversionType;
            // Both pairs are sent on every call, whatever the direction. Per the parameter notes,
            // the chosen action decides which pair is input and which is filled in.
            convertCoordsParams.x1 = xTM;
            convertCoordsParams.y1 = yTM;
            // The projected pair is held as doubles so it can carry easting/northing or signed
            // decimal longitude/latitude in the same two slots.
            convertCoordsParams.x2 = xProj;
            convertCoordsParams.y2 = yProj;
            // The reserved text field gets spaces rather than null, so the marshaled struct always
            // carries defined content there.
            convertCoordsParams.future = "                                    ";
            
            // The struct's unmanaged size, including the reserved text, is the byte count the
            // native side receives.
            int passedByteCount = Marshal.SizeOf(convertCoordsParams);
            // Function code 35 with the struct by reference. The converted pair is written back
            // into convertCoordsParams.
            convertCoordsResult = dllFunctions.function35(35, passedByteCount, ref convertCoordsParams);
            // On success, both pairs are copied out, including the one that served as input. The
            // object then holds the map-unit and the projected forms of the same point together.
            // On failure, all four fields keep their earlier values.
            if (convertCoordsResult == 0)
            {
                this.x1 = convertCoordsParams.x1;
                this.y1 = convertCoordsParams.y1;
                // x2 is stored in xlongitude and y2 in ylatitude for every action. After an
                // easting/northing conversion these fields therefore hold easting and northing,
                // not longitude and latitude.
                this.xlongitude = convertCoordsParams.x2;
                this.ylatitude = convertCoordsParams.y2;
            }
            // The shared status field is updated on every outcome, so it always matches the value
            // returned below.
            this.functionstatus = convertCoordsResult;
            return convertCoordsResult;
        }
    }
}
