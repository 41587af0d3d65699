/*
 * Contract for looking up city and town records by code, listing them all or by a container
 * string, and creating, deleting or updating one; lists come back as an untyped IList.
 */
using System.Collections;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ICityTown  {
    LocationCityTown GetCityTownByCode(string code);

    IList GetCityTownsByContainer(string container);
    IList GetCityTowns();

    void CreateCityTown(LocationCityTown cityTownToCreate);
    void DeleteCityTown(LocationCityTown cityTownToDelete);
    void UpdateCityTown(LocationCityTown cityTownToUpdate);
  }
}
