using System.Globalization;
using System.Text;
using System.Web.UI;

namespace com.miletra.grid
{
    /// <summary>
    /// 把表格（GridData）转换为页面使用的 HTML：表格由 GridGenerator 输出，表格标记带上转换模式，
    /// 每个单元格（TD）带上属性适配器给出的附加属性（如数据链接），表格后跟一个记录滚动与锁定位置的
    /// 隐藏输入（hiddenSTATE）；导出时不输出该隐藏输入。
    /// </summary>
    public class GridHtmlConvertor
    {
        /// <summary>转换模式</summary>
        public enum ModeCode
        {
            View,
            V2010,
            paging,
            DESIGN,
            Server
        }

        private readonly string[] _attributeNames;
        private readonly ITDAttributeAdapter[] _attributeAdapters;
        private readonly bool _isForExport;

        public GridHtmlConvertor(ModeCode mode)
            : this(mode, new string[0], new ITDAttributeAdapter[0], false)
        {
        }

        /// <param name="attributeNames">单元格附加属性的名称</param>
        /// <param name="attributeAdapters">与 attributeNames 逐一对应，给出各属性取值的适配器</param>
        /// <param name="isForExport">为导出转换时不输出页面的滚动状态</param>
        public GridHtmlConvertor(ModeCode mode, string[] attributeNames, ITDAttributeAdapter[] attributeAdapters, bool isForExport)
        {
            Mode = mode;
            _attributeNames = attributeNames ?? new string[0];
            _attributeAdapters = attributeAdapters ?? new ITDAttributeAdapter[0];
            _isForExport = isForExport;
        }

        public ModeCode Mode { get; private set; }

        /// <summary>要转换的表格</summary>
        public GridData GridData { get; set; }

        /// <summary>表格的 HTML；没有表格时为空串</summary>
        public override string ToString()
        {
            if (GridData == null)
                return string.Empty;
            GridGenerator generator = new GridGenerator(GridData);
            generator.OnExtendGridTableAttribute = delegate(GridData gridData, HtmlTextWriter writer)
            {
                writer.WriteAttribute("mode", Mode.ToString());
            };
            generator.OnExtendGridCellAttribute = WriteCellAttributes;
            StringBuilder html = new StringBuilder(generator.ToString());
            if (!_isForExport)
            {
                html.AppendFormat(CultureInfo.InvariantCulture,
                    "<input type='hidden' class='hiddenSTATE' id='hiddenSTATE' ScrollTopCol='{0}' ScrollTopRow='{1}' LockTopCol='{2}' LockTopRow='{3}' />",
                    GridData.ScrollTopCol, GridData.ScrollTopRow, GridData.LockTopCol, GridData.LockTopRow);
            }
            return html.ToString();
        }

        private void WriteCellAttributes(int rowNum, int colNum, GridData gridData, HtmlTextWriter writer)
        {
            for (int i = 0; i < _attributeNames.Length && i < _attributeAdapters.Length; i++)
            {
                if (_attributeAdapters[i] == null)
                    continue;
                string value = _attributeAdapters[i].GetAttrValue(gridData, rowNum, colNum, _attributeNames[i]);
                if (!string.IsNullOrEmpty(value))
                    writer.WriteAttribute(_attributeNames[i], value, true);
            }
        }
    }
}
