/*
 * Contract for fetching a country by code, listing all countries, and creating, deleting or
 * updating one; it has no container filter.
 */
using System.Collections;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ICountry {
    LocationCountry GetCountryByCode(string code);

    IList GetCountries();

    void CreateCountry(LocationCountry countryToCreate);
    void DeleteCountry(LocationCountry countryToDelete);
    void UpdateCountry(LocationCountry countryToUpdate);
  }
}
