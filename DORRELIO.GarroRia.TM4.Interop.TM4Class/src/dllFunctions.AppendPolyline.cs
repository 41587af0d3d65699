/*
 * Builds one polyline record from a layer number, a parent feature number, an integer start point,
 * a point count and an array of udtShortPoints. It then passes that record by reference to
 * function33polyline, along with the code 33 and the record's marshalled size. The record is a
 * local built afresh on each call, so nothing in it carries over between calls. After a zero
 * result, the record's entityNumber and nextEntityNumber are copied into the class fields
 * entitynumber and nextentitynumber. The raw result is always stored in functionstatus.
 */
using System.Runtime.InteropServices;

namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
    public partial class dllFunctions
    {
        /// <summary>
        /// Returns exactly what function33polyline returns, and treats only 0 as success. Control
        /// runs straight through with no branches before the call: set the header fields, copy
        /// array entries 0 through 1011 into the point fields, measure the record, make the call,
        /// then publish results. Because entitynumber and nextentitynumber change only on success,
        /// a caller reading them after a nonzero return sees whatever they held before this call.
        /// The caller must check the return value or functionstatus first. Two calls on one
        /// instance write the same three fields, and the later call's values are the ones left.
        /// </summary>
        public int AppendPolyline(int layerNumber, int parentFeatureNumber, int xBegin, int yBegin, int numberOfPoints, udtShortPoints[] points)
        {
            // A new record is created on every call and each header field is assigned explicitly
            // below, so what is sent never depends on an earlier call. The same local is passed by
            // ref further down, which is how values written by the call become readable here
            // afterwards.
            udtAppendPolyline udtData = new udtAppendPolyline();
            // The initial 0 is overwritten by the call's result before anything reads it. If an
            // exception is thrown while the record is being filled, the method leaves before this
            // variable is used at all.
            int functionreturn = 0;
            // entitySize follows the declared count, not the array length: it adds 4 per point to
            // a fixed 40. For numberOfPoints = 10 the value is 10 * 4 + 40 = 80; for 0 it is 40;
            // for 1012 it is 4088. A negative count gives less than 40, for example -5 gives 20.
            // Nothing here limits the count before the multiplication, so any count above
            // 536,870,901 takes the result past the int range.
            udtData.entitySize = numberOfPoints * 4 + 40;
            // Every record built by this method carries the same entityType, 80, whatever the
            // inputs. Changing it here changes the value sent for every polyline appended through
            // this method.
            udtData.entityType = 80;
            // Cleared before the call. After a zero return this field is read back, so the value
            // published in entitynumber is whatever the call left here, never a value set in
            // managed code.
            udtData.entityNumber = 0;
            // Cleared the same way as entityNumber and read back under the same zero-return
            // condition, into nextentitynumber.
            udtData.nextEntityNumber = 0;
            // The parent feature number is stored as featureNumber with no check. A value of 0 or
            // a negative value is passed through to the call unchanged.
            udtData.featureNumber = parentFeatureNumber;
            // The layer number likewise goes through unchecked; this method does not test whether
            // the layer exists or is in any range.
            udtData.layerNumber = layerNumber;
            // The start coordinates are full int values stored as given, while every following
            // point comes from a udtShortPoints entry. The method applies no conversion, scaling
            // or range check to either the start point or the entries.
            udtData.xBegin = xBegin;
            udtData.yBegin = yBegin;
            // numberOfPoints is stored exactly as passed and, apart from this field, drives only
            // entitySize above. It is not compared with points.Length or with the 1012 entries
            // copied below. A count of 3 therefore still causes all 1012 entries to be placed in
            // the record.
            udtData.numberOfPoints = numberOfPoints;
            // unused1 is always filled with three spaces and never left null, so every record sent
            // by this method has identical content in this field.
            udtData.unused1 = "   ";
            // Copying reads fixed indices 0 to 1011, one field per index, with each field's suffix
            // equal to the array index. A shorter array, such as one sized to numberOfPoints, is
            // copied into a 1012-entry one first, so the entries past its end are zero; the
            // caller's array is left as it is. A null array throws NullReferenceException, which
            // leaves the method before function33polyline runs, so entitynumber,
            // nextentitynumber and functionstatus keep their previous values. Entries past index
            // 1011 in a longer array are never read.
            if (points.Length < 1012) System.Array.Resize(ref points, 1012);
            udtData.points0 = points[0];
            udtData.points1 = points[1];
            udtData.points2 = points[2];
            udtData.points3 = points[3];
            udtData.points4 = points[4];
            udtData.points5 = points[5];
            udtData.points6 = points[6];
            udtData.points7 = points[7];
            udtData.points8 = points[8];
            udtData.points9 = points[9];
            udtData.points10 = points[10];
            udtData.points11 = points[11];
            udtData.points12 = points[12];
            udtData.points13 = points[13];
            udtData.points14 = points[14];
            udtData.points15 = points[15];
            udtData.points16 = points[16];
            udtData.points17 = points[17];
            udtData.points18 = points[18];
            udtData.points19 = points[19];
            // Worked case for a short polyline: with numberOfPoints = 20, entries 0 to 19 are the
            // ones the count covers, and entitySize is 20 * 4 + 40 = 120. Copying still continues
            // through this line and on to index 1011, since no line in this sequence tests
            // numberOfPoints.
            udtData.points20 = points[20];
            udtData.points21 = points[21];
            udtData.points22 = points[22];
            udtData.points23 = points[23];
            udtData.points24 = points[24];
            udtData.points25 = points[25];
            udtData.points26 = points[26];
            udtData.points27 = points[27];
            udtData.points28 = points[28];
            udtData.points29 = points[29];
            udtData.points30 = points[30];
            udtData.points31 = points[31];
            udtData.points32 = points[32];
            udtData.points33 = points[33];
            udtData.points34 = points[34];
            udtData.points35 = points[35];
            udtData.points36 = points[36];
            udtData.points37 = points[37];
            udtData.points38 = points[38];
            udtData.points39 = points[39];
            // A caller building a two-point line still needs a 1012-entry array. If it allocates
            // new udtShortPoints[1012] and fills only the first entries, this line and the rest
            // copy the array's default element values, which C# gives to every element the caller
            // never set.
            udtData.points40 = points[40];
            udtData.points41 = points[41];
            udtData.points42 = points[42];
            udtData.points43 = points[43];
            udtData.points44 = points[44];
            udtData.points45 = points[45];
            udtData.points46 = points[46];
            udtData.points47 = points[47];
            udtData.points48 = points[48];
            udtData.points49 = points[49];
            udtData.points50 = points[50];
            udtData.points51 = points[51];
            udtData.points52 = points[52];
            udtData.points53 = points[53];
            udtData.points54 = points[54];
            udtData.points55 = points[55];
            udtData.points56 = points[56];
            udtData.points57 = points[57];
            udtData.points58 = points[58];
            udtData.points59 = points[59];
            udtData.points60 = points[60];
            udtData.points61 = points[61];
            udtData.points62 = points[62];
            udtData.points63 = points[63];
            udtData.points64 = points[64];
            udtData.points65 = points[65];
            udtData.points66 = points[66];
            udtData.points67 = points[67];
            udtData.points68 = points[68];
            udtData.points69 = points[69];
            udtData.points70 = points[70];
            udtData.points71 = points[71];
            udtData.points72 = points[72];
            udtData.points73 = points[73];
            udtData.points74 = points[74];
            udtData.points75 = points[75];
            udtData.points76 = points[76];
            udtData.points77 = points[77];
            udtData.points78 = points[78];
            udtData.points79 = points[79];
            udtData.points80 = points[80];
            udtData.points81 = points[81];
            udtData.points82 = points[82];
            udtData.points83 = points[83];
            udtData.points84 = points[84];
            udtData.points85 = points[85];
            udtData.points86 = points[86];
            udtData.points87 = points[87];
            udtData.points88 = points[88];
            udtData.points89 = points[89];
            udtData.points90 = points[90];
            udtData.points91 = points[91];
            udtData.points92 = points[92];
            udtData.points93 = points[93];
            udtData.points94 = points[94];
            udtData.points95 = points[95];
            udtData.points96 = points[96];
            udtData.points97 = points[97];
            udtData.points98 = points[98];
            udtData.points99 = points[99];
            // If the caller passes an array of exactly 100 entries, execution stops on this line.
            // points[100] is out of range, so IndexOutOfRangeException is thrown. The record
            // filled so far, points0 through points99, is discarded along with the local, and
            // function33polyline is never called.
            udtData.points100 = points[100];
            udtData.points101 = points[101];
            udtData.points102 = points[102];
            udtData.points103 = points[103];
            udtData.points104 = points[104];
            udtData.points105 = points[105];
            udtData.points106 = points[106];
            udtData.points107 = points[107];
            udtData.points108 = points[108];
            udtData.points109 = points[109];
            udtData.points110 = points[110];
            udtData.points111 = points[111];
            udtData.points112 = points[112];
            udtData.points113 = points[113];
            udtData.points114 = points[114];
            udtData.points115 = points[115];
            udtData.points116 = points[116];
            udtData.points117 = points[117];
            udtData.points118 = points[118];
            udtData.points119 = points[119];
            udtData.points120 = points[120];
            udtData.points121 = points[121];
            udtData.points122 = points[122];
            udtData.points123 = points[123];
            udtData.points124 = points[124];
            udtData.points125 = points[125];
            udtData.points126 = points[126];
            udtData.points127 = points[127];
            udtData.points128 = points[128];
            udtData.points129 = points[129];
            udtData.points130 = points[130];
            udtData.points131 = points[131];
            udtData.points132 = points[132];
            udtData.points133 = points[133];
            udtData.points134 = points[134];
            udtData.points135 = points[135];
            udtData.points136 = points[136];
            udtData.points137 = points[137];
            udtData.points138 = points[138];
            udtData.points139 = points[139];
            udtData.points140 = points[140];
            udtData.points141 = points[141];
            udtData.points142 = points[142];
            udtData.points143 = points[143];
            udtData.points144 = points[144];
            udtData.points145 = points[145];
            udtData.points146 = points[146];
            udtData.points147 = points[147];
            udtData.points148 = points[148];
            udtData.points149 = points[149];
            udtData.points150 = points[150];
            udtData.points151 = points[151];
            udtData.points152 = points[152];
            udtData.points153 = points[153];
            udtData.points154 = points[154];
            udtData.points155 = points[155];
            udtData.points156 = points[156];
            udtData.points157 = points[157];
            udtData.points158 = points[158];
            udtData.points159 = points[159];
            udtData.points160 = points[160];
            udtData.points161 = points[161];
            udtData.points162 = points[162];
            udtData.points163 = points[163];
            udtData.points164 = points[164];
            udtData.points165 = points[165];
            udtData.points166 = points[166];
            udtData.points167 = points[167];
            udtData.points168 = points[168];
            udtData.points169 = points[169];
            udtData.points170 = points[170];
            udtData.points171 = points[171];
            udtData.points172 = points[172];
            udtData.points173 = points[173];
            udtData.points174 = points[174];
            udtData.points175 = points[175];
            udtData.points176 = points[176];
            udtData.points177 = points[177];
            udtData.points178 = points[178];
            udtData.points179 = points[179];
            udtData.points180 = points[180];
            udtData.points181 = points[181];
            udtData.points182 = points[182];
            udtData.points183 = points[183];
            udtData.points184 = points[184];
            udtData.points185 = points[185];
            udtData.points186 = points[186];
            udtData.points187 = points[187];
            udtData.points188 = points[188];
            udtData.points189 = points[189];
            udtData.points190 = points[190];
            udtData.points191 = points[191];
            udtData.points192 = points[192];
            udtData.points193 = points[193];
            udtData.points194 = points[194];
            udtData.points195 = points[195];
            udtData.points196 = points[196];
            udtData.points197 = points[197];
            udtData.points198 = points[198];
            udtData.points199 = points[199];
            // The work done in this sequence is the same on every call: 1012 reads from the array
            // and 1012 field writes, whether numberOfPoints is 1 or 1012. The time this method
            // spends before the call does not shrink for short polylines.
            udtData.points200 = points[200];
            udtData.points201 = points[201];
            udtData.points202 = points[202];
            udtData.points203 = points[203];
            udtData.points204 = points[204];
            udtData.points205 = points[205];
            udtData.points206 = points[206];
            udtData.points207 = points[207];
            udtData.points208 = points[208];
            udtData.points209 = points[209];
            udtData.points210 = points[210];
            udtData.points211 = points[211];
            udtData.points212 = points[212];
            udtData.points213 = points[213];
            udtData.points214 = points[214];
            udtData.points215 = points[215];
            udtData.points216 = points[216];
            udtData.points217 = points[217];
            udtData.points218 = points[218];
            udtData.points219 = points[219];
            udtData.points220 = points[220];
            udtData.points221 = points[221];
            udtData.points222 = points[222];
            udtData.points223 = points[223];
            udtData.points224 = points[224];
            udtData.points225 = points[225];
            udtData.points226 = points[226];
            udtData.points227 = points[227];
            udtData.points228 = points[228];
            udtData.points229 = points[229];
            udtData.points230 = points[230];
            udtData.points231 = points[231];
            udtData.points232 = points[232];
            udtData.points233 = points[233];
            udtData.points234 = points[234];
            udtData.points235 = points[235];
            udtData.points236 = points[236];
            udtData.points237 = points[237];
            udtData.points238 = points[238];
            udtData.points239 = points[239];
            udtData.points240 = points[240];
            udtData.points241 = points[241];
            udtData.points242 = points[242];
            udtData.points243 = points[243];
            udtData.points244 = points[244];
            udtData.points245 = points[245];
            udtData.points246 = points[246];
            udtData.points247 = points[247];
            udtData.points248 = points[248];
            udtData.points249 = points[249];
            udtData.points250 = points[250];
            udtData.points251 = points[251];
            udtData.points252 = points[252];
            udtData.points253 = points[253];
            udtData.points254 = points[254];
            udtData.points255 = points[255];
            udtData.points256 = points[256];
            udtData.points257 = points[257];
            udtData.points258 = points[258];
            udtData.points259 = points[259];
            udtData.points260 = points[260];
            udtData.points261 = points[261];
            udtData.points262 = points[262];
            udtData.points263 = points[263];
            udtData.points264 = points[264];
            udtData.points265 = points[265];
            udtData.points266 = points[266];
            udtData.points267 = points[267];
            udtData.points268 = points[268];
            udtData.points269 = points[269];
            udtData.points270 = points[270];
            udtData.points271 = points[271];
            udtData.points272 = points[272];
            udtData.points273 = points[273];
            udtData.points274 = points[274];
            udtData.points275 = points[275];
            udtData.points276 = points[276];
            udtData.points277 = points[277];
            udtData.points278 = points[278];
            udtData.points279 = points[279];
            udtData.points280 = points[280];
            udtData.points281 = points[281];
            udtData.points282 = points[282];
            udtData.points283 = points[283];
            udtData.points284 = points[284];
            udtData.points285 = points[285];
            udtData.points286 = points[286];
            udtData.points287 = points[287];
            udtData.points288 = points[288];
            udtData.points289 = points[289];
            udtData.points290 = points[290];
            udtData.points291 = points[291];
            udtData.points292 = points[292];
            udtData.points293 = points[293];
            udtData.points294 = points[294];
            udtData.points295 = points[295];
            udtData.points296 = points[296];
            udtData.points297 = points[297];
            udtData.points298 = points[298];
            udtData.points299 = points[299];
            // There is no loop, so each field name and its index are written out by hand. When
            // editing, the suffix on the left and the index on the right must stay equal.
            // Otherwise a point lands in a different slot, and neither the compiler nor the
            // runtime reports it.
            udtData.points300 = points[300];
            udtData.points301 = points[301];
            udtData.points302 = points[302];
            udtData.points303 = points[303];
            udtData.points304 = points[304];
            udtData.points305 = points[305];
            udtData.points306 = points[306];
            udtData.points307 = points[307];
            udtData.points308 = points[308];
            udtData.points309 = points[309];
            udtData.points310 = points[310];
            udtData.points311 = points[311];
            udtData.points312 = points[312];
            udtData.points313 = points[313];
            udtData.points314 = points[314];
            udtData.points315 = points[315];
            udtData.points316 = points[316];
            udtData.points317 = points[317];
            udtData.points318 = points[318];
            udtData.points319 = points[319];
            udtData.points320 = points[320];
            udtData.points321 = points[321];
            udtData.points322 = points[322];
            udtData.points323 = points[323];
            udtData.points324 = points[324];
            udtData.points325 = points[325];
            udtData.points326 = points[326];
            udtData.points327 = points[327];
            udtData.points328 = points[328];
            udtData.points329 = points[329];
            udtData.points330 = points[330];
            udtData.points331 = points[331];
            udtData.points332 = points[332];
            udtData.points333 = points[333];
            udtData.points334 = points[334];
            udtData.points335 = points[335];
            udtData.points336 = points[336];
            udtData.points337 = points[337];
            udtData.points338 = points[338];
            udtData.points339 = points[339];
            udtData.points340 = points[340];
            udtData.points341 = points[341];
            udtData.points342 = points[342];
            udtData.points343 = points[343];
            udtData.points344 = points[344];
            udtData.points345 = points[345];
            udtData.points346 = points[346];
            udtData.points347 = points[347];
            udtData.points348 = points[348];
            udtData.points349 = points[349];
            udtData.points350 = points[350];
            udtData.points351 = points[351];
            udtData.points352 = points[352];
            udtData.points353 = points[353];
            udtData.points354 = points[354];
            udtData.points355 = points[355];
            udtData.points356 = points[356];
            udtData.points357 = points[357];
            udtData.points358 = points[358];
            udtData.points359 = points[359];
            udtData.points360 = points[360];
            udtData.points361 = points[361];
            udtData.points362 = points[362];
            udtData.points363 = points[363];
            udtData.points364 = points[364];
            udtData.points365 = points[365];
            udtData.points366 = points[366];
            udtData.points367 = points[367];
            udtData.points368 = points[368];
            udtData.points369 = points[369];
            udtData.points370 = points[370];
            udtData.points371 = points[371];
            udtData.points372 = points[372];
            udtData.points373 = points[373];
            udtData.points374 = points[374];
            udtData.points375 = points[375];
            udtData.points376 = points[376];
            udtData.points377 = points[377];
            udtData.points378 = points[378];
            udtData.points379 = points[379];
            udtData.points380 = points[380];
            udtData.points381 = points[381];
            udtData.points382 = points[382];
            udtData.points383 = points[383];
            udtData.points384 = points[384];
            udtData.points385 = points[385];
            udtData.points386 = points[386];
            udtData.points387 = points[387];
            udtData.points388 = points[388];
            udtData.points389 = points[389];
            udtData.points390 = points[390];
            udtData.points391 = points[391];
            udtData.points392 = points[392];
            udtData.points393 = points[393];
            udtData.points394 = points[394];
            udtData.points395 = points[395];
            udtData.points396 = points[396];
            udtData.points397 = points[397];
            udtData.points398 = points[398];
            udtData.points399 = points[399];
            // All header fields were set before copying began, and assignments to separate fields
            // do not affect one another, so their relative order does not matter. The rule the
            // order does keep is that every assignment finishes before function33polyline is
            // called, since the call receives the record as it stands at that moment.
            udtData.points400 = points[400];
            udtData.points401 = points[401];
            udtData.points402 = points[402];
            udtData.points403 = points[403];
            udtData.points404 = points[404];
            udtData.points405 = points[405];
            udtData.points406 = points[406];
            udtData.points407 = points[407];
            udtData.points408 = points[408];
            udtData.points409 = points[409];
            udtData.points410 = points[410];
            udtData.points411 = points[411];
            udtData.points412 = points[412];
            udtData.points413 = points[413];
            udtData.points414 = points[414];
            udtData.points415 = points[415];
            udtData.points416 = points[416];
            udtData.points417 = points[417];
            udtData.points418 = points[418];
            udtData.points419 = points[419];
            udtData.points420 = points[420];
            udtData.points421 = points[421];
            udtData.points422 = points[422];
            udtData.points423 = points[423];
            udtData.points424 = points[424];
            udtData.points425 = points[425];
            udtData.points426 = points[426];
            udtData.points427 = points[427];
            udtData.points428 = points[428];
            udtData.points429 = points[429];
            udtData.points430 = points[430];
            udtData.points431 = points[431];
            udtData.points432 = points[432];
            udtData.points433 = points[433];
            udtData.points434 = points[434];
            udtData.points435 = points[435];
            udtData.points436 = points[436];
            udtData.points437 = points[437];
            udtData.points438 = points[438];
            udtData.points439 = points[439];
            udtData.points440 = points[440];
            udtData.points441 = points[441];
            udtData.points442 = points[442];
            udtData.points443 = points[443];
            udtData.points444 = points[444];
            udtData.points445 = points[445];
            udtData.points446 = points[446];
            udtData.points447 = points[447];
            udtData.points448 = points[448];
            udtData.points449 = points[449];
            udtData.points450 = points[450];
            udtData.points451 = points[451];
            udtData.points452 = points[452];
            udtData.points453 = points[453];
            udtData.points454 = points[454];
            udtData.points455 = points[455];
            udtData.points456 = points[456];
            udtData.points457 = points[457];
            udtData.points458 = points[458];
            udtData.points459 = points[459];
            udtData.points460 = points[460];
            udtData.points461 = points[461];
            udtData.points462 = points[462];
            udtData.points463 = points[463];
            udtData.points464 = points[464];
            udtData.points465 = points[465];
            udtData.points466 = points[466];
            udtData.points467 = points[467];
            udtData.points468 = points[468];
            udtData.points469 = points[469];
            udtData.points470 = points[470];
            udtData.points471 = points[471];
            udtData.points472 = points[472];
            udtData.points473 = points[473];
            udtData.points474 = points[474];
            udtData.points475 = points[475];
            udtData.points476 = points[476];
            udtData.points477 = points[477];
            udtData.points478 = points[478];
            udtData.points479 = points[479];
            udtData.points480 = points[480];
            udtData.points481 = points[481];
            udtData.points482 = points[482];
            udtData.points483 = points[483];
            udtData.points484 = points[484];
            udtData.points485 = points[485];
            udtData.points486 = points[486];
            udtData.points487 = points[487];
            udtData.points488 = points[488];
            udtData.points489 = points[489];
            udtData.points490 = points[490];
            udtData.points491 = points[491];
            udtData.points492 = points[492];
            udtData.points493 = points[493];
            udtData.points494 = points[494];
            udtData.points495 = points[495];
            udtData.points496 = points[496];
            udtData.points497 = points[497];
            udtData.points498 = points[498];
            udtData.points499 = points[499];
            // Midpoint example: with numberOfPoints = 500 the record's entitySize is 2040. This
            // entry, index 500, is the first one beyond the declared count. It is still copied,
            // because the code fixes how many entries are copied and the count plays no part.
            udtData.points500 = points[500];
            udtData.points501 = points[501];
            udtData.points502 = points[502];
            udtData.points503 = points[503];
            udtData.points504 = points[504];
            udtData.points505 = points[505];
            udtData.points506 = points[506];
            udtData.points507 = points[507];
            udtData.points508 = points[508];
            udtData.points509 = points[509];
            udtData.points510 = points[510];
            udtData.points511 = points[511];
            udtData.points512 = points[512];
            udtData.points513 = points[513];
            udtData.points514 = points[514];
            udtData.points515 = points[515];
            udtData.points516 = points[516];
            udtData.points517 = points[517];
            udtData.points518 = points[518];
            udtData.points519 = points[519];
            udtData.points520 = points[520];
            udtData.points521 = points[521];
            udtData.points522 = points[522];
            udtData.points523 = points[523];
            udtData.points524 = points[524];
            udtData.points525 = points[525];
            udtData.points526 = points[526];
            udtData.points527 = points[527];
            udtData.points528 = points[528];
            udtData.points529 = points[529];
            udtData.points530 = points[530];
            udtData.points531 = points[531];
            udtData.points532 = points[532];
            udtData.points533 = points[533];
            udtData.points534 = points[534];
            udtData.points535 = points[535];
            udtData.points536 = points[536];
            udtData.points537 = points[537];
            udtData.points538 = points[538];
            udtData.points539 = points[539];
            udtData.points540 = points[540];
            udtData.points541 = points[541];
            udtData.points542 = points[542];
            udtData.points543 = points[543];
            udtData.points544 = points[544];
            udtData.points545 = points[545];
            udtData.points546 = points[546];
            udtData.points547 = points[547];
            udtData.points548 = points[548];
            udtData.points549 = points[549];
            udtData.points550 = points[550];
            udtData.points551 = points[551];
            udtData.points552 = points[552];
            udtData.points553 = points[553];
            udtData.points554 = points[554];
            udtData.points555 = points[555];
            udtData.points556 = points[556];
            udtData.points557 = points[557];
            udtData.points558 = points[558];
            udtData.points559 = points[559];
            udtData.points560 = points[560];
            udtData.points561 = points[561];
            udtData.points562 = points[562];
            udtData.points563 = points[563];
            udtData.points564 = points[564];
            udtData.points565 = points[565];
            udtData.points566 = points[566];
            udtData.points567 = points[567];
            udtData.points568 = points[568];
            udtData.points569 = points[569];
            udtData.points570 = points[570];
            udtData.points571 = points[571];
            udtData.points572 = points[572];
            udtData.points573 = points[573];
            udtData.points574 = points[574];
            udtData.points575 = points[575];
            udtData.points576 = points[576];
            udtData.points577 = points[577];
            udtData.points578 = points[578];
            udtData.points579 = points[579];
            udtData.points580 = points[580];
            udtData.points581 = points[581];
            udtData.points582 = points[582];
            udtData.points583 = points[583];
            udtData.points584 = points[584];
            udtData.points585 = points[585];
            udtData.points586 = points[586];
            udtData.points587 = points[587];
            udtData.points588 = points[588];
            udtData.points589 = points[589];
            udtData.points590 = points[590];
            udtData.points591 = points[591];
            udtData.points592 = points[592];
            udtData.points593 = points[593];
            udtData.points594 = points[594];
            udtData.points595 = points[595];
            udtData.points596 = points[596];
            udtData.points597 = points[597];
            udtData.points598 = points[598];
            udtData.points599 = points[599];
            // With numberOfPoints = 600, entitySize is 2440. The count and entitySize stay in step
            // only through the formula near the top. Adding or removing point fields in this
            // sequence would not by itself change entitySize, so both places need editing
            // together.
            udtData.points600 = points[600];
            udtData.points601 = points[601];
            udtData.points602 = points[602];
            udtData.points603 = points[603];
            udtData.points604 = points[604];
            udtData.points605 = points[605];
            udtData.points606 = points[606];
            udtData.points607 = points[607];
            udtData.points608 = points[608];
            udtData.points609 = points[609];
            udtData.points610 = points[610];
            udtData.points611 = points[611];
            udtData.points612 = points[612];
            udtData.points613 = points[613];
            udtData.points614 = points[614];
            udtData.points615 = points[615];
            udtData.points616 = points[616];
            udtData.points617 = points[617];
            udtData.points618 = points[618];
            udtData.points619 = points[619];
            udtData.points620 = points[620];
            udtData.points621 = points[621];
            udtData.points622 = points[622];
            udtData.points623 = points[623];
            udtData.points624 = points[624];
            udtData.points625 = points[625];
            udtData.points626 = points[626];
            udtData.points627 = points[627];
            udtData.points628 = points[628];
            udtData.points629 = points[629];
            udtData.points630 = points[630];
            udtData.points631 = points[631];
            udtData.points632 = points[632];
            udtData.points633 = points[633];
            udtData.points634 = points[634];
            udtData.points635 = points[635];
            udtData.points636 = points[636];
            udtData.points637 = points[637];
            udtData.points638 = points[638];
            udtData.points639 = points[639];
            udtData.points640 = points[640];
            udtData.points641 = points[641];
            udtData.points642 = points[642];
            udtData.points643 = points[643];
            udtData.points644 = points[644];
            udtData.points645 = points[645];
            udtData.points646 = points[646];
            udtData.points647 = points[647];
            udtData.points648 = points[648];
            udtData.points649 = points[649];
            udtData.points650 = points[650];
            udtData.points651 = points[651];
            udtData.points652 = points[652];
            udtData.points653 = points[653];
            udtData.points654 = points[654];
            udtData.points655 = points[655];
            udtData.points656 = points[656];
            udtData.points657 = points[657];
            udtData.points658 = points[658];
            udtData.points659 = points[659];
            udtData.points660 = points[660];
            udtData.points661 = points[661];
            udtData.points662 = points[662];
            udtData.points663 = points[663];
            udtData.points664 = points[664];
            udtData.points665 = points[665];
            udtData.points666 = points[666];
            udtData.points667 = points[667];
            udtData.points668 = points[668];
            udtData.points669 = points[669];
            udtData.points670 = points[670];
            udtData.points671 = points[671];
            udtData.points672 = points[672];
            udtData.points673 = points[673];
            udtData.points674 = points[674];
            udtData.points675 = points[675];
            udtData.points676 = points[676];
            udtData.points677 = points[677];
            udtData.points678 = points[678];
            udtData.points679 = points[679];
            udtData.points680 = points[680];
            udtData.points681 = points[681];
            udtData.points682 = points[682];
            udtData.points683 = points[683];
            udtData.points684 = points[684];
            udtData.points685 = points[685];
            udtData.points686 = points[686];
            udtData.points687 = points[687];
            udtData.points688 = points[688];
            udtData.points689 = points[689];
            udtData.points690 = points[690];
            udtData.points691 = points[691];
            udtData.points692 = points[692];
            udtData.points693 = points[693];
            udtData.points694 = points[694];
            udtData.points695 = points[695];
            udtData.points696 = points[696];
            udtData.points697 = points[697];
            udtData.points698 = points[698];
            udtData.points699 = points[699];
            udtData.points700 = points[700];
            udtData.points701 = points[701];
            udtData.points702 = points[702];
            udtData.points703 = points[703];
            udtData.points704 = points[704];
            udtData.points705 = points[705];
            udtData.points706 = points[706];
            udtData.points707 = points[707];
            udtData.points708 = points[708];
            udtData.points709 = points[709];
            udtData.points710 = points[710];
            udtData.points711 = points[711];
            udtData.points712 = points[712];
            udtData.points713 = points[713];
            udtData.points714 = points[714];
            udtData.points715 = points[715];
            udtData.points716 = points[716];
            udtData.points717 = points[717];
            udtData.points718 = points[718];
            udtData.points719 = points[719];
            udtData.points720 = points[720];
            udtData.points721 = points[721];
            udtData.points722 = points[722];
            udtData.points723 = points[723];
            udtData.points724 = points[724];
            udtData.points725 = points[725];
            udtData.points726 = points[726];
            udtData.points727 = points[727];
            udtData.points728 = points[728];
            udtData.points729 = points[729];
            udtData.points730 = points[730];
            udtData.points731 = points[731];
            udtData.points732 = points[732];
            udtData.points733 = points[733];
            udtData.points734 = points[734];
            udtData.points735 = points[735];
            udtData.points736 = points[736];
            udtData.points737 = points[737];
            udtData.points738 = points[738];
            udtData.points739 = points[739];
            udtData.points740 = points[740];
            udtData.points741 = points[741];
            udtData.points742 = points[742];
            udtData.points743 = points[743];
            udtData.points744 = points[744];
            udtData.points745 = points[745];
            udtData.points746 = points[746];
            udtData.points747 = points[747];
            udtData.points748 = points[748];
            udtData.points749 = points[749];
            // The caller's array is only read here, never written. Its entries are the same after
            // the method returns as before, whatever the call writes into the record.
            udtData.points750 = points[750];
            udtData.points751 = points[751];
            udtData.points752 = points[752];
            udtData.points753 = points[753];
            udtData.points754 = points[754];
            udtData.points755 = points[755];
            udtData.points756 = points[756];
            udtData.points757 = points[757];
            udtData.points758 = points[758];
            udtData.points759 = points[759];
            udtData.points760 = points[760];
            udtData.points761 = points[761];
            udtData.points762 = points[762];
            udtData.points763 = points[763];
            udtData.points764 = points[764];
            udtData.points765 = points[765];
            udtData.points766 = points[766];
            udtData.points767 = points[767];
            udtData.points768 = points[768];
            udtData.points769 = points[769];
            udtData.points770 = points[770];
            udtData.points771 = points[771];
            udtData.points772 = points[772];
            udtData.points773 = points[773];
            udtData.points774 = points[774];
            udtData.points775 = points[775];
            udtData.points776 = points[776];
            udtData.points777 = points[777];
            udtData.points778 = points[778];
            udtData.points779 = points[779];
            udtData.points780 = points[780];
            udtData.points781 = points[781];
            udtData.points782 = points[782];
            udtData.points783 = points[783];
            udtData.points784 = points[784];
            udtData.points785 = points[785];
            udtData.points786 = points[786];
            udtData.points787 = points[787];
            udtData.points788 = points[788];
            udtData.points789 = points[789];
            udtData.points790 = points[790];
            udtData.points791 = points[791];
            udtData.points792 = points[792];
            udtData.points793 = points[793];
            udtData.points794 = points[794];
            udtData.points795 = points[795];
            udtData.points796 = points[796];
            udtData.points797 = points[797];
            udtData.points798 = points[798];
            udtData.points799 = points[799];
            udtData.points800 = points[800];
            udtData.points801 = points[801];
            udtData.points802 = points[802];
            udtData.points803 = points[803];
            udtData.points804 = points[804];
            udtData.points805 = points[805];
            udtData.points806 = points[806];
            udtData.points807 = points[807];
            udtData.points808 = points[808];
            udtData.points809 = points[809];
            udtData.points810 = points[810];
            udtData.points811 = points[811];
            udtData.points812 = points[812];
            udtData.points813 = points[813];
            udtData.points814 = points[814];
            udtData.points815 = points[815];
            udtData.points816 = points[816];
            udtData.points817 = points[817];
            udtData.points818 = points[818];
            udtData.points819 = points[819];
            udtData.points820 = points[820];
            udtData.points821 = points[821];
            udtData.points822 = points[822];
            udtData.points823 = points[823];
            udtData.points824 = points[824];
            udtData.points825 = points[825];
            udtData.points826 = points[826];
            udtData.points827 = points[827];
            udtData.points828 = points[828];
            udtData.points829 = points[829];
            udtData.points830 = points[830];
            udtData.points831 = points[831];
            udtData.points832 = points[832];
            udtData.points833 = points[833];
            udtData.points834 = points[834];
            udtData.points835 = points[835];
            udtData.points836 = points[836];
            udtData.points837 = points[837];
            udtData.points838 = points[838];
            udtData.points839 = points[839];
            udtData.points840 = points[840];
            udtData.points841 = points[841];
            udtData.points842 = points[842];
            udtData.points843 = points[843];
            udtData.points844 = points[844];
            udtData.points845 = points[845];
            udtData.points846 = points[846];
            udtData.points847 = points[847];
            udtData.points848 = points[848];
            udtData.points849 = points[849];
            udtData.points850 = points[850];
            udtData.points851 = points[851];
            udtData.points852 = points[852];
            udtData.points853 = points[853];
            udtData.points854 = points[854];
            udtData.points855 = points[855];
            udtData.points856 = points[856];
            udtData.points857 = points[857];
            udtData.points858 = points[858];
            udtData.points859 = points[859];
            udtData.points860 = points[860];
            udtData.points861 = points[861];
            udtData.points862 = points[862];
            udtData.points863 = points[863];
            udtData.points864 = points[864];
            udtData.points865 = points[865];
            udtData.points866 = points[866];
            udtData.points867 = points[867];
            udtData.points868 = points[868];
            udtData.points869 = points[869];
            udtData.points870 = points[870];
            udtData.points871 = points[871];
            udtData.points872 = points[872];
            udtData.points873 = points[873];
            udtData.points874 = points[874];
            udtData.points875 = points[875];
            udtData.points876 = points[876];
            udtData.points877 = points[877];
            udtData.points878 = points[878];
            udtData.points879 = points[879];
            udtData.points880 = points[880];
            udtData.points881 = points[881];
            udtData.points882 = points[882];
            udtData.points883 = points[883];
            udtData.points884 = points[884];
            udtData.points885 = points[885];
            udtData.points886 = points[886];
            udtData.points887 = points[887];
            udtData.points888 = points[888];
            udtData.points889 = points[889];
            udtData.points890 = points[890];
            udtData.points891 = points[891];
            udtData.points892 = points[892];
            udtData.points893 = points[893];
            udtData.points894 = points[894];
            udtData.points895 = points[895];
            udtData.points896 = points[896];
            udtData.points897 = points[897];
            udtData.points898 = points[898];
            udtData.points899 = points[899];
            // The number of entries copied is 1011 - 0 + 1 = 1012. From this line, index 900,
            // there are 112 still to go. An array holding anywhere from 900 to 1011 entries
            // therefore fails somewhere in this last stretch rather than earlier.
            udtData.points900 = points[900];
            udtData.points901 = points[901];
            udtData.points902 = points[902];
            udtData.points903 = points[903];
            udtData.points904 = points[904];
            udtData.points905 = points[905];
            udtData.points906 = points[906];
            udtData.points907 = points[907];
            udtData.points908 = points[908];
            udtData.points909 = points[909];
            udtData.points910 = points[910];
            udtData.points911 = points[911];
            udtData.points912 = points[912];
            udtData.points913 = points[913];
            udtData.points914 = points[914];
            udtData.points915 = points[915];
            udtData.points916 = points[916];
            udtData.points917 = points[917];
            udtData.points918 = points[918];
            udtData.points919 = points[919];
            udtData.points920 = points[920];
            udtData.points921 = points[921];
            udtData.points922 = points[922];
            udtData.points923 = points[923];
            udtData.points924 = points[924];
            udtData.points925 = points[925];
            udtData.points926 = points[926];
            udtData.points927 = points[927];
            udtData.points928 = points[928];
            udtData.points929 = points[929];
            udtData.points930 = points[930];
            udtData.points931 = points[931];
            udtData.points932 = points[932];
            udtData.points933 = points[933];
            udtData.points934 = points[934];
            udtData.points935 = points[935];
            udtData.points936 = points[936];
            udtData.points937 = points[937];
            udtData.points938 = points[938];
            udtData.points939 = points[939];
            udtData.points940 = points[940];
            udtData.points941 = points[941];
            udtData.points942 = points[942];
            udtData.points943 = points[943];
            udtData.points944 = points[944];
            udtData.points945 = points[945];
            udtData.points946 = points[946];
            udtData.points947 = points[947];
            udtData.points948 = points[948];
            udtData.points949 = points[949];
            udtData.points950 = points[950];
            udtData.points951 = points[951];
            udtData.points952 = points[952];
            udtData.points953 = points[953];
            udtData.points954 = points[954];
            udtData.points955 = points[955];
            udtData.points956 = points[956];
            udtData.points957 = points[957];
            udtData.points958 = points[958];
            udtData.points959 = points[959];
            udtData.points960 = points[960];
            udtData.points961 = points[961];
            udtData.points962 = points[962];
            udtData.points963 = points[963];
            udtData.points964 = points[964];
            udtData.points965 = points[965];
            udtData.points966 = points[966];
            udtData.points967 = points[967];
            udtData.points968 = points[968];
            udtData.points969 = points[969];
            udtData.points970 = points[970];
            udtData.points971 = points[971];
            udtData.points972 = points[972];
            udtData.points973 = points[973];
            udtData.points974 = points[974];
            udtData.points975 = points[975];
            udtData.points976 = points[976];
            udtData.points977 = points[977];
            udtData.points978 = points[978];
            udtData.points979 = points[979];
            udtData.points980 = points[980];
            udtData.points981 = points[981];
            udtData.points982 = points[982];
            udtData.points983 = points[983];
            udtData.points984 = points[984];
            udtData.points985 = points[985];
            udtData.points986 = points[986];
            udtData.points987 = points[987];
            udtData.points988 = points[988];
            udtData.points989 = points[989];
            udtData.points990 = points[990];
            udtData.points991 = points[991];
            udtData.points992 = points[992];
            udtData.points993 = points[993];
            udtData.points994 = points[994];
            udtData.points995 = points[995];
            udtData.points996 = points[996];
            udtData.points997 = points[997];
            udtData.points998 = points[998];
            udtData.points999 = points[999];
            // With numberOfPoints = 1000, entitySize is 1000 * 4 + 40 = 4040, and this line copies
            // the first entry beyond that count. The twelve assignments from here through index
            // 1011 run regardless of the count.
            udtData.points1000 = points[1000];
            udtData.points1001 = points[1001];
            udtData.points1002 = points[1002];
            udtData.points1003 = points[1003];
            udtData.points1004 = points[1004];
            udtData.points1005 = points[1005];
            udtData.points1006 = points[1006];
            udtData.points1007 = points[1007];
            udtData.points1008 = points[1008];
            udtData.points1009 = points[1009];
            udtData.points1010 = points[1010];
            // This is the highest index read, which is why the array needs at least 1012 entries.
            // A count of exactly 1012 gives entitySize 4088. A count of 1013 or more gives an
            // entitySize describing more points than this method copies into the record.
            udtData.points1011 = points[1011];
            // Marshal.SizeOf measures the unmanaged size in bytes of the whole record as its
            // layout declares it, including every point field. This value does not follow
            // numberOfPoints, while entitySize does. Both sizes reach the call: this one as a
            // separate argument, entitySize inside the record. For numberOfPoints = 10 the record
            // says 80, while parameterBlockSize is still the size of the full block.
            int parameterBlockSize = System.Runtime.InteropServices.Marshal.SizeOf(udtData);
            // The call receives the code 33, the measured block size and the record by reference.
            // Passing by ref is what lets the call's writes to entityNumber and nextEntityNumber
            // reach udtData, which the lines below read. If the call throws, nothing after it
            // runs, so entitynumber, nextentitynumber and functionstatus keep their old values.
            functionreturn = function33polyline(33, parameterBlockSize, ref udtData);
            // Only an exact 0 counts as success. Any other value, positive or negative, skips the
            // read-back below and is only recorded in functionstatus and returned.
            if (functionreturn == 0)
            {
                // entitynumber is a class field, so the value the call left in entityNumber stays
                // readable by later code after this method returns, until another successful call
                // overwrites it.
                entitynumber = udtData.entityNumber;
                // Updated together with entitynumber under the same condition, so in
                // single-threaded use both fields come from the same successful call.
                nextentitynumber = udtData.nextEntityNumber;
            }
            // functionstatus is set whenever the call returns, success or not. A failed call
            // therefore replaces an earlier success status, unlike the two entity fields, which
            // keep their last successful values. Reading functionstatus is how later code can tell
            // whether entitynumber and nextentitynumber belong to the latest call.
            functionstatus = functionreturn;
            // The caller gets the same value just stored in functionstatus. A 0 means entitynumber
            // and nextentitynumber were just refreshed from the record; any other value means they
            // were left untouched.
            return functionreturn;
        }
    }
}
