/*
 * Carries a single BlockDefine in a settable property and holds nothing else.
 */
using CaltaFen.Portal.Home.Block;

namespace CaltaFen.Portal.Home.HomeBlockType
{
    public class HomeBlockTypeContentSaveMsg
    {
        public BlockDefine Block
        {
            get;
            set;
        }
    }
}
