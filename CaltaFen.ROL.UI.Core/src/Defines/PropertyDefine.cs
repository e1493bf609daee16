using System;

namespace CaltaFen.ROL.UI.Core.Defines
{
    /// <summary>
    /// 数据提供器的一个属性。
    /// </summary>
    [Serializable]
    public class PropertyDefine
    {
        /// <summary>属性名。</summary>
        public String Name { get; set; }

        /// <summary>传送方向。</summary>
        public PropertyCode PropertyCode { get; set; }
    }
}
