using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5 
{
  /// <summary>
  /// The interface for TM5 extensions.
  /// </summary>
  public interface ITMExtension
  {
    /// <summary>
    /// Tells the extension to configure itself
    /// </summary>
    /// <param name="Viewer"></param>
    /// <param name="Configuration"></param>
    /// <param name="Owner"></param>
    void Open(TM5Viewer Viewer, string Configuration, object Owner);
    /// <summary>
    /// Tells the extension to save its configuration and close
    /// </summary>
    /// <param name="Configuration"></param>
    void Close(out string Configuration);
    /// <summary>
    /// True if the extension can be configured
    /// </summary>
    bool IsConfigurable {get;}
    /// <summary>
    /// Name of the Extension
    /// </summary>
    string Name {get;}
    /// <summary>
    /// Description of the Extension
    /// </summary>
    string Description {get;}
    /// <summary>
    /// Open a configurator for the Extension
    /// </summary>
    /// <param name="Configuration"></param>
    void Setup(out string Configuration);
  }
}
