/*
 * Contract for country region records: lookup by code, listing all of them or those under a
 * container string, and create, delete and update calls that take a LocationCountryRegion.
 */
using System.Collections;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ICountryRegion {
    LocationCountryRegion GetCountryRegionByCode(string code);

    IList GetCountryRegionsByContainer(string container);
    IList GetCountryRegions();

    void CreateCountryRegion(LocationCountryRegion countryRegionToCreate);
    void DeleteCountryRegion(LocationCountryRegion countryRegionToDelete);
    void UpdateCountryRegion(LocationCountryRegion countryRegionToUpdate);
  }
}
