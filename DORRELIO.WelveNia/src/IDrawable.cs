/*
 * Shared contract for objects drawn onto a Graphics for a view with layer attributes.
 */
using System.Drawing;

namespace DORRELIO.WelveNia
{
	public interface IDrawable
	{
		void Draw(Graphics graph, TMView view, TMLayerAttributes atts);
		MRect GetExtents();
	}
}
