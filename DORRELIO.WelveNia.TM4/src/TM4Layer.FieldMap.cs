/*
 * The other half of TM4Layer: fills a new feature's fields from a source feature through the
 * field map that Import parses.
 */
namespace DORRELIO.WelveNia.TM4
{
	public partial class TM4Layer
	{
		/// <summary>
		/// Each map entry fills its target field from the source feature's field, or with its
		/// literal value where it names no source field; entries with no target field are skipped.
		/// The feature's indexer converts each value to the target field's type.
		/// </summary>
		private void reformatFeature(TMFtr srcFtr, TMFtr destFtr, fieldMapStruct[] fldMap)
		{
			foreach(fieldMapStruct fms in fldMap)
			{
				if(fms.destField<0) continue;
				object val=fms.srcField>=0 ? srcFtr[fms.srcField] : fms.srcValue;
				destFtr[fms.destField]=val;
			}
		}
	}
}
