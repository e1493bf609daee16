namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 枚举带可信结构，枚举的实际定义
    /// </summary>
    public class EnumDefineInfo
    {
        /// <summary>
        /// 枚举编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 枚举标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 枚举编码长度
        /// </summary>
        public int CodeLen { get; set; }
        /// <summary>
        /// 枚举树类型
        /// </summary>
        public EnumTreeType TreeType { get; set; }
        /// <summary>
        /// 编码结构
        /// </summary>
        public string CodeStruct { get; set; }
        //
        // 摘要:
        //     编码结构是否固定
        public bool CodeFixed { get; set; }
        //
        // 摘要:
        //     是否只能选择当前层级枚举值
        public bool SelLeafOnly { get; set; }
        //
        // 摘要:
        //     是否可以选择0节点
        public bool AllowTmpCode { get; set; }
        //
        // 摘要:
        //     获取是否允许多选
        public bool AllowMultSel { get; set; }
        //
        // 摘要:
        //     是否为时期字典，当前会计期
        public bool IsPeriodDict { get; set; }

    }
}
