/*
 * Describes one entity record: a type byte, three filler characters, a size, two EntityID
 * references and a feature number, all zeroed by Clear. ToByteArray packs them into 28 bytes, 1 +
 * 3 + 4 + 8 + 8 + 4. The Unused setter keeps at most three characters so the later offsets hold.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DORRELIO.GarroRia.Core.Objects
{
    public class Entity
    {
        #region Fields (7)

        private const int UNUSED_MAXLENGTH = 3;
        /// <summary>
        /// ToByteArray steps through the buffer by literal sizes, so this total and those steps
        /// must change together; Link also relies on this record being 28 bytes.
        /// </summary>
        private const int CLASS_LENGTH = 28; // Number of bytes, in the order below, that make up the entity portion of the physical map file in binary form

        private byte _entityType;
        private string _unused;
        private int _entitySize;
        private EntityID _entityNumber;
        private EntityID _nextEntityNumber;
        private int _featureNumber;

        #endregion Fields

        #region Constructors (1)

        public Entity()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public void Clear()
        {
            _entityType = 0;
            _unused = "".PadLeft(UNUSED_MAXLENGTH, '\0');
            _entitySize = 0;
            // Both IDs start as new objects; ToByteArray calls into them, so these properties must
            // hold objects when the entity is serialized.
            _entityNumber = new EntityID();
            _nextEntityNumber = new EntityID();
            _featureNumber = 0;
        }

        public byte[] ToByteArray()
        {
            byte[] buffer = new byte[CLASS_LENGTH];
            int pos = 0;
            
            // The type byte goes raw at offset 0, and the size starts at offset 4 after the three
            // filler bytes.
            buffer[pos] = _entityType;
            pos++;
            
            Encoding.ASCII.GetBytes(_unused).CopyTo(buffer, pos);
            pos += UNUSED_MAXLENGTH;
            
            BitConverter.GetBytes(_entitySize).CopyTo(buffer, pos);
            pos += 4;
            
            // Each EntityID takes 8 bytes, at offsets 8 and 16, and the feature number fills
            // offsets 24 to 27.
            _entityNumber.ToByteArray().CopyTo(buffer, pos);
            pos += 8;
            
            _nextEntityNumber.ToByteArray().CopyTo(buffer, pos);
            pos += 8;

            BitConverter.GetBytes(_featureNumber).CopyTo(buffer, pos);

            return buffer;
        }

        #endregion Methods

        #region Properties (7)

        // Public Properties (7) 

        public int MAXLENGTH_UNUSED
        {
            get { return UNUSED_MAXLENGTH; }
        }

        public byte EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        public string Unused
        {
            get { return _unused; }
            // Null is ignored and longer text keeps its first three characters, so "abcd" becomes
            // "abc".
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

        public int EntitySize
        {
            get { return _entitySize; }
            set { _entitySize = value; }
        }

        public EntityID EntityNumber
        {
            get { return _entityNumber; }
            set { _entityNumber = value; }
        }

        public EntityID NextEntityNumber
        {
            get { return _nextEntityNumber; }
            set { _nextEntityNumber = value; }
        }

        public int FeatureNumber
        {
            get { return _featureNumber; }
            set { _featureNumber = value; }
        }

        #endregion Properties
    }
}
