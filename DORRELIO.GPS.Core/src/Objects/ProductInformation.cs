/*
 * Bundles a product number, a software version and lines of description as given at construction;
 * all three stay writable through properties.
 */
namespace DORRELIO.GPS.Core.Objects
{
    /// <summary>
    /// Summary description for ProductInformation.
    /// </summary>
    public class ProductInformation
    {
        //************************************************************************
        // Private Member Variables
        //************************************************************************
        private ushort         _productNumber;
        /// <summary>
        /// A signed short, unlike the unsigned product number, so it cannot hold values above
        /// 32767.
        /// </summary>
        private short          _softwareVersion;
        /// <summary>
        /// The array is stored by reference, so code that keeps the array passed in, or the one
        /// ProductDescription returns, can still change its lines later.
        /// </summary>
        private string[]       _productDescription;

        /// <summary>
        /// Nothing is checked here, so a null description array is simply stored as null.
        /// </summary>
        public ProductInformation(ushort productNumber, short softwareVersion, string[] productDescription)
        {
            _productDescription = productDescription;
            _productNumber = productNumber;
            _softwareVersion = softwareVersion;
        }

        //************************************************************************
        // Public Properties
        //************************************************************************
        public short  SoftwareVersion
        {
            get{ return _softwareVersion; }
            set{ _softwareVersion = value; }
        }

        public ushort ProductNumber
        {
            get{ return _productNumber; }
            set{ _productNumber = value; }
        }        

        public string[] ProductDescription
        {
            get{ return _productDescription; }
            set{ _productDescription = value; }
        }
  
    }

}
