/*
 * Contract for township records: lookup by code, listing all or by a container string, and create,
 * delete and update calls that take a LocationTownship.
 */
using System.Collections;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ITownship {
    LocationTownship GetTownshipByCode(string code);

    IList GetTownshipsByContainer(string container);
    IList GetTownships();

    void CreateTownship(LocationTownship townshipToCreate);
    void DeleteTownship(LocationTownship townshipToDelete);
    void UpdateTownship(LocationTownship townshipToUpdate);
  }
}
