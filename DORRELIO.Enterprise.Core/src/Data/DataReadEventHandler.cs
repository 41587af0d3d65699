/*
 * Declares the kinds of data change and the handler signatures for data-updated and data-read
 * events.
 */
namespace DORRELIO.Enterprise.Core.Data {
  public enum DataActivityType {
    Create,
    Update,
    Delete
  }

  public delegate void DataUpdatedEventHandler(object sender, DataUpdatedEventArgs e);
  public delegate void DataReadEventHandler(object sender, DataReadEventArgs e);
}
