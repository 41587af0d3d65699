/*
 * An identified person with a first and a last name.
 */
namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IPerson : IBase {
    string FirstName { get; set; }
    string LastName { get; set; }
  }
}
