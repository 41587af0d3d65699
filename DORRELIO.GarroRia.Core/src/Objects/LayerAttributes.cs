/*
 * Holds one layer's display settings: file path and name, color coding, three colors, scale
 * ranges, labeling, line and symbol settings, a global Link, a raw symbol block and spare text.
 * Clear, which the constructor runs, sets each text slot to a full-width NUL string, gives the
 * numbers fixed defaults and builds new nested objects. The text setters ignore null and cut
 * values to their limits, while the array and object setters store whatever they receive. The
 * declared serialized size of 2048 bytes is exposed through the static MAXLENGTH_CLASS.
 */
using System;
using System.Drawing;

namespace DORRELIO.GarroRia.Core.Objects
{
    public class LayerAttributes
    {
        #region Fields (23)

        /// <summary>
        /// This is the number of ColorCoding entries Clear allocates, not a text length.
        /// </summary>
        private const int COLORCODING_MAXLENGTH = 30;
        private const int FILENAME_MAXLENGTH = 128;
        private const int LAYERNAME_MAXLENGTH = 32;
        private const int COLORCODINGFIELD_MAXLENGTH = 20;
        private const int UNUSED_MAXLENGTH = 64;
        private const int SYMBOLBLOCK_MAXLENGTH = 508;
        private const int FUTURE_MAXLENGTH = 16;
        /// <summary>
        /// Unlike the other limits, this size is exposed through a static property and can be read
        /// without an instance.
        /// </summary>
        private const int CLASS_LENGTH = 2048; // Number of bytes, in the order below, that make up the layer attributes portion of the physical map file in binary form
        private string _layerFilePath;
        private string _layerName;
        private int _colorCodingType;
        private string _colorCodingField;
        private int _colorCodingCount;
        /// <summary>
        /// ColorCodingCount is kept apart from this array's length, and nothing in this class ties
        /// the two together.
        /// </summary>
        private ColorCoding[] _colorCoding;
        private string _unused;
        private Color _lineColor;
        private Color _textColor;
        private Color _fillColor;
        private int _flags;
        private int _visibility;
        private int _minimumDisplayScale;
        private int _maximumDisplayScale;
        private int _autolabel;
        private int _minimumAutolabelScale;
        private int _maximumAutolabelScale;
        private int _autolabelSize;
        private Int16 _lineWidth;
        private Int16 _lineStyle;
        private Int16 _symbolType;
        private Int16 _requestedStorageType;
        private int _useGlobalLink;
        private Link _globalLink;
        /// <summary>
        /// Raw bytes kept as given: Clear makes 508 of them, but the setter accepts an array of any
        /// length, or null.
        /// </summary>
        private byte[] _symbolBlock;
        private string _future;

        #endregion Fields

        #region Constructors (1)

        public LayerAttributes()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public void Clear()
        {
            // The path and name start as full-width NULs, so a layer that was never named returns
            // a 32-character string of NULs from LayerName and ToString.
            _layerFilePath = "".PadLeft(FILENAME_MAXLENGTH, '\0');
            _layerName = "".PadLeft(LAYERNAME_MAXLENGTH, '\0');
            _colorCodingType = 0;
            _colorCodingField = "".PadLeft(COLORCODINGFIELD_MAXLENGTH, '\0');
            _colorCodingCount = 0;
            // A new array of 30 entries holding default values, replacing any array set earlier.
            _colorCoding = new ColorCoding[COLORCODING_MAXLENGTH];
            _unused = "".PadLeft(UNUSED_MAXLENGTH, '\0');
            _lineColor = Color.Blue;
            _textColor = Color.Blue;
            _fillColor = Color.Blue;
            // The defaults from here on are bare numbers that this class stores and returns
            // without further handling.
            _flags = 4;
            _visibility = 1;
            _minimumDisplayScale = 0;
            _maximumDisplayScale = 0;
            _autolabel = 1;
            _minimumAutolabelScale = 0;
            _maximumAutolabelScale = 0;
            _autolabelSize = 14;
            _lineWidth = 0;
            _lineStyle = 0;
            _symbolType = 999;
            _requestedStorageType = 2;
            _useGlobalLink = 0;
            // A new Link brings its own Entity of type 75, so the default global link is a
            // complete object even while UseGlobalLink is 0.
            _globalLink = new Link();
            // Only the first six bytes get preset values; the other 502 stay zero.
            _symbolBlock = new byte[SYMBOLBLOCK_MAXLENGTH];
            _symbolBlock[0] = 0x04;
            _symbolBlock[1] = 0x06;
            _symbolBlock[2] = 0xFD;
            _symbolBlock[3] = 0xFD;
            _symbolBlock[4] = 0x03;
            _symbolBlock[5] = 0x03;
            _future = "".PadLeft(FUTURE_MAXLENGTH, '\0');
        }

        /// <summary>
        /// Any code that formats the object as text shows the layer name, including any padding
        /// NULs it holds.
        /// </summary>
        public override string ToString()
        {
            return _layerName;
        }

        #endregion Methods

        #region Properties (23)

        // Public Properties (23) 

        public int MAXLENGTH_FILENAME
        {
            get { return FILENAME_MAXLENGTH; }
        }

