/*
 * The other half of AddressFinder: scores one feature against one street-name variant
 * (scoreFtr) and places the chosen candidate on the map (getRangePoint for range layers,
 * getAproxPoint for a point layer without the exact house). A score adds the street-name score,
 * the direction, the zone, and the house number against the feature: a range side holding the
 * house or a point at the house gets NUMBERBONUS, a range side that misses it NUMBERPENALTY.
 * Result flag bit 0 means the feature's numbers reach down to the house (at or below it) and bit
 * 1 that they reach up to it (at or above it), so both bits over a run of one street say the house
 * lies within that street's numbers.
 */
using System;

namespace DORRELIO.WelveNia.TM5 {

	public partial class AddressFinder {

		/// <summary>
		/// Meters from the street's centre line to the side of a range point, to the right of the
		/// street's point order for side 1 and to the left for side 0.
		/// </summary>
		const double SIDEOFFSET = 10;

		/// <summary>
		/// Scores the feature's street text against adr.street (one variant) and returns 0 when the
		/// names do not match; otherwise adds DIRBONUS or DIRPENALTY when both directions are given,
		/// ZIPBONUS or ZIPPENALTY when both zones are given, and the house number's score. A range
		/// feature is scored on each side, 0 left and 1 right as in the from and to arrays, and the
		/// better side is handed back: a side holding the house gets NUMBERBONUS plus
		/// STRONGRANGESCORE, or WEAKRANGESCORE when both its ends have the other parity (151 against
		/// 100-198), and PARITYBONUS when its from number has the house's parity; any other side
		/// gets NUMBERPENALTY. A point feature at the house gets NUMBERBONUS, POINTMATCHSCORE and
		/// SUFFIXBONUS for an equal suffix; another point of the street is an approximation,
		/// STRONGAPPROXSCORE in the same hundred block and WEAKAPPROXSCORE outside it. Points get
		/// PARITYBONUS for the house's parity and side 0.
		/// </summary>
		private int scoreFtr(AddressLayer lay, parsedAddress adr, TMFtr ftr, out string streetInDb, out byte side, bool isFullMatch, out ushort flags) {
			side = 0;
			flags = 0;
			streetInDb = Convert.ToString(ftr[lay.street]).ToUpper();
			int score = this.scoreStreet(adr, streetInDb, isFullMatch);
			if (score <= 0) {
				return 0;
			}

			parsedAddress a = this.getAddress(lay, ftr, -1);
			if (adr.dir.Length > 0 && a.dir.Trim().Length > 0) {
				score += (String.Compare(adr.dir, a.dir.Trim(), true) == 0) ? DIRBONUS : DIRPENALTY;
			}

			if (lay.type == layerType.RangeLayer) {
				int best = int.MinValue;
				for (byte s=0; s <= 1; s++) {
					a = this.getAddress(lay, ftr, s);
					ushort f = 0;
					int sideScore = this.scoreZone(adr, a);
					if (Math.Min(a.house, a.h2) <= adr.house) f |= 1;
					if (Math.Max(a.house, a.h2) >= adr.house) f |= 2;
					if (f == 3) {
						sideScore += NUMBERBONUS;
						// Both ends of the other parity: the number belongs across the street.
						if (a.house % 2 == a.h2 % 2 && a.house % 2 != adr.house % 2) {
							sideScore += WEAKRANGESCORE;
						}
						else {
							sideScore += STRONGRANGESCORE;
						}
						if (a.house % 2 == adr.house % 2) {
							sideScore += PARITYBONUS;
						}
					}
					else {
						sideScore += NUMBERPENALTY;
					}
					// On equal scores the left side is kept.
					if (sideScore > best) {
						best = sideScore;
						side = s;
						flags = f;
					}
				}
				return score + best;
			}

			score += this.scoreZone(adr, a);
			if (a.house == adr.house) {
				flags = 3;
				score += NUMBERBONUS + POINTMATCHSCORE;
				if (adr.suffix.Length > 0 && String.Compare(adr.suffix, a.suffix.Trim(), true) == 0) {
					score += SUFFIXBONUS;
				}
			}
			else {
				flags = (ushort)(a.house < adr.house ? 1 : 2);
				score += (a.house / 100 == adr.house / 100) ? STRONGAPPROXSCORE : WEAKAPPROXSCORE;
			}
			if (a.house % 2 == adr.house % 2) {
				score += PARITYBONUS;
			}
			return score;
		}

		/// <summary>
		/// Compares the words of both names up to and including their street type (wordCount), so
		/// words after the type, such as a trailing direction, are ignored. Returns WHOLEWORDSCORE
		/// when the texts or those words are equal; PARTIALWORDSCORE when one name lacks the other's
		/// street type ("MAIN" against "MAIN ST") or a differing word is similar by scoreWord
		/// ("MAPLES" against "MAPLE"); 0 otherwise. With isFullMatch, the street holds a number and
		/// differing words never count as similar.
		/// </summary>
		private int scoreStreet(parsedAddress adr, string streetInDb, bool isFullMatch) {
			if (adr.street == streetInDb) {
				return WHOLEWORDSCORE;
			}
			string[] typed = adr.street.Split(" ".ToCharArray());
			string[] inDb = streetInDb.Split(" ".ToCharArray());
			int dbCount = this.wordCount(streetInDb);
			bool partial = adr.wordCount != dbCount;
			for (int i=0; i < adr.wordCount && i < dbCount; i++) {
				if (typed[i] != inDb[i]) {
					// Below 0.7 lie the weak scores, capped at 0.67 by scoreWord.
					if (isFullMatch || this.scoreWord(typed[i], inDb[i]) < 0.7) {
						return 0;
					}
					partial = true;
				}
			}
			return partial ? PARTIALWORDSCORE : WHOLEWORDSCORE;
		}

