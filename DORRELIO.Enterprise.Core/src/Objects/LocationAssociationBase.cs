/*
 * Shared base of the location types, holding identifier, code, abbreviation, name, description,
 * container, GNIS, latitude, longitude and elevation. Clear resets them all, and the derived
 * classes call it from their constructors so they start in a known state. ToString builds a
 * display label from the name, abbreviation and code. Latitude and longitude are kept as strings,
 * so no parsing or range checks happen here.
 */
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Objects
{
    ///<summary>
    ///Base Location Association
    ///</summary>
    public abstract class LocationAssociationBase
    {
        #region Fields

        private UniqueID m_id;
        private string m_code;
        private string m_abbreviation;
        private string m_name;
        private string m_description;
        private string m_container;
        private string m_gnis;
        private string m_latitude;
        private string m_longitude;
        private int m_elevation;

        #endregion

        #region Methods

        ///<summary>
        ///Clear the object to default values.
        ///</summary>
        public virtual void Clear()
        {
            // A fresh identifier on every Clear, so clearing detaches the object from its previous
            // key.
            this.m_id = new UniqueID();
            // Empty strings, not null, so ToString's comparisons with string.Empty hold after
            // Clear. The setters still accept null.
            this.m_code = string.Empty;
            this.m_abbreviation = string.Empty;
            this.m_name = string.Empty;
            this.m_description = string.Empty;
            this.m_container = string.Empty;
            this.m_gnis = string.Empty;
            this.m_latitude = string.Empty;
            this.m_longitude = string.Empty;
            this.m_elevation = 0;
        }      

        public override string ToString()
        {
            string returnVal = string.Empty;

            // A null Name differs from string.Empty, so it passes this test and appends nothing.
            if (Name != string.Empty)
                returnVal += Name;

            // The abbreviation is joined with " - " only when a name precedes it; otherwise it
            // starts the label.
            if (Abbreviation != string.Empty)
            {
                if (returnVal != string.Empty)
                    returnVal += " - " + Abbreviation;
                else
                    returnVal += Abbreviation;
            }
                

            // For example, Name "Ohio", Abbreviation "OH" and Code "39" give "Ohio - OH (39)".
            // With only Code set the result is "39", and with all three empty it is an empty
            // string.
            if (Code != string.Empty)
            {
                if (returnVal != string.Empty)
                    returnVal += " (" + Code + ")";
                else
                    returnVal += Code;
            }
                

            return returnVal;
        }
        #endregion Methods

        #region Properties

        public UniqueID ID
        {
            get
            {
                return this.m_id;
            }

            set
            {
                this.m_id = value;
            }
        }

        public string Description
        {
            get
            {
                return this.m_description;
            }

            set
            {
                this.m_description = value;
            }
        }

        public string Code
        {
            get
            {
                return this.m_code;
            }

            set
            {
                this.m_code = value;
            }
        }

        public string Abbreviation
        {
            get
            {
                return this.m_abbreviation;
            }

            set
            {
                this.m_abbreviation = value;
            }
        }


        public string Name
        {
            get
            {
                return this.m_name;
            }

            set
            {
                this.m_name = value;
            }
        }
        
        public string Container
        {
            get
            {
                return this.m_container;
            }

            set
            {
                this.m_container = value;
            }
        }

        public string GNIS
        {
            get
            {
                return this.m_gnis;
            }

            set
            {
                this.m_gnis = value;
            }
        }

        public string Latitude
        {
            get
            {
                return this.m_latitude;
            }

            set
            {
                this.m_latitude = value;
            }
        }

        public string Longitude
        {
            get
            {
                return this.m_longitude;
            }

            set
            {
                this.m_longitude = value;
            }
        }

        /// <summary>
        /// A plain int with no unit enforced here. Clear sets it to 0, so a cleared location and
        /// one at elevation 0 look the same.
        /// </summary>
        public int Elevation
        {
            get
            {
                return this.m_elevation;
            }

            set
            {
                this.m_elevation = value;
            }
        }
        #endregion
    }
}
