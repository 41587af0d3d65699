/*
 * Gives every core object a read-only UniqueID identity.
 */
namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IBase {
    UniqueID ID { get; }
  }
}
