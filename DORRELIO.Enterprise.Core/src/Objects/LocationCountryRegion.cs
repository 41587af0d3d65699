/*
 * Country region level of a location, with only the base fields, cleared on construction.
 */
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Objects
{
    public class LocationCountryRegion : LocationAssociationBase
    {
        public LocationCountryRegion()
        {
            base.Clear();
        }

    }
}
