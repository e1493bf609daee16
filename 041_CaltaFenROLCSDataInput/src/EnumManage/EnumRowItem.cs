using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.CS.DataInput.EnumManage
{
    /// <summary>
    /// 枚举管理对应的或枚举表中的一行数据
    /// </summary>
    class EnumRowItem
    {
        /// <summary>
        /// 是否是枚举明细表
        /// </summary>
        public bool IsEnumIsolated { get; set; }
        /// <summary>
        /// 当前行是否是数据行
        /// </summary>
        public bool IsDataRow { get; set; }
        /// <summary>
        /// 行数据
        /// </summary>
        public FormDataFloadRegionData RegionData { get; set; }
    }
}
