/*
 * Gathers every place-level contract into one provider and adds a name, a key and lookup of a
 * location association by code.
 */
using DORRELIO.Enterprise.Core.Configuration;
using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ILocationAssociationDataAdapter : IDataProviderBase, ICityTown, ICountry, ICountryRegion, ICounty, IState, IStateRegion, ITownship {
    string AdapterName { get; }
    string AdapterKey { get; }

    LocationAssociation GetLocationAssociationByCode(string code);
  }
}
