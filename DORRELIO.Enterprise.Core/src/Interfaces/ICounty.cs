/*
 * Contract for county records: lookup by code, listing all or by a container string, and create,
 * delete and update calls.
 */
using System.Collections;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ICounty {
    LocationCounty GetCountyByCode(string code);

    IList GetCountiesByContainer(string container);
    IList GetCounties();

    void CreateCounty(LocationCounty countyToCreate);
    void DeleteCounty(LocationCounty countyToDelete);
    void UpdateCounty(LocationCounty countyToUpdate);
  }
}
