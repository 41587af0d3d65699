/*
 * Identifies an entity by a tile number and an offset, both zero after Clear. ToByteArray writes
 * them as two 4-byte integers in an 8-byte block, and Entity places two such blocks in its own
 * record.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DORRELIO.GarroRia.Core.Objects
{
    public class EntityID
    {
        #region Fields (3)

        private const int CLASS_LENGTH = 8; // Number of bytes, in the order below, that make up the EntityID portion of the physical map file in binary form
        private int _tile;
        private int _offset;

        #endregion Fields

        #region Constructors (1)

        public EntityID()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public void Clear()
        {
            _tile = 0;
            _offset = 0;
        }

        public byte[] ToByteArray()
        {
            byte[] buffer = new byte[CLASS_LENGTH];
            int pos = 0;

            // Tile fills bytes 0 to 3 and Offset fills bytes 4 to 7, each in the machine's byte
            // order.
            BitConverter.GetBytes(_tile).CopyTo(buffer, pos);
            pos += 4;
            
            BitConverter.GetBytes(_offset).CopyTo(buffer, pos);
            
            return buffer;
        }

        #endregion Methods

        #region Properties (2)

        // Public Properties (2) 

        public int Tile
        {
            get { return _tile; }
            set { _tile = value; }
        }

        public int Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        #endregion Properties
    }
}