		/// <summary>
		/// ZIPBONUS when the given zone equals the feature's zone for that side, ignoring case,
		/// ZIPPENALTY when it differs, and 0 when either is empty.
		/// </summary>
		private int scoreZone(parsedAddress adr, parsedAddress a) {
			if (adr.zip.Length < 1 || a.zip.Trim().Length < 1) {
				return 0;
			}
			return (String.Compare(adr.zip, a.zip.Trim(), true) == 0) ? ZIPBONUS : ZIPPENALTY;
		}

		/// <summary>
		/// a.house and a.h2 hold the side's from and to numbers (getAddress), from at the first
		/// point of the street and to at its last. The house's share of that range, kept within 0
		/// and 1 (the middle for a one-number range), is taken along the length of all the
		/// feature's polyline parts in order, and the point is moved SIDEOFFSET meters to the
		/// given side. Returns false when the feature has no polyline.
		/// </summary>
		private bool getRangePoint(parsedAddress a, TMFtr ftr, byte side, int house, out MPoint pt) {
			pt = new MPoint(0, 0);
			TMProjection proj = ftr.ParentLayer.Projection;
			System.Collections.ArrayList parts = new System.Collections.ArrayList();
			double length = 0;
			foreach (TMEnt ent in ftr.ParentLayer.SelectEnts(ftr)) {
				if (ent.EntType == EntTypes.Polyline && ent.Geometry != null) {
					foreach (MPoint[] part in ent.Geometry) {
						if (part.Length > 1) {
							parts.Add(part);
							length += Geom.CalculateLength(part, proj);
						}
					}
				}
			}
			if (parts.Count < 1) {
				return false;
			}

			double ratio = 0.5;
			if (a.h2 != a.house) {
				ratio = (double)(house - a.house) / (double)(a.h2 - a.house);
				ratio = Math.Max(0, Math.Min(1, ratio));
			}
			double distance = ratio * length;
			double offset = (side == 1) ? SIDEOFFSET : -SIDEOFFSET;
			for (int i=0; i < parts.Count; i++) {
				MPoint[] part = (MPoint[])parts[i];
				double partLength = Geom.CalculateLength(part, proj);
				// The last part takes whatever is left, so rounding cannot run past its end.
				if (distance <= partLength || i == parts.Count - 1) {
					return Geom.GetPointAlongPath(part, Math.Min(distance, partLength), offset, proj, out pt);
				}
				distance -= partLength;
			}
			return false;
		}

		/// <summary>
		/// Places a house that no point carries between its nearest lower and nearest higher
		/// numbered points of the same street, direction and zone in the layer, by the house's
		/// share of the numbers between them; a point of the house's parity (same side of the
		/// street) is preferred to a nearer one of the other. With a neighbour on one side only,
		/// that neighbour's centre is the answer. Returns false when no such point has entities.
		/// </summary>
		private bool getAproxPoint(AddressLayer lay, parsedAddress a, TMFtr ftr, int house, out MPoint pt) {
			pt = new MPoint(0, 0);
			TMFtr low = null, high = null;
			int lowHouse = 0, highHouse = 0;
			foreach (TMFtr f in lay.layer.SelectFtrs("street = '" + a.street.Replace("'", "''") + "'")) {
				parsedAddress fa = this.getAddress(lay, f, -1);
				if (String.Compare(fa.dir, a.dir, true) != 0 || String.Compare(fa.zip, a.zip, true) != 0 || fa.house == house) {
					continue;
				}
				if (lay.layer.SelectEnts(f).Count < 1) {
					continue;
				}
				bool same = (fa.house % 2 == house % 2);
				if (fa.house < house) {
					bool lowSame = (low != null && lowHouse % 2 == house % 2);
					if (low == null || (same && !lowSame) || (same == lowSame && fa.house > lowHouse)) {
						low = f;
						lowHouse = fa.house;
					}
				}
				else {
					bool highSame = (high != null && highHouse % 2 == house % 2);
					if (high == null || (same && !highSame) || (same == highSame && fa.house < highHouse)) {
						high = f;
						highHouse = fa.house;
					}
				}
			}
			if (low == null && high == null) {
				return false;
			}
			if (low == null || high == null) {
				pt = (low != null ? low : high).GetExtents().centroid;
				return true;
			}
			MPoint p1 = low.GetExtents().centroid;
			MPoint p2 = high.GetExtents().centroid;
			double ratio = (double)(house - lowHouse) / (double)(highHouse - lowHouse);
			pt = new MPoint(p1.x + ratio * (p2.x - p1.x), p1.y + ratio * (p2.y - p1.y));
			return true;
		}
	}
}
