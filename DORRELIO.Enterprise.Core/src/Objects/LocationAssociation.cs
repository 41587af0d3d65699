/*
 * Ties one place to its whole hierarchy, on top of the base fields for the association itself.
 * Each level (country, country region, state, state region, county, township and city or town) is
 * a separate LocationAssociationBase object. Clear resets the base fields and replaces every level
 * with a new empty object. FullEntityName joins the state abbreviation, the state region name and
 * the county name into one hyphenated label.
 */
namespace DORRELIO.Enterprise.Core.Objects
{
    /// <summary>
    /// Location Association Module Class
    /// </summary>
    public class LocationAssociation : LocationAssociationBase
    {
        #region Fields
        private LocationCountry m_country;
        private LocationCountryRegion m_countryRegion;
        private LocationState m_state;
        private LocationStateRegion m_stateRegion;
        private LocationCounty m_county;
        private LocationTownship m_township;
        private LocationCityTown m_cityTown;
        #endregion Fields

        #region Constructors

        public LocationAssociation()
        {
            // Needed so that no level starts null, because FullEntityName reads the state, state
            // region and county without checking the objects themselves for null.
            this.Clear();
        }
        #endregion

        #region Methods

        /// <summary>
        /// This Clear overrides the base's virtual Clear. A call through a
        /// LocationAssociationBase reference therefore clears the base fields and replaces the
        /// levels as well.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            // Replaces each level rather than clearing it, so objects handed out earlier through
            // the level properties keep their old values.
            this.m_country = new LocationCountry();
            this.m_countryRegion = new LocationCountryRegion();
            this.m_state = new LocationState();
            this.m_stateRegion = new LocationStateRegion();
            this.m_county = new LocationCounty();
            this.m_township = new LocationTownship();
            this.m_cityTown = new LocationCityTown();
        }

        public override string ToString()
        {
            return base.ToString();
        }
        #endregion Methods

        #region Properties

        public LocationCountry Country
        {
            get
            {
                return this.m_country;
            }

            // The setters accept null. A null State, StateRegion or County can make FullEntityName
            // throw NullReferenceException.
            set
            {
                this.m_country = value;
            }
        }

        public LocationCountryRegion CountryRegion
        {
            get
            {
                return this.m_countryRegion;
            }

            set
            {
                this.m_countryRegion = value;
            }
        }

        public LocationState State
        {
            get
            {
                return this.m_state;
            }

            set
            {
                this.m_state = value;
            }
        }

        public LocationStateRegion StateRegion
        {
            get
            {
                return this.m_stateRegion;
            }

            set
            {
                this.m_stateRegion = value;
            }
        }

        public LocationCounty County
        {
            get
            {
                return this.m_county;
            }

            set
            {
                this.m_county = value;
            }
        }

        public LocationTownship Township
        {
            get
            {
                return this.m_township;
            }

            set
            {
                this.m_township = value;
            }
        }

        public LocationCityTown CityTown
        {
            get
            {
                return this.m_cityTown;
            }

            set
            {
                this.m_cityTown = value;
            }
        }

        public string FullEntityName
        {
            get
            {

                System.Text.StringBuilder theEntityName = new System.Text.StringBuilder();

                // The state abbreviation is added only when the state's Abbreviation is not null
                // and not empty. The region is added only after the state, and the
                // county only after the region. For example, OH, Northwest and Lucas give
                // "OH-Northwest-Lucas", while an empty region name drops the county as well.
                if (m_state.Abbreviation != null && m_state.Abbreviation != string.Empty)
                {
                    theEntityName.Append(m_state.Abbreviation);
                    if (m_stateRegion.Name != null && m_stateRegion.Name != string.Empty)
                    {
                        theEntityName.AppendFormat("-{0}", m_stateRegion.Name);
                        if (m_county.Name != null && m_county.Name != string.Empty)
                            theEntityName.AppendFormat("-{0}", m_county.Name);
                    }
                }
                // An empty string when the state part was skipped.
                return theEntityName.ToString();
            }
        }
        #endregion Properties
    }
}
