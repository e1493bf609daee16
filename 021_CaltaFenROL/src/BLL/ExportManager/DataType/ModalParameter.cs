/*
 * Adds a map from form section ID to the ID of the form containing it. The constructor starts the
 * map as an empty dictionary rather than null.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL.ExportManager.DataType
{
    /// <summary>
    /// 导出模板中的数据的参数包
    /// </summary>
    public class ModalParameter : DataParameter
    {
        /// <summary>
        /// 导出的表类别下的报表段数据,key：报表段ID；value：包含报表段的报表ID
        /// </summary>
        public Dictionary<int, int> FormDic { get; set; }

        public ModalParameter()
        {
            FormDic = new Dictionary<int, int>();
        }
    }
}
