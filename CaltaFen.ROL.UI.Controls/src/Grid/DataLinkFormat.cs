using System;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 数据链接的格式，随区域数据（FormDataRegion.DataLinks，以链接号为键）交给页面：
    /// 链接号（Lid）、单元格位置（LinkX 列、LinkY 行）、小数位数（dCM）、说明（cD）、
    /// 取值方式（vM：1 直接值、2 代码、3 代码与标题）、数据类型（dt）、
    /// 引用视图号（dF）和录入方式（iM）。
    /// </summary>
    [Serializable]
    public class DataLinkFormat
    {
        /// <summary>数据链接号</summary>
        public string Lid { get; set; }

        /// <summary>单元格的列</summary>
        public string LinkX { get; set; }

        /// <summary>单元格的行</summary>
        public string LinkY { get; set; }

        /// <summary>小数位数</summary>
        public int dCM { get; set; }

        /// <summary>链接说明（位置与字段）</summary>
        public string cD { get; set; }

        /// <summary>取值方式</summary>
        public string vM { get; set; }

        /// <summary>数据类型</summary>
        public string dt { get; set; }

        /// <summary>引用的视图号</summary>
        public string dF { get; set; }

        /// <summary>录入方式</summary>
        public string iM { get; set; }
    }
}
