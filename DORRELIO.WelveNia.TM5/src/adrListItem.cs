/*
 * Describes a candidate address match (adrListItem) and the per-layer field setup used for address
 * lookups (AddressLayer). Two candidates count as the same when they point at the same
 * AddressLayer object and feature number, whatever their score.
 */
using DORRELIO.WelveNia.TM4;

namespace DORRELIO.WelveNia.TM5
{
    internal class adrListItem
    {
        public AddressLayer lay;
        public int ftrn;
        public int score;
        public byte side;
        public ushort resultFlags;

        /// <summary>
        /// Equality ignores score, side and resultFlags, and compares lay by reference, so two
        /// separate AddressLayer instances with equal contents do not match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is adrListItem)
            {
                adrListItem item = (adrListItem)obj;
                if (item.lay == this.lay && item.ftrn == this.ftrn)
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal class AddressLayer
    {
        public TMLayer layer;
        public layerType type;                  // SingleZone or DualZone
        public int house;
        public int[] from;
        public int[] to;

        public int suffix;                      // Optional
        public string suffixFieldName;
        public int dir;                         // Optional
        public int street;                      // Optional
        public int zone;                        // Optional if Dual Zone.
        public int[] dualZone;                  // (for layerType == DualZone only)  The left and right side zones
        public string zoneFieldName;            // For single-zone layers
        public string[] dualZoneFieldName;      // For dual-zone layers;
        public string[] aliases;

        /// <summary>
        /// Each paired array gets exactly two slots, indexes 0 and 1, so code that fills them must
        /// stay within those two.
        /// </summary>
        public AddressLayer()
        {
            dualZone = new int[2];
            dualZoneFieldName = new string[2];
            from = new int[2];
            to = new int[2];
        }		
    }
}
