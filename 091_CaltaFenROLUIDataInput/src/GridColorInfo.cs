using System.Collections.Generic;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// Serializable so the colour settings can be stored or carried with state between requests.
    /// </summary>
    [System.Serializable]
    public class GridColorInfo
    {
        /// <summary>
        /// 格式设置对象的主键
        /// </summary>
        public string Key;
        /// <summary>
        /// 作用区域id
        /// </summary>
        public string RegionId;
        /// <summary>
        /// 格式设置类型
        /// </summary>
        public GridColorType Type;
        /// <summary>
        /// 背景颜色
        /// </summary>
        public string BackColor;
        /// <summary>
        /// 前景颜色
        /// </summary>
        public string FontColor;
        /// <summary>
        /// 涉及到的元素指向key
        /// 例如背景颜色为CellForeColor的时候，指向的目标是TableRegion的key
        /// </summary>
        public Dictionary<string, string> ColorFinder;
    }
}
