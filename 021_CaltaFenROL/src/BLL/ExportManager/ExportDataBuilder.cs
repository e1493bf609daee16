using System.Collections.Generic;
using CaltaFen.ROL.BLL.ExportManager.DataType;

namespace CaltaFen.ROL.BLL.ExportManager
{
    /// <summary>
    /// 表格导出的构建器接口
    /// </summary>
    public abstract class ExportDataBuilder
    {
        /// <summary>
        /// 根据实体参数对象模型,获取到整个表格数据
        /// 返回值为每个分组的Grid承载类列表
        /// </summary>
        /// <param name="dataParameter">实体参数对象模型</param>
        /// <remarks>注意，两个传出参数，真正的数据通过是方法返回值传出，message用于表示构造错误信息。</remarks>
        /// <param name="message">传出的错误信息</param>
        /// <returns>真正的数据通过是方法返回值传出，此处特指Grid数据实体的集合</returns> 
        public abstract Dictionary<int, ExportData> QueryAnalysisFormGrids(ModalParameter dataParameter, ref string message);

        /// <summary>
        /// 根据实体参数对象模型,获取到整个表格数据
        /// 返回值为每个分组的Grid承载类列表
        /// </summary>
        /// <param name="dataParameter">导出参数</param>
        /// <remarks>注意，两个传出参数，真正的数据通过是方法返回值传出，message用于表示构造错误信息。</remarks>
        /// <param name="message">传出的错误信息</param>
        /// <returns>真正的数据通过是方法返回值传出</returns> 
        public abstract Dictionary<int, ExportData> QueryCommonFormGrids(ExportParameter dataParameter, ref string message);
    }
}
