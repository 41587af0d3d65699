/*
 * Checks that the core map objects write themselves into fixed-size byte blocks, with each field
 * at a set offset, and that text setters cut values to their field widths. Each test fills an
 * object through its properties, calls ToByteArray, and reads fields back with BitConverter or the
 * Text helper. The asserted offsets and lengths pin down each block's layout, so any change to an
 * object's field order or width must move these numbers with it.
 */
using System;
using System.Drawing;
using System.Text;
using DORRELIO.GarroRia.Core.Objects;
using Xunit;

namespace DORRELIO.Tests
{
	public class GarroRiaCoreTests
	{
		/// <summary>
		/// Reads a fixed-width ASCII field and drops its trailing NUL padding, so a 512-byte field
		/// holding "Lucas County" compares equal to the plain string.
		/// </summary>
		static string Text(byte[] block, int offset, int length)
		{
			return Encoding.ASCII.GetString(block, offset, length).TrimEnd('\0');
		}

		[Fact]
		public void MapHeaderBlockHoldsEveryPartAtItsOffset()
		{
			Map oMap = new Map();
			MapHeader oHeader = oMap.Header;
			oHeader.Metadata = "Lucas County";
			oHeader.HighlightColor = Color.Yellow;
			oHeader.MapProjection.Description = "Transverse Mercator";
			oHeader.MapProjection.ScaleFactor = 0.9996;
			oHeader.MaxView.XMinimum = 270000;
			oHeader.MaxView.YMaximum = 4640000;
			oHeader.MinorVersion = 3;
			oHeader.RoutingLayers = "streets";
			oHeader.LayerFilePrefix = "lucas";
			oHeader.Script = "zoom 2";
			oMap.Layers.Add(new LayerAttributes());

			// The layer added to the map beforehand must leave the header at 4096 bytes and its
			// offsets unchanged.
			byte[] aBlock = oHeader.ToByteArray();
			Assert.Equal(4096, aBlock.Length);
			Assert.Equal("tma ", Text(aBlock, 0, 4));
			Assert.Equal("Lucas County", Text(aBlock, 4, 512));
			// The test never sets the color at 520, so black is the default there.
			Assert.Equal(Color.Black.ToArgb(), BitConverter.ToInt32(aBlock, 520));
			Assert.Equal(Color.Yellow.ToArgb(), BitConverter.ToInt32(aBlock, 536));
			// The projection block starts at 544, with a 20-byte description and the scale factor
			// as a double 56 bytes in.
			Assert.Equal("Transverse Mercator", Text(aBlock, 544, 20));
			Assert.Equal(0.9996, BitConverter.ToDouble(aBlock, 544 + 56));
			// As the WorldRectangle check below shows, the second int of a rectangle is YMaximum,
			// so it sits at 628.
			Assert.Equal(270000, BitConverter.ToInt32(aBlock, 624));
			Assert.Equal(4640000, BitConverter.ToInt32(aBlock, 628));
			Assert.Equal(3, BitConverter.ToInt16(aBlock, 640));
			// Routing layers fill 642 to 842 and the prefix fills 842 to 858.
			Assert.Equal("streets", Text(aBlock, 642, 200));
			Assert.Equal("lucas", Text(aBlock, 842, 16));
			// The script runs from 1096 for 3000 bytes, which ends exactly at 4096.
			Assert.Equal("zoom 2", Text(aBlock, 1096, 3000));
			Assert.Single(oMap.Layers);
		}

		[Fact]
		public void LinkEntityAndColorCodingBlocksHoldTheirFields()
		{
			Link oLink = new Link();
			oLink.Flags = 5;
			oLink.Name = "Park details";
			oLink.Command = "parkinfo.exe";
			oLink.Entity.FeatureNumber = 17;
			oLink.Entity.EntityNumber.Tile = 3;
			oLink.Entity.EntityNumber.Offset = 512;
			oLink.Entity.NextEntityNumber.Tile = 4;

			byte[] aLink = oLink.ToByteArray();
			Assert.Equal(256, aLink.Length);
			Assert.Equal(75, aLink[0]);
			// The entity's tile and offset numbers, the next tile and the feature number fall
			// between bytes 8 and 28, and the flags follow at 28.
			Assert.Equal(3, BitConverter.ToInt32(aLink, 8));
			Assert.Equal(512, BitConverter.ToInt32(aLink, 12));
			Assert.Equal(4, BitConverter.ToInt32(aLink, 16));
			Assert.Equal(17, BitConverter.ToInt32(aLink, 24));
			Assert.Equal(5, BitConverter.ToInt32(aLink, 28));
			Assert.Equal("Park details", Text(aLink, 32, 32));
			Assert.Equal("parkinfo.exe", Text(aLink, 64, 192));
			Assert.Equal(28, oLink.Entity.ToByteArray().Length);
			Assert.Equal(8, oLink.Entity.EntityNumber.ToByteArray().Length);

			ColorCoding oCoding = new ColorCoding();
			oCoding.Value = "Forest";
			oCoding.ColorToDisplay = Color.Green;
			byte[] aCoding = oCoding.ToByteArray();
			Assert.Equal(32, aCoding.Length);
			Assert.Equal("Forest", Text(aCoding, 0, 20));
			Assert.Equal(Color.Green.ToArgb(), BitConverter.ToInt32(aCoding, 20));

			WorldRectangle oView = new WorldRectangle();
			oView.XMinimum = 1;
			oView.YMinimum = 2;
			oView.XMaximum = 3;
			oView.YMaximum = 4;
			byte[] aView = oView.ToByteArray();
			// The rectangle is written as XMinimum, YMaximum, XMaximum, YMinimum, so the distinct
			// values 1 to 4 come out as 1, 4, 3, 2.
			Assert.Equal(new int[] { 1, 4, 3, 2 }, new int[] { BitConverter.ToInt32(aView, 0), BitConverter.ToInt32(aView, 4), BitConverter.ToInt32(aView, 8), BitConverter.ToInt32(aView, 12) });
		}

		[Fact]
		public void SettersCutTextToItsLimitAndIgnoreNull()
		{
			MapHeader oHeader = new MapHeader();
			// A 600-char value keeps its first 512 chars, and the null assigned to the prefix
			// below leaves its earlier 16-char cut in place.
			oHeader.Metadata = new string('m', 600);
			oHeader.LayerFilePrefix = "county-streets-layer";
			oHeader.LayerFilePrefix = null;
			Assert.Equal(512, oHeader.Metadata.Length);
			Assert.Equal("county-streets-l", oHeader.LayerFilePrefix);
			Assert.Equal(4096, oHeader.ToByteArray().Length);

			Link oLink = new Link();
			oLink.Command = new string('c', 200);
			Assert.Equal(192, oLink.Command.Length);
			Assert.Equal(256, oLink.ToByteArray().Length);

			Projection oProjection = new Projection();
			oProjection.Description = "Lambert Conformal Conic 2SP";
			// The description keeps 20 chars, the entity's Unused keeps 3, and the color value
			// keeps 20.
			Assert.Equal("Lambert Conformal Co", oProjection.Description);
			Assert.Equal(80, oProjection.ToByteArray().Length);

			Entity oEntity = new Entity();
			oEntity.Unused = "abcd";
			Assert.Equal("abc", oEntity.Unused);
			ColorCoding oCoding = new ColorCoding();
			oCoding.Value = "Deciduous forest, mixed";
			Assert.Equal("Deciduous forest, mi", oCoding.Value);
		}
	}
}
