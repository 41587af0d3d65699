/*
 * Holds the settings stored at the start of a map file and packs them into one 4096-byte block. A
 * new header, or one passed through Clear, has the signature, NUL-filled text slots, zeroed
 * numbers, a black background, a white highlight and new Projection and WorldRectangle objects.
 * The text setters ignore null and cut values to each slot's limit. That lets ToByteArray put
 * every field at a fixed offset: the four-byte signature, the metadata, seven four-byte values,
 * the 80-byte projection, the 16-byte view, a two-byte minor version and the four trailing text
 * slots.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace DORRELIO.GarroRia.Core.Objects
{
    public class MapHeader
    {
        #region Fields (23)

        private const string TML_SIGNATURE = "tma ";
        private const int METADATA_MAXLENGTH = 512;
        private const int ROUTINGLAYERS_MAXLENGTH = 200;
        private const int LAYERFILEPREFIX_MAXLENGTH = 16;
        private const int FUTURE_MAXLENGTH = 238;
        private const int SCRIPT_MAXLENGTH = 3000;
        /// <summary>
        /// The field widths add up exactly: 4 + 512 + 7 × 4 + 80 + 16 + 2 + 200 + 16 + 238 + 3000 =
        /// 4096. Changing any limit or adding a field means changing this total and every offset
        /// step in ToByteArray.
        /// </summary>
        private const int CLASS_LENGTH = 4096; // Number of bytes, in the order below, that make up the header portion of the physical map file in binary form
        /// <summary>
        /// Only Clear sets this, to the signature constant, and the Signature property returns the
        /// constant itself, so no caller can change the four bytes that are written.
        /// </summary>
        private string _signature;
        private string _metadata;
        private int _unused;
        private Color _backgroundColor;
        private int _zoomoutFactor;
        private int _zoominFactor;
        private float _minimumLocateRange;
        private Color _highlightColor;
        private int _highlightWidth;
        private Projection _projection;
        private WorldRectangle _maxView;
        private Int16 _minorVersion;
        private string _routingLayers;
        private string _layerFilePrefix;
        private string _future;
        private string _script;

        #endregion Fields

        #region Constructors (1)

        public MapHeader()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public void Clear()
        {
            _signature = TML_SIGNATURE;
            // Filling with NUL characters gives the metadata the full width of its slot from the
            // start.
            _metadata = "".PadLeft(METADATA_MAXLENGTH, '\0');
            _unused = 0;
            _backgroundColor = Color.Black;
            _zoomoutFactor = 0;
            _zoominFactor = 0;
            _minimumLocateRange = 0.0f;
            _highlightColor = Color.White;
            _highlightWidth = 0;
            // Clear builds new nested objects instead of resetting them, so a reference taken
            // earlier through MapProjection or MaxView no longer belongs to this header.
            _projection = new Projection();
            _maxView = new WorldRectangle();
            _minorVersion = 0;
            _routingLayers = "".PadLeft(ROUTINGLAYERS_MAXLENGTH, '\0');
            _layerFilePrefix = "".PadLeft(LAYERFILEPREFIX_MAXLENGTH, '\0');
            _future = "".PadLeft(FUTURE_MAXLENGTH, '\0');
            _script = "".PadLeft(SCRIPT_MAXLENGTH, '\0');
        }

        public byte[] ToByteArray()
        {
            // A new array starts all zero, so text shorter than its slot leaves zero bytes after
            // it and every later field keeps its fixed offset.
            byte[] buffer = new byte[CLASS_LENGTH];
            int pos = 0;

            // ASCII encoding gives one byte per character and writes characters outside ASCII as
            // '?', so the byte count equals the string length and stays within the limit the
            // setters enforce.
            Encoding.ASCII.GetBytes(_signature).CopyTo(buffer, pos);
            pos += 4;

            Encoding.ASCII.GetBytes(_metadata).CopyTo(buffer, pos);
            pos += METADATA_MAXLENGTH;

            // BitConverter writes integers and floats in the running machine's byte order; colors
            // are stored as their 32-bit ARGB value.
            BitConverter.GetBytes(_unused).CopyTo(buffer, pos);
            pos += 4;

            BitConverter.GetBytes(_backgroundColor.ToArgb()).CopyTo(buffer, pos);
            pos += 4;

            BitConverter.GetBytes(_zoomoutFactor).CopyTo(buffer, pos);
            pos += 4;

            BitConverter.GetBytes(_zoominFactor).CopyTo(buffer, pos);
            pos += 4;

            BitConverter.GetBytes(_minimumLocateRange).CopyTo(buffer, pos);
            pos += 4;

            BitConverter.GetBytes(_highlightColor.ToArgb()).CopyTo(buffer, pos);
            pos += 4;

            BitConverter.GetBytes(_highlightWidth).CopyTo(buffer, pos);
            pos += 4;

            // The offset steps here are fixed literals, not read from the nested objects: 80 for
            // the projection block, then 16 for the view block.
            _projection.ToByteArray().CopyTo(buffer, pos);
            pos += 80;

            _maxView.ToByteArray().CopyTo(buffer, pos);
            pos += 16;

            // The minor version is an Int16 and takes only 2 bytes, so the routing layer text
            // starts at offset 642.
            BitConverter.GetBytes(_minorVersion).CopyTo(buffer, pos);
            pos += 2;

            Encoding.ASCII.GetBytes(_routingLayers).CopyTo(buffer, pos);
            pos += ROUTINGLAYERS_MAXLENGTH;

            Encoding.ASCII.GetBytes(_layerFilePrefix).CopyTo(buffer, pos);
            pos += LAYERFILEPREFIX_MAXLENGTH;

            Encoding.ASCII.GetBytes(_future).CopyTo(buffer, pos);
            pos += FUTURE_MAXLENGTH;

            // The script fills the last 3000 bytes, offsets 1096 to 4095, so no offset update
            // follows.
            Encoding.ASCII.GetBytes(_script).CopyTo(buffer, pos);

            return buffer;
        }

        #endregion Methods

        #region Properties (22)

        // Public Properties (22) 

        public int MAXLENGTH_ROUTINGLAYERS
        {
            // These read-only values expose the byte width of each text slot and of the whole
            // header, so callers can size text before they assign it.
            get { return ROUTINGLAYERS_MAXLENGTH; }
        }

        public int MAXLENGTH_LAYERFILEPREFIX
        {
            get { return LAYERFILEPREFIX_MAXLENGTH; }
        }

        public int MAXLENGTH_FUTURE
        {
            get { return FUTURE_MAXLENGTH; }
        }

        public int MAXLENGTH_METADATA
        {
            get { return METADATA_MAXLENGTH; }
        }

        public int MAXLENGTH_SCRIPT
        {
            get { return SCRIPT_MAXLENGTH; }
        }

        public int MAXLENGTH_CLASS
        {
            get { return CLASS_LENGTH; }
        }

        public string Signature
        {
            get { return TML_SIGNATURE; }
        }

        public string Metadata
        {
            get { return _metadata; }
            // Null leaves the old value. Longer text is cut, so 600 characters keep the first 512.
            // Shorter text is stored as given and gets zero padding only in ToByteArray.
            set
            {
                if (value != null)
                {
                    if (value.Length > METADATA_MAXLENGTH)
                    {
                        _metadata = value.Substring(0, METADATA_MAXLENGTH);
                    }
                    else
                    {
                        _metadata = value;
                    }
                }
            }
        }

        public int Unused
        {
            get { return _unused; }
            set { _unused = value; }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; }
        }

        public int ZoomoutFactor
        {
            get { return _zoomoutFactor; }
            set { _zoomoutFactor = value; }
        }

        public int ZoominFactor
        {
            get { return _zoominFactor; }
            set { _zoominFactor = value; }
        }

        public float MinimumLocateRange
        {
            get { return _minimumLocateRange; }
            set { _minimumLocateRange = value; }
        }

        public Color HighlightColor
        {
            get { return _highlightColor; }
            set { _highlightColor = value; }
        }

        public int HighlightWidth
        {
            get { return _highlightWidth; }
            set { _highlightWidth = value; }
        }

        public Projection MapProjection
        {
            get { return _projection; }
            set { _projection = value; }
        }

        public WorldRectangle MaxView
        {
            get { return _maxView; }
            set { _maxView = value; }
        }

        public Int16 MinorVersion
        {
            get { return _minorVersion; }
            set { _minorVersion = value; }
        }

        public string RoutingLayers
        {
            get { return _routingLayers; }
            // Same rule as Metadata with a 200-character limit; the layer prefix, future and
            // script setters below use their own limits of 16, 238 and 3000.
            set
            {
                if (value != null)
                {
                    if (value.Length > ROUTINGLAYERS_MAXLENGTH)
                    {
                        _routingLayers = value.Substring(0, ROUTINGLAYERS_MAXLENGTH);
                    }
                    else
                    {
                        _routingLayers = value;
                    }
                }
            }
        }

        public string LayerFilePrefix
        {
            get { return _layerFilePrefix; }
            set
            {
                if (value != null)
                {
                    if (value.Length > LAYERFILEPREFIX_MAXLENGTH)
                    {
                        _layerFilePrefix = value.Substring(0, LAYERFILEPREFIX_MAXLENGTH);
                    }
                    else
                    {
                        _layerFilePrefix = value;
                    }
                }
            }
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

        public string Script
        {
            get { return _script; }
            set
            {
                if (value != null)
                {
                    if (value.Length > SCRIPT_MAXLENGTH)
                    {
                        _script = value.Substring(0, SCRIPT_MAXLENGTH);
                    }
                    else
                    {
                        _script = value;
                    }
                }
            }
        }

        #endregion Properties
    }
}
