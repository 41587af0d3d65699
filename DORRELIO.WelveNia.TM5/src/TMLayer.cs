/*
 * Declares the layer kind enumeration and the map header structure that TMAReader fills and TMMap
 * keeps for its settings.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5 
{
	internal enum layerType {	PointLayer = 0,
		RangeLayer = 1
	}
  /// <summary>
  /// Header of a map file.
  /// </summary>
	internal struct mapHeader
	{
		public string format;
		public string metadata;
		public Color backgroundColor;
    public TMProjection projection;
    public MRect maxView;
	}

}
