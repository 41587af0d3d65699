/*
 * Holds the fields of one parsed address and makes a field-by-field copy through ICloneable.
 */
using System;

namespace DORRELIO.WelveNia.TM5
{
    /// <summary>
    /// Storage class for the result of a parsed address.
    /// </summary>
    internal class parsedAddress : ICloneable
    {
        public int house;
        public int h2;
        public string suffix;
        public string dir;
        public string street;
        public string zip;
        public int wordCount;

        /// <summary>
        /// The string fields start empty rather than null, while house and h2 keep the int default
        /// of 0.
        /// </summary>
        public parsedAddress()
        {
            suffix = "";
            dir = "";
            street = "";
            zip = "";
            wordCount = 0;
        }

        /// <summary>
        /// Builds the copy through the constructor and then assigns each value; string references
        /// are shared, and strings cannot change in place.
        /// </summary>
        public object Clone()
        {
            parsedAddress c = new parsedAddress();
            c.house = this.house;
            c.h2 = this.h2;
            c.suffix = this.suffix;
            c.dir = this.dir;
            c.street = this.street;
            c.zip = this.zip;
            c.wordCount = this.wordCount;
            return c;
        }
    }


}
