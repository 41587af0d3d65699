/*
 * Reads menu bitmaps by name from the SampleCADScreen.Properties.Resources resource set in this
 * assembly, with every getter looking its image up through one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace SampleCADScreen.Properties
{
	/// <summary>
	/// Menu images kept in Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager _resourceManager = new ResourceManager("SampleCADScreen.Properties.Resources", typeof(Resources).Assembly);

		internal static Bitmap _029_app
		{
			get { return (Bitmap)_resourceManager.GetObject("_029_app"); }
		}

		internal static Bitmap _062_refresh
		{
			get { return (Bitmap)_resourceManager.GetObject("_062_refresh"); }
		}
	}
}
