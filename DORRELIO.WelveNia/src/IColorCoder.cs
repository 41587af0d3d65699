/*
 * Implementations change a feature's drawing attributes in place through the ref parameter.
 */
namespace DORRELIO.WelveNia
{
	// color coding
	public interface IColorCoder 
	{
		void ColorCode(TMFtr F, ref TMDynamicAttributes dynAtts);
	}
}
