/*
 * Provider contract for loading, saving and deleting applications; ManageApplication returns a
 * UniqueID.
 */
using DORRELIO.Enterprise.Core.Configuration;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IApplicationDataProvider : IDataProviderBase {
    IApplication GetApplication(UniqueID id);

    UniqueID ManageApplication(IApplication application);
    void DeleteApplication(IApplication application);
  }
}
