/*
 * Holds the map projection parameters: a 20-character description, four one-byte codes and seven
 * doubles. Clear sets the description to NULs and every number to zero. ToByteArray lays them out
 * in an 80-byte block, 20 + 4 × 1 + 7 × 8, which MapHeader copies in whole at a fixed position.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DORRELIO.GarroRia.Core.Objects
{
    public class Projection
    {
        #region Fields (10)

        private const int DESCRIPTION_MAXLENGTH = 20;
        /// <summary>
        /// MapHeader moves its own offset forward by a literal 80 after copying this block, so a
        /// size change here needs a matching change there.
        /// </summary>
        private const int CLASS_LENGTH = 80; // Number of bytes, in the order below, that make up the projection portion of the physical map file in binary form
        private string _description;
        private byte _sourceUnits;
        private byte _type;
        private byte _datum;
        private byte _unused;
        private double _latitude0;
        private double _longitude0;
        private double _falseEasting;
        private double _falseNorthing;
        private double _scaleFactor;
        private double _latitude1;
        private double _latitude2;

        #endregion Fields

        #region Constructors (1)

        public Projection()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public void Clear()
        {
            _description = "".PadLeft(DESCRIPTION_MAXLENGTH, '\0');
            _sourceUnits = 0;
            _type = 0;
            _datum = 0;
            _unused = 0;
            _latitude0 = 0.0;
            _longitude0 = 0.0;
            _falseEasting = 0.0;
            _falseNorthing = 0.0;
            _scaleFactor = 0.0;
            _latitude1 = 0.0;
            _latitude2 = 0.0;
        }

        public byte[] ToByteArray()
        {
            // Starting from a zeroed array means a description shorter than 20 characters leaves
            // zero bytes after it.
            byte[] buffer = new byte[CLASS_LENGTH];
            int pos = 0;
            
            Encoding.ASCII.GetBytes(_description).CopyTo(buffer, pos);
            pos += DESCRIPTION_MAXLENGTH;
            
            // The four one-byte codes fill offsets 20 to 23, which puts the first double at offset
            // 24.
            buffer[pos] = _sourceUnits;
            pos++;
            
            buffer[pos] = _type;
            pos++;
            
            buffer[pos] = _datum;
            pos++;
            
            buffer[pos] = _unused;
            pos++;

            // Each double takes 8 bytes in the machine's byte order, at offsets 24, 32, 40, 48,
            // 56, 64 and 72; the last one ends at 80, the end of the buffer.
            BitConverter.GetBytes(_latitude0).CopyTo(buffer, pos);
            pos += 8;

            BitConverter.GetBytes(_longitude0).CopyTo(buffer, pos);
            pos += 8;

            BitConverter.GetBytes(_falseEasting).CopyTo(buffer, pos);
            pos += 8;

            BitConverter.GetBytes(_falseNorthing).CopyTo(buffer, pos);
            pos += 8;

            BitConverter.GetBytes(_scaleFactor).CopyTo(buffer, pos);
            pos += 8;

            BitConverter.GetBytes(_latitude1).CopyTo(buffer, pos);
            pos += 8;

            BitConverter.GetBytes(_latitude2).CopyTo(buffer, pos);

            return buffer;
        }

        #endregion Methods

        #region Properties (12)

        // Public Properties (12) 

        public int MAXLENGTH_DESCRIPTION
        {
            get { return DESCRIPTION_MAXLENGTH; }
        }

        /// <summary>
        /// Exposes the block length so callers can size buffers or step through serialized
        /// projections.
        /// </summary>
        public int MAXLENGTH_CLASS
        {
            get { return CLASS_LENGTH; }
        }

        public string Description
        {
            get { return _description; }
            // Null leaves the description unchanged, and a 25-character value keeps its first 20
            // characters.
            set
            {
                if (value != null)
                {
                    if (value.Length > DESCRIPTION_MAXLENGTH)
                    {
                        _description = value.Substring(0, DESCRIPTION_MAXLENGTH);
                    }
                    else
                    {
                        _description = value;
                    }
                }
            }
        }

        public byte SourceUnits
        {
            get { return _sourceUnits; }
            set { _sourceUnits = value; }
        }

        public byte Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public byte Datum
        {
            get { return _datum; }
            set { _datum = value; }
        }

        public byte Unused
        {
            get { return _unused; }
            set { _unused = value; }
        }

        public double Latitude0
        {
            get { return _latitude0; }
            set { _latitude0 = value; }
        }

        public double Longitude0
        {
            get { return _longitude0; }
            set { _longitude0 = value; }
        }

        public double FalseEasting
        {
            get { return _falseEasting; }
            set { _falseEasting = value; }
        }

        public double FalseNorthing
        {
            get { return _falseNorthing; }
            set { _falseNorthing = value; }
        }

        public double ScaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value; }
        }

        public double Latitude1
        {
            get { return _latitude1; }
            set { _latitude1 = value; }
        }

        public double Latitude2
        {
            get { return _latitude2; }
            set { _latitude2 = value; }
        }

        #endregion Properties
    }
}
