/*
 * Declares a private value type whose field order, widths and packing have to match, byte for
 * byte, a record that native code reads. Its rules are therefore about offsets, not behaviour. A
 * fixed header occupies bytes 0 to 43: integers, one byte, a three-byte inline string and two
 * 8-byte doubles. After it come 1,012 consecutive udtShortPoints slots, starting at byte 44. No
 * methods run here, and because the type is private and nested, only members of dllFunctions can
 * create or pass it. Changing a field's type, its position or the packing moves every later
 * offset, so the native side would read the wrong bytes without any error on the managed side.
 */
using System.Runtime.InteropServices;

namespace DORRELIO.GarroRia.TM4.Interop.TM4Class
{
    public partial class dllFunctions
    {
        /// <summary>
        /// Sequential layout makes the marshaler place the fields in exactly the order they are
        /// declared. CharSet.Ansi affects only the string field unused1, because no other field
        /// holds characters. Pack = 4 limits every field's alignment to at most 4 bytes, which is
        /// what puts the doubles at offsets 12 and 20 instead of 16 and 24. Because this is a
        /// struct, assigning it or passing it without ref copies the whole record, all 1,012 point
        /// slots included. A default instance has every number zeroed and unused1 set to null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
        private struct udtAppendPolyline
        {
            /// <summary>
            /// Occupies bytes 0 to 3. As the first field under sequential layout it always starts
            /// at offset 0, with no leading padding.
            /// </summary>
            public int layerNumber;
            /// <summary>
            /// A single unsigned byte at offset 4, so it can hold only 0 to 255. Widening it to
            /// short or int would shift every later field unless the filler after it shrank by the
            /// same amount.
            /// </summary>
            public byte entityType;
            /// <summary>
            /// ByValTStr with SizeConst 3 marshals the string inline as a fixed three-unit
            /// character buffer, not as a pointer. With CharSet.Ansi it spans exactly bytes 5 to 7,
            /// so the next int starts on the 4-byte boundary at offset 8. Removing the field would
            /// still leave entitySize at 8, because the marshaler pads to the boundary. Raising
            /// SizeConst to 4, however, would fill bytes 5 to 8 and push entitySize to offset 12,
            /// which moves everything after it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string unused1;
            /// <summary>
            /// A 4-byte int at offsets 8 to 11. It ends on a 4-byte boundary, so the following
            /// double needs no padding under Pack = 4.
            /// </summary>
            public int entitySize;
            /// <summary>
            /// An 8-byte double at offsets 12 to 19. Without Pack = 4 its natural 8-byte alignment
            /// would insert 4 bytes of padding and start it at 16. That shift of 4 bytes would
            /// carry through the rest of the record: featureNumber would move from 28 to 32 and
            /// points0 from 44 to 48. A double holds whole numbers exactly only up to 2^53, so
            /// values beyond that would lose their low digits.
            /// </summary>
            public double entityNumber;
            /// <summary>
            /// Follows at offsets 20 to 27 with no gap, because 20 is already a multiple of the
            /// capped 4-byte alignment. Like entityNumber, it is carried as a double, so it holds
            /// whole numbers exactly only up to 2^53.
            /// </summary>
            public double nextEntityNumber;
            /// <summary>
            /// A 4-byte int at offsets 28 to 31, directly after the second double.
            /// </summary>
            public int featureNumber;
            /// <summary>
            /// The starting X coordinate, a 4-byte int at offsets 32 to 35. It is declared before
            /// yBegin, and that order has to stay, because swapping the two fields would swap the
            /// bytes the native reader takes as X and Y.
            /// </summary>
            public int xBegin;
            /// <summary>
            /// The starting Y coordinate, a 4-byte int at offsets 36 to 39, directly after xBegin.
            /// </summary>
            public int yBegin;
            /// <summary>
            /// A 4-byte int at offsets 40 to 43, and the last header field, so the header is
            /// exactly 44 bytes. Nothing in the type ties this count to the 1,012 slots below. The
            /// struct enforces no range on it, and every slot is marshaled whatever this value
            /// holds.
            /// </summary>
            public int numberOfPoints;
            /// <summary>
            /// The first point slot begins at byte 44. Since 44 is a multiple of 4 and Pack caps
            /// alignment at 4, no padding comes before it, whatever alignment udtShortPoints has.
            /// Calling the marshaled size of udtShortPoints s, slot n starts at 44 + n·s: a
            /// marshaled type's size is always a multiple of its alignment, so the slots sit back
            /// to back with no gaps.
            /// </summary>
            public udtShortPoints points0;
            /// <summary>
            /// Worked example of the slot formula: if s were 4, points1 would start at 48 and
            /// points10 at 84. Each slot is its own named field rather than an element of an array,
            /// so no index expression can reach slot n. Code has to name pointsN directly to read
            /// or write it.
            /// </summary>
            public udtShortPoints points1;
            public udtShortPoints points2;
            public udtShortPoints points3;
            public udtShortPoints points4;
            public udtShortPoints points5;
            public udtShortPoints points6;
            public udtShortPoints points7;
            public udtShortPoints points8;
            public udtShortPoints points9;
            public udtShortPoints points10;
            public udtShortPoints points11;
            public udtShortPoints points12;
            public udtShortPoints points13;
            public udtShortPoints points14;
            public udtShortPoints points15;
            public udtShortPoints points16;
            public udtShortPoints points17;
            public udtShortPoints points18;
            public udtShortPoints points19;
            public udtShortPoints points20;
            public udtShortPoints points21;
            public udtShortPoints points22;
            public udtShortPoints points23;
            public udtShortPoints points24;
            public udtShortPoints points25;
            public udtShortPoints points26;
            public udtShortPoints points27;
            public udtShortPoints points28;
            public udtShortPoints points29;
            public udtShortPoints points30;
            public udtShortPoints points31;
            public udtShortPoints points32;
            public udtShortPoints points33;
            public udtShortPoints points34;
            public udtShortPoints points35;
            public udtShortPoints points36;
            public udtShortPoints points37;
            public udtShortPoints points38;
            public udtShortPoints points39;
            public udtShortPoints points40;
            public udtShortPoints points41;
            public udtShortPoints points42;
            public udtShortPoints points43;
            public udtShortPoints points44;
            public udtShortPoints points45;
            public udtShortPoints points46;
            public udtShortPoints points47;
            public udtShortPoints points48;
            public udtShortPoints points49;
            public udtShortPoints points50;
            public udtShortPoints points51;
            public udtShortPoints points52;
            public udtShortPoints points53;
            public udtShortPoints points54;
            public udtShortPoints points55;
            public udtShortPoints points56;
            public udtShortPoints points57;
            public udtShortPoints points58;
            public udtShortPoints points59;
            public udtShortPoints points60;
            public udtShortPoints points61;
            public udtShortPoints points62;
            public udtShortPoints points63;
            public udtShortPoints points64;
            public udtShortPoints points65;
            public udtShortPoints points66;
            public udtShortPoints points67;
            public udtShortPoints points68;
            public udtShortPoints points69;
            public udtShortPoints points70;
            public udtShortPoints points71;
            public udtShortPoints points72;
            public udtShortPoints points73;
            public udtShortPoints points74;
            public udtShortPoints points75;
            public udtShortPoints points76;
            public udtShortPoints points77;
            public udtShortPoints points78;
            public udtShortPoints points79;
            public udtShortPoints points80;
            public udtShortPoints points81;
            public udtShortPoints points82;
            public udtShortPoints points83;
            public udtShortPoints points84;
            public udtShortPoints points85;
            public udtShortPoints points86;
            public udtShortPoints points87;
            public udtShortPoints points88;
            public udtShortPoints points89;
            public udtShortPoints points90;
            public udtShortPoints points91;
            public udtShortPoints points92;
            public udtShortPoints points93;
            public udtShortPoints points94;
            public udtShortPoints points95;
            public udtShortPoints points96;
            public udtShortPoints points97;
            public udtShortPoints points98;
            public udtShortPoints points99;
            /// <summary>
            /// Slot 100 starts at 44 + 100·s, the point where 100 full slots lie between the header
            /// and this field.
            /// </summary>
            public udtShortPoints points100;
            public udtShortPoints points101;
            public udtShortPoints points102;
            public udtShortPoints points103;
            public udtShortPoints points104;
            public udtShortPoints points105;
            public udtShortPoints points106;
            public udtShortPoints points107;
            public udtShortPoints points108;
            public udtShortPoints points109;
            public udtShortPoints points110;
            public udtShortPoints points111;
            public udtShortPoints points112;
            public udtShortPoints points113;
            public udtShortPoints points114;
            public udtShortPoints points115;
            public udtShortPoints points116;
            public udtShortPoints points117;
            public udtShortPoints points118;
            public udtShortPoints points119;
            public udtShortPoints points120;
            public udtShortPoints points121;
            public udtShortPoints points122;
            public udtShortPoints points123;
            public udtShortPoints points124;
            public udtShortPoints points125;
            public udtShortPoints points126;
            public udtShortPoints points127;
            public udtShortPoints points128;
            public udtShortPoints points129;
            public udtShortPoints points130;
            public udtShortPoints points131;
            public udtShortPoints points132;
            public udtShortPoints points133;
            public udtShortPoints points134;
            public udtShortPoints points135;
            public udtShortPoints points136;
            public udtShortPoints points137;
            public udtShortPoints points138;
            public udtShortPoints points139;
            public udtShortPoints points140;
            public udtShortPoints points141;
            public udtShortPoints points142;
            public udtShortPoints points143;
            public udtShortPoints points144;
            public udtShortPoints points145;
            public udtShortPoints points146;
            public udtShortPoints points147;
            public udtShortPoints points148;
            public udtShortPoints points149;
            public udtShortPoints points150;
            public udtShortPoints points151;
            public udtShortPoints points152;
            public udtShortPoints points153;
            public udtShortPoints points154;
            public udtShortPoints points155;
            public udtShortPoints points156;
            public udtShortPoints points157;
            public udtShortPoints points158;
            public udtShortPoints points159;
            public udtShortPoints points160;
            public udtShortPoints points161;
            public udtShortPoints points162;
            public udtShortPoints points163;
            public udtShortPoints points164;
            public udtShortPoints points165;
            public udtShortPoints points166;
            public udtShortPoints points167;
            public udtShortPoints points168;
            public udtShortPoints points169;
            public udtShortPoints points170;
            public udtShortPoints points171;
            public udtShortPoints points172;
            public udtShortPoints points173;
            public udtShortPoints points174;
            public udtShortPoints points175;
            public udtShortPoints points176;
            public udtShortPoints points177;
            public udtShortPoints points178;
            public udtShortPoints points179;
            public udtShortPoints points180;
            public udtShortPoints points181;
            public udtShortPoints points182;
            public udtShortPoints points183;
            public udtShortPoints points184;
            public udtShortPoints points185;
            public udtShortPoints points186;
            public udtShortPoints points187;
            public udtShortPoints points188;
            public udtShortPoints points189;
            public udtShortPoints points190;
            public udtShortPoints points191;
            public udtShortPoints points192;
            public udtShortPoints points193;
            public udtShortPoints points194;
            public udtShortPoints points195;
            public udtShortPoints points196;
            public udtShortPoints points197;
            public udtShortPoints points198;
            public udtShortPoints points199;
            public udtShortPoints points200;
            public udtShortPoints points201;
            public udtShortPoints points202;
            public udtShortPoints points203;
            public udtShortPoints points204;
            public udtShortPoints points205;
            public udtShortPoints points206;
            public udtShortPoints points207;
            public udtShortPoints points208;
            public udtShortPoints points209;
            public udtShortPoints points210;
            public udtShortPoints points211;
            public udtShortPoints points212;
            public udtShortPoints points213;
            public udtShortPoints points214;
            public udtShortPoints points215;
            public udtShortPoints points216;
            public udtShortPoints points217;
            public udtShortPoints points218;
            public udtShortPoints points219;
            public udtShortPoints points220;
            public udtShortPoints points221;
            public udtShortPoints points222;
            public udtShortPoints points223;
            public udtShortPoints points224;
            public udtShortPoints points225;
            public udtShortPoints points226;
            public udtShortPoints points227;
            public udtShortPoints points228;
            public udtShortPoints points229;
            public udtShortPoints points230;
            public udtShortPoints points231;
            public udtShortPoints points232;
            public udtShortPoints points233;
            public udtShortPoints points234;
            public udtShortPoints points235;
            public udtShortPoints points236;
            public udtShortPoints points237;
            public udtShortPoints points238;
            public udtShortPoints points239;
            public udtShortPoints points240;
            public udtShortPoints points241;
            public udtShortPoints points242;
            public udtShortPoints points243;
            public udtShortPoints points244;
            public udtShortPoints points245;
            public udtShortPoints points246;
            public udtShortPoints points247;
            public udtShortPoints points248;
            public udtShortPoints points249;
            public udtShortPoints points250;
            public udtShortPoints points251;
            public udtShortPoints points252;
            public udtShortPoints points253;
            public udtShortPoints points254;
            public udtShortPoints points255;
            /// <summary>
            /// Slot 256 starts at 44 + 256·s. Every slot is marshaled on each transfer, even one
            /// beyond numberOfPoints, so unused slots are copied with whatever they hold (zeros in
            /// a default instance).
            /// </summary>
            public udtShortPoints points256;
            public udtShortPoints points257;
            public udtShortPoints points258;
            public udtShortPoints points259;
            public udtShortPoints points260;
            public udtShortPoints points261;
            public udtShortPoints points262;
            public udtShortPoints points263;
            public udtShortPoints points264;
            public udtShortPoints points265;
            public udtShortPoints points266;
            public udtShortPoints points267;
            public udtShortPoints points268;
            public udtShortPoints points269;
            public udtShortPoints points270;
            public udtShortPoints points271;
            public udtShortPoints points272;
            public udtShortPoints points273;
            public udtShortPoints points274;
            public udtShortPoints points275;
            public udtShortPoints points276;
            public udtShortPoints points277;
            public udtShortPoints points278;
            public udtShortPoints points279;
            public udtShortPoints points280;
            public udtShortPoints points281;
            public udtShortPoints points282;
            public udtShortPoints points283;
            public udtShortPoints points284;
            public udtShortPoints points285;
            public udtShortPoints points286;
            public udtShortPoints points287;
            public udtShortPoints points288;
            public udtShortPoints points289;
            public udtShortPoints points290;
            public udtShortPoints points291;
            public udtShortPoints points292;
            public udtShortPoints points293;
            public udtShortPoints points294;
            public udtShortPoints points295;
            public udtShortPoints points296;
            public udtShortPoints points297;
            public udtShortPoints points298;
            public udtShortPoints points299;
            public udtShortPoints points300;
            public udtShortPoints points301;
            public udtShortPoints points302;
            public udtShortPoints points303;
            public udtShortPoints points304;
            public udtShortPoints points305;
            public udtShortPoints points306;
            public udtShortPoints points307;
            public udtShortPoints points308;
            public udtShortPoints points309;
            public udtShortPoints points310;
            public udtShortPoints points311;
            public udtShortPoints points312;
            public udtShortPoints points313;
            public udtShortPoints points314;
            public udtShortPoints points315;
            public udtShortPoints points316;
            public udtShortPoints points317;
            public udtShortPoints points318;
            public udtShortPoints points319;
            public udtShortPoints points320;
            public udtShortPoints points321;
            public udtShortPoints points322;
            public udtShortPoints points323;
            public udtShortPoints points324;
            public udtShortPoints points325;
            public udtShortPoints points326;
            public udtShortPoints points327;
            public udtShortPoints points328;
            public udtShortPoints points329;
            public udtShortPoints points330;
            public udtShortPoints points331;
            public udtShortPoints points332;
            public udtShortPoints points333;
            public udtShortPoints points334;
            public udtShortPoints points335;
            public udtShortPoints points336;
            public udtShortPoints points337;
            public udtShortPoints points338;
            public udtShortPoints points339;
            public udtShortPoints points340;
            public udtShortPoints points341;
            public udtShortPoints points342;
            public udtShortPoints points343;
            public udtShortPoints points344;
            public udtShortPoints points345;
            public udtShortPoints points346;
            public udtShortPoints points347;
            public udtShortPoints points348;
            public udtShortPoints points349;
            public udtShortPoints points350;
            public udtShortPoints points351;
            public udtShortPoints points352;
            public udtShortPoints points353;
            public udtShortPoints points354;
            public udtShortPoints points355;
            public udtShortPoints points356;
            public udtShortPoints points357;
            public udtShortPoints points358;
            public udtShortPoints points359;
            public udtShortPoints points360;
            public udtShortPoints points361;
            public udtShortPoints points362;
            public udtShortPoints points363;
            public udtShortPoints points364;
            public udtShortPoints points365;
            public udtShortPoints points366;
            public udtShortPoints points367;
            public udtShortPoints points368;
            public udtShortPoints points369;
            public udtShortPoints points370;
            public udtShortPoints points371;
            public udtShortPoints points372;
            public udtShortPoints points373;
            public udtShortPoints points374;
            public udtShortPoints points375;
            public udtShortPoints points376;
            public udtShortPoints points377;
            public udtShortPoints points378;
            public udtShortPoints points379;
            public udtShortPoints points380;
            public udtShortPoints points381;
            public udtShortPoints points382;
            public udtShortPoints points383;
            public udtShortPoints points384;
            public udtShortPoints points385;
            public udtShortPoints points386;
            public udtShortPoints points387;
            public udtShortPoints points388;
            public udtShortPoints points389;
            public udtShortPoints points390;
            public udtShortPoints points391;
            public udtShortPoints points392;
            public udtShortPoints points393;
            public udtShortPoints points394;
            public udtShortPoints points395;
            public udtShortPoints points396;
            public udtShortPoints points397;
            public udtShortPoints points398;
            public udtShortPoints points399;
            public udtShortPoints points400;
            public udtShortPoints points401;
            public udtShortPoints points402;
            public udtShortPoints points403;
            public udtShortPoints points404;
            public udtShortPoints points405;
            public udtShortPoints points406;
            public udtShortPoints points407;
            public udtShortPoints points408;
            public udtShortPoints points409;
            public udtShortPoints points410;
            public udtShortPoints points411;
            public udtShortPoints points412;
            public udtShortPoints points413;
            public udtShortPoints points414;
            public udtShortPoints points415;
            public udtShortPoints points416;
            public udtShortPoints points417;
            public udtShortPoints points418;
            public udtShortPoints points419;
            public udtShortPoints points420;
            public udtShortPoints points421;
            public udtShortPoints points422;
            public udtShortPoints points423;
            public udtShortPoints points424;
            public udtShortPoints points425;
            public udtShortPoints points426;
            public udtShortPoints points427;
            public udtShortPoints points428;
            public udtShortPoints points429;
            public udtShortPoints points430;
            public udtShortPoints points431;
            public udtShortPoints points432;
            public udtShortPoints points433;
            public udtShortPoints points434;
            public udtShortPoints points435;
            public udtShortPoints points436;
            public udtShortPoints points437;
            public udtShortPoints points438;
            public udtShortPoints points439;
            public udtShortPoints points440;
            public udtShortPoints points441;
            public udtShortPoints points442;
            public udtShortPoints points443;
            public udtShortPoints points444;
            public udtShortPoints points445;
            public udtShortPoints points446;
            public udtShortPoints points447;
            public udtShortPoints points448;
            public udtShortPoints points449;
            public udtShortPoints points450;
            public udtShortPoints points451;
            public udtShortPoints points452;
            public udtShortPoints points453;
            public udtShortPoints points454;
            public udtShortPoints points455;
            public udtShortPoints points456;
            public udtShortPoints points457;
            public udtShortPoints points458;
            public udtShortPoints points459;
            public udtShortPoints points460;
            public udtShortPoints points461;
            public udtShortPoints points462;
            public udtShortPoints points463;
            public udtShortPoints points464;
            public udtShortPoints points465;
            public udtShortPoints points466;
            public udtShortPoints points467;
            public udtShortPoints points468;
            public udtShortPoints points469;
            public udtShortPoints points470;
            public udtShortPoints points471;
            public udtShortPoints points472;
            public udtShortPoints points473;
            public udtShortPoints points474;
            public udtShortPoints points475;
            public udtShortPoints points476;
            public udtShortPoints points477;
            public udtShortPoints points478;
            public udtShortPoints points479;
            public udtShortPoints points480;
            public udtShortPoints points481;
            public udtShortPoints points482;
            public udtShortPoints points483;
            public udtShortPoints points484;
            public udtShortPoints points485;
            public udtShortPoints points486;
            public udtShortPoints points487;
            public udtShortPoints points488;
            public udtShortPoints points489;
            public udtShortPoints points490;
            public udtShortPoints points491;
            public udtShortPoints points492;
            public udtShortPoints points493;
            public udtShortPoints points494;
            public udtShortPoints points495;
            public udtShortPoints points496;
            public udtShortPoints points497;
            public udtShortPoints points498;
            public udtShortPoints points499;
            public udtShortPoints points500;
            public udtShortPoints points501;
            public udtShortPoints points502;
            public udtShortPoints points503;
            public udtShortPoints points504;
            public udtShortPoints points505;
            /// <summary>
            /// Slot 506 sits halfway through the point area: slots 0 to 505 come before it and 506
            /// to 1011 after it. It starts at 44 + 506·s, exactly half of the 1,012·s point bytes
            /// past the header.
            /// </summary>
            public udtShortPoints points506;
            public udtShortPoints points507;
            public udtShortPoints points508;
            public udtShortPoints points509;
            public udtShortPoints points510;
            public udtShortPoints points511;
            public udtShortPoints points512;
            public udtShortPoints points513;
            public udtShortPoints points514;
            public udtShortPoints points515;
            public udtShortPoints points516;
            public udtShortPoints points517;
            public udtShortPoints points518;
            public udtShortPoints points519;
            public udtShortPoints points520;
            public udtShortPoints points521;
            public udtShortPoints points522;
            public udtShortPoints points523;
            public udtShortPoints points524;
            public udtShortPoints points525;
            public udtShortPoints points526;
            public udtShortPoints points527;
            public udtShortPoints points528;
            public udtShortPoints points529;
            public udtShortPoints points530;
            public udtShortPoints points531;
            public udtShortPoints points532;
            public udtShortPoints points533;
            public udtShortPoints points534;
            public udtShortPoints points535;
            public udtShortPoints points536;
            public udtShortPoints points537;
            public udtShortPoints points538;
            public udtShortPoints points539;
            public udtShortPoints points540;
            public udtShortPoints points541;
            public udtShortPoints points542;
            public udtShortPoints points543;
            public udtShortPoints points544;
            public udtShortPoints points545;
            public udtShortPoints points546;
            public udtShortPoints points547;
            public udtShortPoints points548;
            public udtShortPoints points549;
            public udtShortPoints points550;
            public udtShortPoints points551;
            public udtShortPoints points552;
            public udtShortPoints points553;
            public udtShortPoints points554;
            public udtShortPoints points555;
            public udtShortPoints points556;
            public udtShortPoints points557;
            public udtShortPoints points558;
            public udtShortPoints points559;
            public udtShortPoints points560;
            public udtShortPoints points561;
            public udtShortPoints points562;
            public udtShortPoints points563;
            public udtShortPoints points564;
            public udtShortPoints points565;
            public udtShortPoints points566;
            public udtShortPoints points567;
            public udtShortPoints points568;
            public udtShortPoints points569;
            public udtShortPoints points570;
            public udtShortPoints points571;
            public udtShortPoints points572;
            public udtShortPoints points573;
            public udtShortPoints points574;
            public udtShortPoints points575;
            public udtShortPoints points576;
            public udtShortPoints points577;
            public udtShortPoints points578;
            public udtShortPoints points579;
            public udtShortPoints points580;
            public udtShortPoints points581;
            public udtShortPoints points582;
            public udtShortPoints points583;
            public udtShortPoints points584;
            public udtShortPoints points585;
            public udtShortPoints points586;
            public udtShortPoints points587;
            public udtShortPoints points588;
            public udtShortPoints points589;
            public udtShortPoints points590;
            public udtShortPoints points591;
            public udtShortPoints points592;
            public udtShortPoints points593;
            public udtShortPoints points594;
            public udtShortPoints points595;
            public udtShortPoints points596;
            public udtShortPoints points597;
            public udtShortPoints points598;
            public udtShortPoints points599;
            public udtShortPoints points600;
            public udtShortPoints points601;
            public udtShortPoints points602;
            public udtShortPoints points603;
            public udtShortPoints points604;
            public udtShortPoints points605;
            public udtShortPoints points606;
            public udtShortPoints points607;
            public udtShortPoints points608;
            public udtShortPoints points609;
            public udtShortPoints points610;
            public udtShortPoints points611;
            public udtShortPoints points612;
            public udtShortPoints points613;
            public udtShortPoints points614;
            public udtShortPoints points615;
            public udtShortPoints points616;
            public udtShortPoints points617;
            public udtShortPoints points618;
            public udtShortPoints points619;
            public udtShortPoints points620;
            public udtShortPoints points621;
            public udtShortPoints points622;
            public udtShortPoints points623;
            public udtShortPoints points624;
            public udtShortPoints points625;
            public udtShortPoints points626;
            public udtShortPoints points627;
            public udtShortPoints points628;
            public udtShortPoints points629;
            public udtShortPoints points630;
            public udtShortPoints points631;
            public udtShortPoints points632;
            public udtShortPoints points633;
            public udtShortPoints points634;
            public udtShortPoints points635;
            public udtShortPoints points636;
            public udtShortPoints points637;
            public udtShortPoints points638;
            public udtShortPoints points639;
            public udtShortPoints points640;
            public udtShortPoints points641;
            public udtShortPoints points642;
            public udtShortPoints points643;
            public udtShortPoints points644;
            public udtShortPoints points645;
            public udtShortPoints points646;
            public udtShortPoints points647;
            public udtShortPoints points648;
            public udtShortPoints points649;
            public udtShortPoints points650;
            public udtShortPoints points651;
            public udtShortPoints points652;
            public udtShortPoints points653;
            public udtShortPoints points654;
            public udtShortPoints points655;
            public udtShortPoints points656;
            public udtShortPoints points657;
            public udtShortPoints points658;
            public udtShortPoints points659;
            public udtShortPoints points660;
            public udtShortPoints points661;
            public udtShortPoints points662;
            public udtShortPoints points663;
            public udtShortPoints points664;
            public udtShortPoints points665;
            public udtShortPoints points666;
            public udtShortPoints points667;
            public udtShortPoints points668;
            public udtShortPoints points669;
            public udtShortPoints points670;
            public udtShortPoints points671;
            public udtShortPoints points672;
            public udtShortPoints points673;
            public udtShortPoints points674;
            public udtShortPoints points675;
            public udtShortPoints points676;
            public udtShortPoints points677;
            public udtShortPoints points678;
            public udtShortPoints points679;
            public udtShortPoints points680;
            public udtShortPoints points681;
            public udtShortPoints points682;
            public udtShortPoints points683;
            public udtShortPoints points684;
            public udtShortPoints points685;
            public udtShortPoints points686;
            public udtShortPoints points687;
            public udtShortPoints points688;
            public udtShortPoints points689;
            public udtShortPoints points690;
            public udtShortPoints points691;
            public udtShortPoints points692;
            public udtShortPoints points693;
            public udtShortPoints points694;
            public udtShortPoints points695;
            public udtShortPoints points696;
            public udtShortPoints points697;
            public udtShortPoints points698;
            public udtShortPoints points699;
            public udtShortPoints points700;
            public udtShortPoints points701;
            public udtShortPoints points702;
            public udtShortPoints points703;
            public udtShortPoints points704;
            public udtShortPoints points705;
            public udtShortPoints points706;
            public udtShortPoints points707;
            public udtShortPoints points708;
            public udtShortPoints points709;
            public udtShortPoints points710;
            public udtShortPoints points711;
            public udtShortPoints points712;
            public udtShortPoints points713;
            public udtShortPoints points714;
            public udtShortPoints points715;
            public udtShortPoints points716;
            public udtShortPoints points717;
            public udtShortPoints points718;
            public udtShortPoints points719;
            public udtShortPoints points720;
            public udtShortPoints points721;
            public udtShortPoints points722;
            public udtShortPoints points723;
            public udtShortPoints points724;
            public udtShortPoints points725;
            public udtShortPoints points726;
            public udtShortPoints points727;
            public udtShortPoints points728;
            public udtShortPoints points729;
            public udtShortPoints points730;
            public udtShortPoints points731;
            public udtShortPoints points732;
            public udtShortPoints points733;
            public udtShortPoints points734;
            public udtShortPoints points735;
            public udtShortPoints points736;
            public udtShortPoints points737;
            public udtShortPoints points738;
            public udtShortPoints points739;
            public udtShortPoints points740;
            public udtShortPoints points741;
            public udtShortPoints points742;
            public udtShortPoints points743;
            public udtShortPoints points744;
            public udtShortPoints points745;
            public udtShortPoints points746;
            public udtShortPoints points747;
            public udtShortPoints points748;
            public udtShortPoints points749;
            public udtShortPoints points750;
            public udtShortPoints points751;
            public udtShortPoints points752;
            public udtShortPoints points753;
            public udtShortPoints points754;
            public udtShortPoints points755;
            public udtShortPoints points756;
            public udtShortPoints points757;
            public udtShortPoints points758;
            public udtShortPoints points759;
            public udtShortPoints points760;
            public udtShortPoints points761;
            public udtShortPoints points762;
            public udtShortPoints points763;
            public udtShortPoints points764;
            public udtShortPoints points765;
            public udtShortPoints points766;
            public udtShortPoints points767;
            public udtShortPoints points768;
            public udtShortPoints points769;
            public udtShortPoints points770;
            public udtShortPoints points771;
            public udtShortPoints points772;
            public udtShortPoints points773;
            public udtShortPoints points774;
            public udtShortPoints points775;
            public udtShortPoints points776;
            public udtShortPoints points777;
            public udtShortPoints points778;
            public udtShortPoints points779;
            public udtShortPoints points780;
            public udtShortPoints points781;
            public udtShortPoints points782;
            public udtShortPoints points783;
            public udtShortPoints points784;
            public udtShortPoints points785;
            public udtShortPoints points786;
            public udtShortPoints points787;
            public udtShortPoints points788;
            public udtShortPoints points789;
            public udtShortPoints points790;
            public udtShortPoints points791;
            public udtShortPoints points792;
            public udtShortPoints points793;
            public udtShortPoints points794;
            public udtShortPoints points795;
            public udtShortPoints points796;
            public udtShortPoints points797;
            public udtShortPoints points798;
            public udtShortPoints points799;
            public udtShortPoints points800;
            public udtShortPoints points801;
            public udtShortPoints points802;
            public udtShortPoints points803;
            public udtShortPoints points804;
            public udtShortPoints points805;
            public udtShortPoints points806;
            public udtShortPoints points807;
            public udtShortPoints points808;
            public udtShortPoints points809;
            public udtShortPoints points810;
            public udtShortPoints points811;
            public udtShortPoints points812;
            public udtShortPoints points813;
            public udtShortPoints points814;
            public udtShortPoints points815;
            public udtShortPoints points816;
            public udtShortPoints points817;
            public udtShortPoints points818;
            public udtShortPoints points819;
            public udtShortPoints points820;
            public udtShortPoints points821;
            public udtShortPoints points822;
            public udtShortPoints points823;
            public udtShortPoints points824;
            public udtShortPoints points825;
            public udtShortPoints points826;
            public udtShortPoints points827;
            public udtShortPoints points828;
            public udtShortPoints points829;
            public udtShortPoints points830;
            public udtShortPoints points831;
            public udtShortPoints points832;
            public udtShortPoints points833;
            public udtShortPoints points834;
            public udtShortPoints points835;
            public udtShortPoints points836;
            public udtShortPoints points837;
            public udtShortPoints points838;
            public udtShortPoints points839;
            public udtShortPoints points840;
            public udtShortPoints points841;
            public udtShortPoints points842;
            public udtShortPoints points843;
            public udtShortPoints points844;
            public udtShortPoints points845;
            public udtShortPoints points846;
            public udtShortPoints points847;
            public udtShortPoints points848;
            public udtShortPoints points849;
            public udtShortPoints points850;
            public udtShortPoints points851;
            public udtShortPoints points852;
            public udtShortPoints points853;
            public udtShortPoints points854;
            public udtShortPoints points855;
            public udtShortPoints points856;
            public udtShortPoints points857;
            public udtShortPoints points858;
            public udtShortPoints points859;
            public udtShortPoints points860;
            public udtShortPoints points861;
            public udtShortPoints points862;
            public udtShortPoints points863;
            public udtShortPoints points864;
            public udtShortPoints points865;
            public udtShortPoints points866;
            public udtShortPoints points867;
            public udtShortPoints points868;
            public udtShortPoints points869;
            public udtShortPoints points870;
            public udtShortPoints points871;
            public udtShortPoints points872;
            public udtShortPoints points873;
            public udtShortPoints points874;
            public udtShortPoints points875;
            public udtShortPoints points876;
            public udtShortPoints points877;
            public udtShortPoints points878;
            public udtShortPoints points879;
            public udtShortPoints points880;
            public udtShortPoints points881;
            public udtShortPoints points882;
            public udtShortPoints points883;
            public udtShortPoints points884;
            public udtShortPoints points885;
            public udtShortPoints points886;
            public udtShortPoints points887;
            public udtShortPoints points888;
            public udtShortPoints points889;
            public udtShortPoints points890;
            public udtShortPoints points891;
            public udtShortPoints points892;
            public udtShortPoints points893;
            public udtShortPoints points894;
            public udtShortPoints points895;
            public udtShortPoints points896;
            public udtShortPoints points897;
            public udtShortPoints points898;
            public udtShortPoints points899;
            public udtShortPoints points900;
            public udtShortPoints points901;
            public udtShortPoints points902;
            public udtShortPoints points903;
            public udtShortPoints points904;
            public udtShortPoints points905;
            public udtShortPoints points906;
            public udtShortPoints points907;
            public udtShortPoints points908;
            public udtShortPoints points909;
            public udtShortPoints points910;
            public udtShortPoints points911;
            public udtShortPoints points912;
            public udtShortPoints points913;
            public udtShortPoints points914;
            public udtShortPoints points915;
            public udtShortPoints points916;
            public udtShortPoints points917;
            public udtShortPoints points918;
            public udtShortPoints points919;
            public udtShortPoints points920;
            public udtShortPoints points921;
            public udtShortPoints points922;
            public udtShortPoints points923;
            public udtShortPoints points924;
            public udtShortPoints points925;
            public udtShortPoints points926;
            public udtShortPoints points927;
            public udtShortPoints points928;
            public udtShortPoints points929;
            public udtShortPoints points930;
            public udtShortPoints points931;
            public udtShortPoints points932;
            public udtShortPoints points933;
            public udtShortPoints points934;
            public udtShortPoints points935;
            public udtShortPoints points936;
            public udtShortPoints points937;
            public udtShortPoints points938;
            public udtShortPoints points939;
            public udtShortPoints points940;
            public udtShortPoints points941;
            public udtShortPoints points942;
            public udtShortPoints points943;
            public udtShortPoints points944;
            public udtShortPoints points945;
            public udtShortPoints points946;
            public udtShortPoints points947;
            public udtShortPoints points948;
            public udtShortPoints points949;
            public udtShortPoints points950;
            public udtShortPoints points951;
            public udtShortPoints points952;
            public udtShortPoints points953;
            public udtShortPoints points954;
            public udtShortPoints points955;
            public udtShortPoints points956;
            public udtShortPoints points957;
            public udtShortPoints points958;
            public udtShortPoints points959;
            public udtShortPoints points960;
            public udtShortPoints points961;
            public udtShortPoints points962;
            public udtShortPoints points963;
            public udtShortPoints points964;
            public udtShortPoints points965;
            public udtShortPoints points966;
            public udtShortPoints points967;
            public udtShortPoints points968;
            public udtShortPoints points969;
            public udtShortPoints points970;
            public udtShortPoints points971;
            public udtShortPoints points972;
            public udtShortPoints points973;
            public udtShortPoints points974;
            public udtShortPoints points975;
            public udtShortPoints points976;
            public udtShortPoints points977;
            public udtShortPoints points978;
            public udtShortPoints points979;
            public udtShortPoints points980;
            public udtShortPoints points981;
            public udtShortPoints points982;
            public udtShortPoints points983;
            public udtShortPoints points984;
            public udtShortPoints points985;
            public udtShortPoints points986;
            public udtShortPoints points987;
            public udtShortPoints points988;
            public udtShortPoints points989;
            public udtShortPoints points990;
            public udtShortPoints points991;
            public udtShortPoints points992;
            public udtShortPoints points993;
            public udtShortPoints points994;
            public udtShortPoints points995;
            public udtShortPoints points996;
            public udtShortPoints points997;
            public udtShortPoints points998;
            public udtShortPoints points999;
            /// <summary>
            /// From points1000 on, the names have four digits, but the slots stay contiguous. Slot
            /// 1000 starts at 44 + 1000·s, and only 12 more slots follow it.
            /// </summary>
            public udtShortPoints points1000;
            public udtShortPoints points1001;
            public udtShortPoints points1002;
            public udtShortPoints points1003;
            public udtShortPoints points1004;
            public udtShortPoints points1005;
            public udtShortPoints points1006;
            public udtShortPoints points1007;
            public udtShortPoints points1008;
            public udtShortPoints points1009;
            public udtShortPoints points1010;
            /// <summary>
            /// The last slot, index 1011, starts at 44 + 1011·s and ends at 44 + 1012·s. Both 44
            /// and 1012 are multiples of 4, so that end is already 4-byte aligned and no trailing
            /// padding is added. The marshaled size of the whole record is therefore exactly 44 +
            /// 1012·s; with s = 4 that is 4,092 bytes. Adding a points1012 field, or removing one,
            /// changes that size and every later slot count the native reader expects.
            /// </summary>
            public udtShortPoints points1011;
        }
    }
}
