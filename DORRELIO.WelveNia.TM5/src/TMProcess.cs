using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5 
{
  /// <summary>
  /// Represents a tool that has an interface, can process data, and return a value.
  /// </summary>
  public interface TMProcess
  {
    /// <summary>
    /// Indicates whether or not the the process is finished
    /// </summary>
    bool Finished {get;}
    /// <summary>
    /// Indicates whether or not the process completed succesfully
    /// </summary>
    bool Success {get;}
    /// <summary>
    /// The ID used for the process
    /// </summary>
    string ProcID {get;}
    /// <summary>
    /// Returns processing to the previous processes
    /// </summary>
    /// <returns></returns>
    bool Yield(TMProcess newProc);
    /// <summary>
    /// Starts the given process
    /// </summary>
    bool Start();
    /// <summary>
    /// Causes the process to abort and return control to the parent
    /// </summary>
    void Abort();
    /// <summary>
    /// Causes this process to resume control after a yield call
    /// </summary>
    void Resume();
    /// <summary>
    /// Causes this process to redraw any interface drawings that
    /// it does
    /// </summary>
    void Redraw();
    /// <summary>
    /// Causes the process to handle mouse down events
    /// </summary>
    /// <param name="e"></param>
    /// <returns>false if the event is ignored</returns>
    bool MouseDown(MouseEventArgs e);
    /// <summary>
    /// Causes the process to handle mouse up events
    /// </summary>
    /// <param name="e"></param>
    /// <returns>false if the event is ignored</returns>
    bool MouseUp(MouseEventArgs e);
    /// <summary>
    /// Causes the process to handle mouse move events
    /// </summary>
    /// <param name="e"></param>
    /// <returns>false if the event is ignored</returns>
    bool MouseMove(MouseEventArgs e);
    /// <summary>
    /// Causes the process to handle mouse scroll wheel events
    /// </summary>
    /// <param name="e"></param>
    /// <returns>false if the event is ignored</returns>
    bool MouseWheel(MouseEventArgs e);
    /// <summary>
    /// Causes the process to handle key down events
    /// </summary>
    /// <param name="e"></param>
    /// <returns>false if the event is ignored</returns>
    bool KeyDown(KeyEventArgs e);
    /// <summary>
    /// Causes the process to handle a call informing it that
    /// mouse movement has paused
    /// </summary>
    /// <returns>false if the event is ignored or handles the event</returns>
    bool MouseHover();
    /// <summary>
    /// The control that owns this process
    /// </summary>
    TM5Viewer Owner {get;set;}
  }
}
