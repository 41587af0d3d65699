/*
 * Holds one colour rule, an attribute value matched to a display colour, as a fixed 32-byte
 * record. Clear, which the constructor runs, fills both text fields with NUL characters and sets
 * white. The setters cut text to its field width, and ToByteArray writes 20 value bytes, 4 colour
 * bytes and 8 spare bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace DORRELIO.GarroRia.Core.Objects
{
	public class ColorCoding
	{
		#region Entities
		private const int VALUE_MAXLENGTH = 20;
		private const int UNUSED_MAXLENGTH = 8;
		private const int CLASS_LENGTH = 32;

		/// <summary>
		/// Attribute value associated to this color coding.
		/// </summary>
		private string _value;
		/// <summary>
		/// Color to be displayed for VALUE match.
		/// </summary>
		private Color _colorToDisplay;
		/// <summary>
		/// Not used space
		/// </summary>
		private string _unused;

		/// <summary>
		/// Initializes a new class instance
		/// </summary>
		public ColorCoding()
		{
			Clear();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Clear color coding data block
		/// </summary>
		public void Clear()
		{
			// NUL padding makes a cleared record serialize with zero bytes in its text fields.
			_value = string.Empty.PadLeft(VALUE_MAXLENGTH, '\x0000');
			_colorToDisplay = Color.White;
			_unused = string.Empty.PadLeft(UNUSED_MAXLENGTH, '\x0000');
		}

		/// <summary>
		/// Serialize class instance to bytearray
		/// </summary>
		/// <returns>Byte[] object content</returns>
		public byte[] ToByteArray()
		{
			// New arrays are zero-filled, so short text leaves trailing zeros: "Forest" fills
			// bytes 0 to 5, and bytes 6 to 19 stay zero.
			byte[] arrayResult = new byte[CLASS_LENGTH];

			int intOffset = 0;

			/* VALUE */
			System.Text.Encoding.ASCII.GetBytes(_value).CopyTo(arrayResult, intOffset);
			// ASCII gives one byte per char, so the 20-char cap in Value keeps the text within
			// bytes 0 to 19.
			intOffset += VALUE_MAXLENGTH;
			/* COLORTODISPLAY */
			BitConverter.GetBytes(_colorToDisplay.ToArgb()).CopyTo(arrayResult, intOffset);
			// The ARGB int takes bytes 20 to 23; white gives four 0xFF bytes.
			intOffset += 4;
			/* UNUSED */
			System.Text.Encoding.ASCII.GetBytes(_unused).CopyTo(arrayResult, intOffset);
			// The spare text fills bytes 24 to 31, ending at CLASS_LENGTH.
			return arrayResult;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Length of value member
		/// </summary>
		public int MAXLENGTH_VALUE
		{
			get { return VALUE_MAXLENGTH; }
		}

		/// <summary>
		/// Length of unused member
		/// </summary>
		public int MAXLENGTH_UNUSED
		{
			get { return UNUSED_MAXLENGTH; }
		}

		/// <summary>
		/// Length of data structure
		/// </summary>
		public static int MAXLENGTH_CLASS
		{
			get { return CLASS_LENGTH; }
		}

		/// <summary>
		/// Gets or sets VALUE member
		/// </summary>
		public string Value
		{
			get { return _value; }
			set
			{
				// A null assignment is ignored and keeps the earlier text.
				if (value != null) {
					if (value.Length > VALUE_MAXLENGTH) {
						_value = value.Substring(0, VALUE_MAXLENGTH);
					} else {
						_value = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or set COLORTODLISPLAY member
		/// </summary>
		public Color ColorToDisplay
		{
			get { return _colorToDisplay; }
			set { _colorToDisplay = value; }
		}

		/// <summary>
		/// Gets or sets UNUSED member
		/// </summary>
		public string Unused
		{
			get { return _unused; }
			set
			{
				if (value != null) {
					if (value.Length > UNUSED_MAXLENGTH) {
						_unused = value.Substring(0, UNUSED_MAXLENGTH);
					} else {
						_unused = value;
					}
				}
			}
		}
		#endregion
	}
}
