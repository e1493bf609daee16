using System.Collections.Generic;
using com.miletra.grid;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL.ExportManager.DataType
{
    /// <summary>
    /// 导出数据包
    /// </summary>
    public class ExportData
    {
        /// <summary>
        /// 导出数据使用哪个模板
        /// </summary>
        public PrintTemplet PrintTemplet { get; private set; }
        /// <summary>
        /// 导出数据
        /// </summary>
        public IList<KeyValuePair<string, GridData>> Grids { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="printTemplet">导出数据使用哪个模板</param>
        /// <param name="gridDatas">导出数据</param>
        public ExportData(PrintTemplet printTemplet, IList<KeyValuePair<string, GridData>> gridDatas)
        {
            // Both values are stored as given; nothing is checked for null and no copy is made.
            PrintTemplet = printTemplet;
            Grids = gridDatas;
        }
    }
}
