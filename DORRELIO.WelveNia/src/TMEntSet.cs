/*
 * An entity list owned by a layer; ExtExtents takes a rectangle by ref, so the set can update it.
 */
using System.Collections;
using System.Drawing;  //Graphics

namespace DORRELIO.WelveNia
{
	public interface TMEntSet : IList, IDrawable
	{
		TMLayer ParentLayer { get;}
		void Close();

		void Draw(Graphics graph, TMView view, TMLayerAttributes atts);
		MRect GetExtents();
		void ExtExtents(ref MRect rect);
	}
}
