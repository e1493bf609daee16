/*
 * Extends the common export parameters with the IDs of the forms to export. The constructor starts
 * that list empty rather than null.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL.ExportManager.DataType
{
    /// <summary>
    /// 一键导出过程中的基础参数包
    /// </summary>
    public class ExportParameter : DataParameter
    {
        /// <summary>
        /// 导出的表类别下报表ID
        /// </summary>
        public IList<int> FormIds { get; set; }

        public ExportParameter()
        {
            FormIds = new List<int>();
        }
    }
}
