/*
 * Adds a user name and password to an identified object.
 */
namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IUser : IBase {
    string UserName { get; set; }
    string Password { get; set; }
  }
}
