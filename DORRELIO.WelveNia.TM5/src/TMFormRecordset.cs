/*
 * Declares a parameterless event delegate and enumerations for form item kinds and field label
 * placement.
 */
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5 {
	public delegate void FGridEventHandler();

	public enum FormItemTypes 
	{
		TBField = 0,
		CBField = 1,
		Text = 2,
		HyperLink = 3,
		Button = 4
	}

	public enum FieldLabelPositions 
	{
		Hide = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Bottom = 4
	}
}
