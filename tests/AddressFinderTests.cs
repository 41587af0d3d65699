using System;
using System.Drawing;
using System.IO;
using DORRELIO.WelveNia;
using DORRELIO.WelveNia.TM4;
using DORRELIO.WelveNia.TM5;
using Xunit;

namespace DORRELIO.Tests
{
	/// <summary>
	/// Address lookups through TMMap on the sample streets layer, whose ranges have odd numbers on
	/// the left and even on the right; N MAIN ST runs south to north along -87.630, numbered
	/// 101-199 and 100-198 from 41.876 to 41.884.
	/// </summary>
	public class AddressFinderTests
	{
		static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AddressFinderTests).Assembly.CodeBase).LocalPath), "data");

		static TMMap Map(out TM4Layer oStreets)
		{
			oStreets = new TM4Layer(Path.Combine(DataFolder, "streets.TML"));
			TMMap oMap = new TMMap(oStreets.Projection);
			oMap.Add(oStreets, "streets", Color.Yellow);
			return oMap;
		}

		[Fact]
		public void EvenHouseLandsOnTheRightAndOddOnTheLeftAlongTheRange()
		{
			TM4Layer oStreets;
			TMMap oMap = Map(out oStreets);
			// 150 is (150-100)/(198-100) of the way north, 10 m east (right of the point order).
			LLPoint oEven = oStreets.Projection.MapToLatLon(oMap.GetPointLocationOf("150 N MAIN ST"));
			LLPoint oOdd = oStreets.Projection.MapToLatLon(oMap.GetPointLocationOf("151", "", "N", "MAIN ST", ""));
			Assert.Equal(41.876 + 0.008 * 50 / 98, oEven.lat, 4);
			Assert.InRange(oEven.lon, -87.6299, -87.6298);
			Assert.Equal(41.876 + 0.008 * 50 / 98, oOdd.lat, 4);
			Assert.InRange(oOdd.lon, -87.6302, -87.6301);
		}

		[Fact]
		public void HouseOutsideEveryRangeIsNotFound()
		{
			TM4Layer oStreets;
			TMMap oMap = Map(out oStreets);
			Assert.Equal(new MPoint(0, 0), oMap.GetPointLocationOf("500 N MAIN ST"));
			// A street named by one letter is looked for, and not found, like any other.
			Assert.Equal(new MPoint(0, 0), oMap.GetPointLocationOf("100 B"));
		}

		[Fact]
		public void MisspeltStreetIsNotFoundButAMissingStreetTypeIs()
		{
			TM4Layer oStreets;
			TMMap oMap = Map(out oStreets);
			// MAIM shares its first letters with MAIN, so the layer hands Main over to be scored.
			Assert.Equal(new MPoint(0, 0), oMap.GetPointLocationOf("150 N MAIM ST"));
			Assert.Equal(oMap.GetPointLocationOf("150 N MAIN ST"), oMap.GetPointLocationOf("150 N MAIN"));
		}

		/// <summary>
		/// A point layer of houses built in code: a house that no point carries lies between its
		/// neighbours of the same parity, by its share of their numbers.
		/// </summary>
		[Fact]
		public void HouseBetweenPointsIsPlacedBetweenItsNeighbours()
		{
			TM4Layer oStreets;
			TMMap oMap = Map(out oStreets);
			fldLayout[] oFields = new fldLayout[4];
			string[] oNames = { "HOUSE", "DIR", "STREET", "COMMUNITY" };
			for (int i = 0; i < 4; i++)
			{
				oFields[i].name = oNames[i];
				oFields[i].maxLen = 64;
				oFields[i].type = i == 0 ? fldTypes.INTTYPE : fldTypes.CHARTYPE;
				oFields[i].returntype = i == 0 ? typeof(int) : typeof(string);
			}
			TM4Layer oHouses = new TM4Layer(oFields, oStreets.Projection, null);
			foreach (int iHouse in new int[] { 120, 121, 130 })
			{
				TMFtr oFtr = new TMFtr(oHouses, new object[] { iHouse, "E", "MAPLE DR", "SPRINGFIELD" }, -1);
				oHouses.InsertFtr(ref oFtr);
				TMEnt oEnt = TMEnt.MakeSymbol(new MPoint(1000 + iHouse, iHouse % 2), 0);
				oHouses.InsertEntity(ref oEnt, oFtr.FtrNum);
			}
			oMap.Add(oHouses, "houses", Color.Red);
			// The layer keeps coordinates to about a tenth of a unit.
			MPoint oAt = oMap.GetPointLocationOf("120 E MAPLE DR");
			MPoint oBetween = oMap.GetPointLocationOf("124 E MAPLE DR");
			Assert.InRange(oAt.x, 1119.9, 1120.1);
			Assert.InRange(oBetween.x - oAt.x, 3.9, 4.1);
			Assert.InRange(oBetween.y, -0.1, 0.1);
		}
	}
}
