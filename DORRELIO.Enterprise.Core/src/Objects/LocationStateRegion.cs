/*
 * State region level of a location, with only the base fields, cleared on construction.
 */
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Objects
{
    public class LocationStateRegion : LocationAssociationBase
    {
        public LocationStateRegion()
        {
            base.Clear();
        }
    }
}
