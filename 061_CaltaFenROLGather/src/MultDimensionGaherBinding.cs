/*
 * A gather event hook that switches normal-region tables using default gathering to classify
 * gathering before they are gathered. The after-gather hook does nothing.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Gather
{
    class MultDimensionGaherBinding : IGatherEventBinding
    {
        public void BeforeTableGathered(object sender, GatherEventArg arg)
        {
            GatherTableInfo gatherTableInfo = arg.TableCache;
            if (gatherTableInfo.GatherType == GatherTypeEnum.fg_Default && gatherTableInfo.DataRegion.RegionKind == DataRegionKind.drk_Normal)
            {
                if (gatherTableInfo.GatherFields.Count == 0)
                {
                    return;
                }
                TableDefine tableDefine = gatherTableInfo.Table;
                // Only tables with more than two business key fields switch. For example, 3 keys
                // becomes fg_Classify while 2 keys stays fg_Default, and tables with no gather
                // fields returned above.
                if (tableDefine.BizKeyFieldCount > 2)
                {
                    gatherTableInfo.GatherType = GatherTypeEnum.fg_Classify;
                }
            }
        }

        public void AfterTableGathered(object sender, GatherEventArg arg)
        {
        }
    }
}