        public int MAXLENGTH_LAYERNAME
        {
            get { return LAYERNAME_MAXLENGTH; }
        }

        public int MAXLENGTH_COLORCODINGFIELD
        {
            get { return COLORCODINGFIELD_MAXLENGTH; }
        }

        public int MAXLENGTH_UNUSED
        {
            get { return UNUSED_MAXLENGTH; }
        }

        public int MAXLENGTH_SYMBOLBLOCK
        {
            get { return SYMBOLBLOCK_MAXLENGTH; }
        }

        public int MAXLENGTH_FUTURE
        {
            get { return FUTURE_MAXLENGTH; }
        }

        public int MAXLENGTH_COLORCODING
        {
            get { return COLORCODING_MAXLENGTH; }
        }

        public static int MAXLENGTH_CLASS
        {
            get { return CLASS_LENGTH; }
        }

        public string LayerFilePath
        {
            get { return _layerFilePath; }
            // Paths over 128 characters are cut to 128, so a 150-character path loses its last 22
            // characters; null leaves the current path.
            set
            {
                if (value != null)
                {
                    if (value.Length > FILENAME_MAXLENGTH)
                    {
                        _layerFilePath = value.Substring(0, FILENAME_MAXLENGTH);
                    }
                    else
                    {
                        _layerFilePath = value;
                    }
                }
            }
        }

        public string LayerName
        {
            get { return _layerName; }
            // A 40-character name keeps its first 32 characters; null leaves the current name,
            // including the NUL-filled default.
            set
            {
                if (value != null)
                {
                    if (value.Length > LAYERNAME_MAXLENGTH)
                    {
                        _layerName = value.Substring(0, LAYERNAME_MAXLENGTH);
                    }
                    else
                    {
                        _layerName = value;
                    }
                }
            }
        }

        public int ColorCodingType
        {
            get { return _colorCodingType; }
            set { _colorCodingType = value; }
        }

        public string ColorCodingField
        {
            get { return _colorCodingField; }
            // The color coding field, unused text and future text setters follow the same rule
            // with limits of 20, 64 and 16.
            set
            {
                if (value != null)
                {
                    if (value.Length > COLORCODINGFIELD_MAXLENGTH)
                    {
                        _colorCodingField = value.Substring(0, COLORCODINGFIELD_MAXLENGTH);
                    }
                    else
                    {
                        _colorCodingField = value;
                    }
                }
            }
        }

        public int ColorCodingCount
        {
            get { return _colorCodingCount; }
            set { _colorCodingCount = value; }
        }

        public ColorCoding[] ColorCoding
        {
            get { return _colorCoding; }
            // Replaces the whole array with no length or null check, so MAXLENGTH_COLORCODING
            // describes only the array that Clear creates.
            set { _colorCoding = value; }
        }

        public string Unused
        {
            get { return _unused; }
            set
            {
                if (value != null)
                {
                    if (value.Length > UNUSED_MAXLENGTH)
                    {
                        _unused = value.Substring(0, UNUSED_MAXLENGTH);
                    }
                    else
                    {
                        _unused = value;
                    }
                }
            }
        }

        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; }
        }

        public Color FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; }
        }

        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public int Visibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        public int MinimumDisplayScale
        {
            get { return _minimumDisplayScale; }
            set { _minimumDisplayScale = value; }
        }

        public int MaximumDisplayScale
        {
            get { return _maximumDisplayScale; }
            set { _maximumDisplayScale = value; }
        }

        public int AutoLabel
        {
            get { return _autolabel; }
            set { _autolabel = value; }
        }

        public int MinimumAutolabelScale
        {
            get { return _minimumAutolabelScale; }
            set { _minimumAutolabelScale = value; }
        }

        public int MaximumAutolabelScale
        {
            get { return _maximumAutolabelScale; }
            set { _maximumAutolabelScale = value; }
        }

        public int AutolabelSize
        {
            get { return _autolabelSize; }
            set { _autolabelSize = value; }
        }

        public Int16 LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
        }

        public Int16 LineStyle
        {
            get { return _lineStyle; }
            set { _lineStyle = value; }
        }

        public Int16 SymbolType
        {
            get { return _symbolType; }
            set { _symbolType = value; }
        }

        public Int16 RequestedStorageType
        {
            get { return _requestedStorageType; }
            set { _requestedStorageType = value; }
        }

        public int UseGlobalLink
        {
            get { return _useGlobalLink; }
            set { _useGlobalLink = value; }
        }

        public Link GlobalLink
        {
            get { return _globalLink; }
            // Stores any reference, including null; Clear is what gives the layer a new Link
            // again.
            set { _globalLink = value; }
        }

        public byte[] SymbolBlock
        {
            get { return _symbolBlock; }
            // Replaces the block with no length check, so MAXLENGTH_SYMBOLBLOCK describes only the
            // array that Clear creates.
            set { _symbolBlock = value; }
        }

        public string Future
        {
            get { return _future; }
            set
            {
                if (value != null)
                {
                    if (value.Length > FUTURE_MAXLENGTH)
                    {
                        _future = value.Substring(0, FUTURE_MAXLENGTH);
                    }
                    else
                    {
                        _future = value;
                    }
                }
            }
        }

        #endregion Properties
    }
}
