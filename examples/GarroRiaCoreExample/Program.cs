/*
 * Example for DORRELIO.GarroRia.Core: builds a Map with its header, projection, view, one layer
 * with a colour coding and a global link, and writes the fixed byte block of each object into a
 * folder, one .bin file each. Usage: GarroRiaCoreExample.exe [output folder]
 */
using System;
using System.Drawing;
using System.IO;

using DORRELIO.GarroRia.Core.Objects;

namespace GarroRiaCoreExample
{
	/// <summary>
	/// Fills one in-memory map with a header, projection, maximum view and a single layer carrying
	/// one colour code and a global link, then asks each of those objects for its byte block
	/// through ToByteArray. Each block is written to its own .bin file in the output folder and
	/// summarised on the console. Nothing is read back, and the blocks are written independently,
	/// so their order only sets the order of the printed lines.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			// With no argument, the folder is "map-blocks" under the current directory.
			string szFolder = args.Length > 0 ? args[0] : "map-blocks";
			// CreateDirectory does nothing when the folder exists, and WriteAllBytes replaces
			// existing files, so a rerun overwrites the previous blocks.
			Directory.CreateDirectory(szFolder);

			Map oMap = new Map();
			oMap.MapFilePath = Path.Combine(szFolder, "county.tma");
			MapHeader oHeader = oMap.Header;
			oHeader.Metadata = "Lucas County streets";
			oHeader.BackgroundColor = Color.Black;
			oHeader.HighlightColor = Color.Yellow;
			oHeader.ZoominFactor = 2;
			oHeader.ZoomoutFactor = 2;
			oHeader.MinimumLocateRange = 25.0f;
			oHeader.MinorVersion = 1;
			oHeader.LayerFilePrefix = "county-streets-layer";
			oHeader.MapProjection.Description = "Transverse Mercator";
			oHeader.MapProjection.Type = 1;
			oHeader.MapProjection.Longitude0 = -83.0;
			oHeader.MapProjection.FalseEasting = 500000.0;
			oHeader.MapProjection.ScaleFactor = 0.9996;
			oHeader.MaxView.XMinimum = 270000;
			oHeader.MaxView.YMinimum = 4600000;
			oHeader.MaxView.XMaximum = 320000;
			oHeader.MaxView.YMaximum = 4640000;

			LayerAttributes oLayer = new LayerAttributes();
			oLayer.LayerName = "Parks";
			oLayer.ColorCodingField = "LANDUSE";
			// The slot must hold an object before its Value and ColorToDisplay can be set.
			oLayer.ColorCoding[0] = new ColorCoding();
			oLayer.ColorCoding[0].Value = "Forest";
			oLayer.ColorCoding[0].ColorToDisplay = Color.Green;
			// The count is set by hand to the one slot filled above.
			oLayer.ColorCodingCount = 1;
			oLayer.UseGlobalLink = 1;
			oLayer.GlobalLink.Name = "Park details";
			oLayer.GlobalLink.Command = "parkinfo.exe %FEATURE%";
			oLayer.GlobalLink.Entity.EntitySize = 28;
			oLayer.GlobalLink.Entity.FeatureNumber = 17;
			oLayer.GlobalLink.Entity.EntityNumber.Tile = 3;
			oLayer.GlobalLink.Entity.EntityNumber.Offset = 512;
			oMap.Layers.Add(oLayer);

			// Signature is never set here, so it prints whatever the header holds on its own.
			Console.WriteLine("Map {0}: signature '{1}', layer file prefix '{2}', {3} layer(s)", oMap.MapFilePath, oHeader.Signature, oHeader.LayerFilePrefix, oMap.Layers.Count);
			Write(szFolder, "MapHeader", oHeader.ToByteArray());
			Write(szFolder, "Projection", oHeader.MapProjection.ToByteArray());
			Write(szFolder, "WorldRectangle", oHeader.MaxView.ToByteArray());
			Write(szFolder, "ColorCoding", oLayer.ColorCoding[0].ToByteArray());
			Write(szFolder, "Link", oLayer.GlobalLink.ToByteArray());
			Write(szFolder, "Entity", oLayer.GlobalLink.Entity.ToByteArray());
			Write(szFolder, "EntityID", oLayer.GlobalLink.Entity.EntityNumber.ToByteArray());
		}

		/// <summary>
		/// Writes one block to name.bin and prints its length and first 16 bytes.
		/// </summary>
		private static void Write(string folder, string name, byte[] block)
		{
			File.WriteAllBytes(Path.Combine(folder, name + ".bin"), block);
			// Math.Min keeps the dump inside short blocks: a 10-byte block prints all 10 bytes, a
			// 40-byte block only its first 16, as hyphen-separated hex.
			Console.WriteLine("{0,-15}{1,5} bytes  {2}", name, block.Length, BitConverter.ToString(block, 0, Math.Min(16, block.Length)));
		}
	}
}
