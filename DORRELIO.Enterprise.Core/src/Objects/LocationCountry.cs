/*
 * Country level of a location, with only the base fields, cleared on construction.
 */
using DORRELIO.Enterprise.Core.Exceptions;
namespace DORRELIO.Enterprise.Core.Objects
{
    public class LocationCountry : LocationAssociationBase
    {
        public LocationCountry()
        {
            base.Clear();
        }
    }
}
