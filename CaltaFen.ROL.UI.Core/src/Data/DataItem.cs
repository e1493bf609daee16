using System;

namespace CaltaFen.ROL.UI.Core.Data
{
    /// <summary>
    /// 直接回写给客户端的数据项（用于表格的实时刷新）。
    /// </summary>
    [Serializable]
    public class DataItem
    {
        /// <summary>数据项名称。</summary>
        public String Name { get; set; }

        /// <summary>数据值。</summary>
        public Object Value { get; set; }
    }
}
