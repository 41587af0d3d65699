/*
 * Holds a layer's display settings and writes them to XML with XmlSerializer. Color fields are
 * left out of the XML and carried instead by string properties that store Color.Name and rebuild
 * the color from that name, a hex ARGB name included. The symbol and the color coder are also
 * left out. Clone gives each copy its own dynamic attributes, symbol and link, and getHighlighter
 * relies on that before overwriting colors.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Globalization;

namespace DORRELIO.WelveNia
{
	public struct TMDynamicAttributes : ICloneable
	{
		[XmlIgnore]
		public Color lineColor;
		public LineStyles lineStyle;
		public int lineWidth;
		[XmlIgnore]
		public Color fillColor;
		public int hatchWidth;
		public int hatchAngle;
		[XmlIgnore]
		public TMSymbol symbol;

		public string lineColorValue
		{
			get { return lineColor.Name; }
			set { lineColor = ColorFromName(value); }
		}

		/// <summary>
		/// Color.FromName, except that a hex ARGB name such as ff3366cc, which Color.Name gives for
		/// an unnamed color, is turned back into that color.
		/// </summary>
		internal static Color ColorFromName(string value)
		{
			Color color = Color.FromName(value);
			int argb;
			if (!color.IsKnownColor && int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
				color = Color.FromArgb(argb);
			return color;
		}

		public string fillColorValue
		{
			get { return fillColor.Name; }
			set { fillColor = ColorFromName(value); }
		}
		
		/// <summary>
		/// Deep-copies the symbol so a clone can change it without touching the source; all other
		/// fields are values.
		/// </summary>
		public object Clone()
		{
			TMDynamicAttributes result = new TMDynamicAttributes();
			result.fillColor = this.fillColor;
			result.hatchAngle = this.hatchAngle;
			result.hatchWidth = this.hatchWidth;
			result.lineColor = this.lineColor;
			result.lineStyle = this.lineStyle;
			result.lineWidth = this.lineWidth;
			if (this.symbol != null)
				result.symbol = (TMSymbol)this.symbol.Clone();
			else
				result.symbol = null;
			return result;
		}
	}
	/// <summary>
	/// helper class for serialization of attributes
	/// </summary>
	public class TMLayerAttributes : ICloneable
	{
		public string name;
		public string fileName;
		public string group;
		[XmlIgnore]
		public IColorCoder cc;
		public bool clickable;
		public TMDynamicAttributes dynAtts;
		[XmlIgnore]
		public Color textColor;
		[XmlIgnore]
		public Color textBkColor;
		public string fontName;
		public bool bold;
		public FillStyles fillStyle;
		public Visibilities visibility;
		public float minDispRange;
		public float maxDispRange;

		public Visibilities autoLabelVisibility;
		public float minLabelRange;
		public float maxLabelRange;
		public int autoLabelSize;
		public string shortLabelFormat;
		public string longLabelFormat;
		public string dataDirectory;
		public bool offsetColocatedSymbols;
		public TMLink globalLink;
		public bool quickDraw;

		public  TMLayerAttributes()
		{}

		/// <summary>
		/// dynAtts is a struct field, so its members can be assigned in place. The text background
		/// gets alpha 0, which makes it transparent.
		/// </summary>
		public TMLayerAttributes(Color color)	//constructor
		{
			this.dynAtts.lineColor = color;
			this.visibility = Visibilities.On;
			this.textColor = color;
			this.textBkColor = Color.FromArgb(0, Color.Black);
			this.fontName = "Arial";
			this.dynAtts.symbol = null;
			this.dynAtts.lineStyle = LineStyles.Solid;
			this.name = "Layer1";
			this.globalLink = new TMLink();
		}
		public string textColorValue
		{
			get { return textColor.Name; }
			set { textColor = TMDynamicAttributes.ColorFromName(value); }
		}

		public string textBkColorValue
		{
			get { return textBkColor.Name; }
			set { textBkColor = TMDynamicAttributes.ColorFromName(value); }
		}

		/// <summary>
		/// Works on a clone, so the white colors and width 5 never alter this layer's own
		/// attributes.
		/// </summary>
		public TMLayerAttributes getHighlighter()
		{
			TMLayerAttributes result = (TMLayerAttributes)Clone();
			result.dynAtts.lineColor = Color.White;
			result.dynAtts.fillColor = Color.White;
			result.dynAtts.lineWidth = 5;
			result.textColor         = Color.White;
			return result;
		}
	
		public static void Serialize(TMLayerAttributes atts, System.IO.Stream outputStream)
		{
			XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TMLayerAttributes));
			serializer.Serialize(outputStream, atts);
		}
	
		/// <summary>
		/// MemberwiseClone shares the strings and the color coder, while dynAtts and globalLink are
		/// cloned separately. A globalLink left null, as by the parameterless constructor or a
		/// file without one, stays null in the clone.
		/// </summary>
		public object Clone()
		{
			TMLayerAttributes result = (TMLayerAttributes)this.MemberwiseClone();
			result.dynAtts = (TMDynamicAttributes)this.dynAtts.Clone();
			if (this.globalLink != null) result.globalLink = (TMLink)this.globalLink.Clone();
			return result;
		}
	}

	public class TMLink : ICloneable
	{
		public bool enabled;
		public bool autoExec;
		public bool autoClose;
		public string name;
		public string cmd;

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
