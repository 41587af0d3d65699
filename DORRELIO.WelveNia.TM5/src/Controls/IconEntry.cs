using System.Drawing;
using Graphics = System.Drawing.Graphics;
using System.Windows.Forms;
using DORRELIO.WelveNia.TM5;
namespace DORRELIO.WelveNia.TM5.Controls 
{
  /// <summary>
  /// Stores Icon information for serialization
  /// </summary>
  internal struct IconEntry
  {
    /// <summary>
    /// The Label for the icon.
    /// </summary>
    public string id;
    /// <summary>
    /// The vector symbol to use
    /// </summary>
    public TMSymbol sym;
    /// <summary>
    /// The color to use
    /// </summary>
    public Color color;
  }
}
