/*
 * Holds a text label's pixel height, font name, text and background colors, and bold flag.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5 
{
  public struct CadLabelAttributes
  {
    public int pixelHeight;
    public string fontName;
    public Color color;
    public Color bkColor;
    public bool bold;
  }
}
