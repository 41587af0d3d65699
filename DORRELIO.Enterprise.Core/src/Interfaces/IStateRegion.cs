/*
 * Contract for state region records: lookup by code, listing all or those under a container
 * string, and create, delete and update calls that take a LocationStateRegion.
 */
using System.Collections;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IStateRegion {
    LocationStateRegion GetStateRegionByCode(string code);

    IList GetStateRegionsByContainer(string container);
    IList GetStateRegions();

    void CreateStateRegion(LocationStateRegion stateRegionToCreate);
    void DeleteStateRegion(LocationStateRegion stateRegionToDelete);
    void UpdateStateRegion(LocationStateRegion stateRegionToUpdate);
  }
}
