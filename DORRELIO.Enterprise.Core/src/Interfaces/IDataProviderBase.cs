/*
 * Common base for providers, combining an identity, configuration access, a name and an Initialize
 * call.
 */
using DORRELIO.Enterprise.Core.Configuration;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IDataProviderBase : IBase, IConfigurable {
    string ProviderName { get; }
    void Initialize();
  }
}
