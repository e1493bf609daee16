/*
 * Serializable pair of a data-linkage Id and a fill-in region Id, with no behaviour of its own.
 */
using System;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    [Serializable]
    public class DataLinkItem
    {
        /// <summary>
        /// 数据联动Id
        /// </summary>
        public int DataLinkId { get; set; }

        /// <summary>
        ///  填报区域Id
        /// </summary>
        public int RegionId { get; set; }
    }
}
