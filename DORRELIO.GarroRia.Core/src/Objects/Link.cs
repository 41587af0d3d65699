/*
 * Joins an entity record to a flags value, a name and a command text, and writes the four as one
 * 256-byte block. Clear creates a new Entity with type 75 and fills the name and command with
 * NULs. ToByteArray writes the entity's 28 bytes first, then the flags, then the 32-byte name and
 * the 192-byte command.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DORRELIO.GarroRia.Core.Objects
{
    public class Link
    {
        #region Fields (5)

        private const int LINKNAME_MAXLENGTH = 32;
        private const int COMMAND_MAXLENGTH = 192;
        /// <summary>
        /// 28 + 4 + 32 + 192 = 256. The entity length is a literal in ToByteArray, so it must match
        /// Entity's own 28-byte record.
        /// </summary>
        private const int CLASS_LENGTH = 256; // Number of bytes, in the order below, that make up the link portion of the physical map file in binary form

        private Entity _entity;
        private int _linkFlags;
        private string _linkName;
        private string _command;

        #endregion Fields

        #region Constructors (1)

        public Link()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public void Clear()
        {
            _entity = new Entity();
            // Every new or cleared link carries this entity type; an Entity assigned later through
            // the property keeps whatever type it has.
            _entity.EntityType = 75;
            _linkFlags = 0;
            _linkName = "".PadLeft(LINKNAME_MAXLENGTH, '\0');
            _command = "".PadLeft(COMMAND_MAXLENGTH, '\0');
        }

        public byte[] ToByteArray()
        {
            byte[] buffer = new byte[CLASS_LENGTH];
            int pos = 0;

            // The Entity setter has no null check, so the property must hold an object when this
            // runs.
            _entity.ToByteArray().CopyTo(buffer, pos);
            pos += 28;

            BitConverter.GetBytes(_linkFlags).CopyTo(buffer, pos);
            pos += 4;

            // The name starts at offset 32 and the command at offset 64, running to the end of the
            // block.
            Encoding.ASCII.GetBytes(_linkName).CopyTo(buffer, pos);
            pos += LINKNAME_MAXLENGTH;

            Encoding.ASCII.GetBytes(_command).CopyTo(buffer, pos);

            return buffer;
        }

        #endregion Methods

        #region Properties (5)

        // Public Properties (5) 

        public int MAXLENGTH_COMMAND
        {
            get { return COMMAND_MAXLENGTH; }
        }

        public int MAXLENGTH_NAME
        {
            get { return LINKNAME_MAXLENGTH; }
        }
        
        public Entity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        public int Flags
        {
            get { return _linkFlags; }
            set { _linkFlags = value; }
        }

        public string Name
        {
            get { return _linkName; }
            set
            {
                if (value != null)
                {
                    if (value.Length > LINKNAME_MAXLENGTH)
                    {
                        _linkName = value.Substring(0, LINKNAME_MAXLENGTH);
                    }
                    else
                    {
                        _linkName = value;
                    }
                }
            }
        }

        public string Command
        {
            get { return _command; }
            set
            {
                // Null is ignored; a 200-character command keeps its first 192 characters, and the
                // name setter above does the same with 32.
                if (value != null)
                {
                    if (value.Length > COMMAND_MAXLENGTH)
                    {
                        _command = value.Substring(0, COMMAND_MAXLENGTH);
                    }
                    else
                    {
                        _command = value;
                    }
                }
            }
        }

        #endregion Properties
    }
}
