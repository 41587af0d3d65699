/*
 * Event data for identifying a feature at a point: map and screen positions, a hover flag, the
 * matched entity, feature and layer, and a handled flag.
 */
using System;
using System.Drawing;


namespace DORRELIO.WelveNia.TM5
{
	public class IDFtrEventArgs:EventArgs
	{
		public MPoint mapPoint;
		public Point screenPoint;
		public bool hover;
		public TMEnt ent;
		public TMFtr ftr;
		public TMLayer layer;
		public bool handled;
		public IDFtrEventArgs()
		{
		}
	}
}
