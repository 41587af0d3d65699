/*
 * Holds a world-area rectangle as four integer coordinates and packs them into a fixed 16-byte
 * block. The constructor runs Clear, so a new instance starts with every coordinate at zero.
 * Callers then set the four properties and call ToByteArray to get the block. The properties do no
 * checking, so a minimum larger than its maximum is written as given.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DORRELIO.GarroRia.Core.Objects {
#region Entities

    /// <summary>
    /// World rectangle
    /// </summary>
    public class WorldRectangle {
        /// <summary>
        /// [Const]: Length of data members
        /// </summary>
        private const int CLASS_LENGTH = 16;
        /// <summary>
        /// World block minimum north easting (int for X)
        /// </summary>
        private int _xMinimum;
        /// <summary>
        /// World block minimum north easting (int for Y)
        /// </summary>
        private int _yMinimum;
        /// <summary>
        /// World block maximum south westing (int for X)
        /// </summary>
        private int _xMaximum;
        /// <summary>
        /// World block maximum south westing (int for Y)
        /// </summary>
        private int _yMaximum;

        /// <summary>
        /// Initializes a new instance of the WorldRectangle class
        /// </summary>
        public WorldRectangle() {
            // Reuses Clear so that construction and a later reset leave the same all-zero state.
            Clear();
        }

    #region Public utility methods

        /// <summary>
        /// Clear world data block.
        /// </summary>
        public void Clear() {
            _xMinimum = 0;
            _yMinimum = 0;
            _xMaximum = 0;
            _yMaximum = 0;
        }

        /// <summary>
        /// Serialize this object instance to byte array.
        /// </summary>
        /// <returns>Byte[] object content</returns>
        public byte[] ToByteArray() {
            // Four 4-byte ints fill exactly the 16 bytes of CLASS_LENGTH, so the array needs no
            // growing.
            byte[] arrayResult = new byte[CLASS_LENGTH];

            // Running write position, moved on by the 4 bytes that BitConverter returns for each
            // int.
            int intOffset = 0;

            /* XMINIMUM */
            BitConverter.GetBytes(_xMinimum).CopyTo(arrayResult, intOffset);
            // The block order is XMinimum, YMaximum, XMaximum, YMinimum, at offsets 0, 4, 8 and
            // 12. A reader must follow this order, not the order the fields are declared in.
            intOffset += 4;
            /* YMAXIMUM */
            BitConverter.GetBytes(_yMaximum).CopyTo(arrayResult, intOffset);
            // BitConverter uses the machine's byte order, which is little-endian on usual Windows
            // hardware, so an XMinimum of 1 becomes bytes 01 00 00 00.
            intOffset += 4;
            /* XMAXIMUM */
            BitConverter.GetBytes(_xMaximum).CopyTo(arrayResult, intOffset);
            intOffset += 4;
            /* YMINIMUM */
            BitConverter.GetBytes(_yMinimum).CopyTo(arrayResult, intOffset);

            // No offset step follows YMinimum because its 4 bytes end the block at 16.
            return arrayResult;
        }
    #endregion

    #region Public properties

        /// <summary>
        /// Length of data structure
        /// </summary>
        public int MAXLENGTH_CLASS {
            // Gives the fixed record size so callers can size reads or skip records without
            // serializing one.
            get { return CLASS_LENGTH; }
        }

        /// <summary>
        /// Gets or sets XMinimum property
        /// </summary>
        public int XMinimum {
            get { return _xMinimum; }
            set { _xMinimum = value; }
        }

        /// <summary>
        /// Gets or sets YMinimum property
        /// </summary>
        public int YMinimum {
            get { return _yMinimum; }
            set { _yMinimum = value; }
        }

        /// <summary>
        /// Gets or sets XMaximum property
        /// </summary>
        public int XMaximum {
            get { return _xMaximum; }
            set { _xMaximum = value; }
        }

        /// <summary>
        /// Gets or sets YMaximum property
        /// </summary>
        public int YMaximum {
            get { return _yMaximum; }
            set { _yMaximum = value; }
        }
    #endregion

    #endregion
	}
}
