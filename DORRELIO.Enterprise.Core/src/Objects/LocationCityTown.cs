/*
 * City or town level of a location, adding a population to the base fields.
 */
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Objects
{
    public class LocationCityTown : LocationAssociationBase
    {
        private int m_population;

        public LocationCityTown()
        {
            this.Clear();
        }
        
        /// <summary>
        /// Resets the population before the base fields. The constructor calls this override, so a
        /// new instance starts fully cleared with zero population.
        /// </summary>
        public override void Clear()
        {
            this.m_population = 0;
            base.Clear();
        }

        public int Population
        {
            get
            {
                return this.m_population;
            }

            set
            {
                this.m_population = value;
            }
        }
        
    }
}
