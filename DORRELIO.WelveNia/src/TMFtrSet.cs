/*
 * A feature list for a layer that adds drawing, text search, and sorting by field number or field
 * names to IList. ExtExtents updates a rectangle passed by ref.
 */
using System.Drawing; //Graphics
using System.Collections;

namespace DORRELIO.WelveNia
{
	/// <summary>
	/// TMFtrSet is the common interface of the feature sets.
	/// </summary>
	public interface TMFtrSet : IList, IDrawable
	{
		void Close();
		void Draw(Graphics graph, TMView view, TMLayerAttributes atts);
		int Find(string scrollText);
		ArrayList FtrNums{ get;}
		MRect GetExtents();
		TMLayer ParentLayer{ get;}
		void SortBy(int FieldNum);
		void SortBy(string fieldNames);
		void ExtExtents(ref MRect rect);
	}
}
