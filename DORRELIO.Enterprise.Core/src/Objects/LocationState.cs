/*
 * State level of a location, adding a population to the base fields.
 */
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Objects
{
    public class LocationState : LocationAssociationBase
    {
        private int m_population;

        public LocationState()
        {
            this.Clear();
        }
        
        /// <summary>
        /// Resets the population, then the base fields. The constructor calls it, so every new
        /// state starts cleared with zero population.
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
