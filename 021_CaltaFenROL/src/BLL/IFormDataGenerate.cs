using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.grid;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 文件名    ：FormDataGenerate.cs
    /// 创建日期  ：2007年8月15日
    /// 描述	  ：实现表format格式表和Data格式表相互转换
    /// </summary>
    public interface IFormDataGenerate
    {
        /// <summary>
        /// ROL所要处理的相关上下文内容
        /// </summary>
        IContext RolContext
        {
            // Context the load and save operations run against; it needs to be set before they are
            // called.
            set;
            get;
        }

        /// <summary>
        /// 根据表单Order主键获得数据格式的Json表格数据
        /// </summary>
        /// <param name="formID">表单ID</param>
        /// <param name="order">表单对应的Order</param>
        /// <returns>数据Json格式的表格数据</returns>
        FormData QueryTableData(int formId, NameValueSet masterKeys);

        /// <summary>
        /// 以数据格式格式保存数据
        /// </summary>
        /// <param name="formI">表单ID</param>
        /// <param name="masterKeys">关键字&实体集合</param>
        /// <param name="json">JSON格式的表格数据</param>
        /// <returns>保存后的表格数据</returns>
        void SaveTableData(int formId, NameValueSet masterKeys, FormData json);

        /// <summary>
        /// Resets any state held by the generator.
        /// </summary>
        void Clear();
    }
}
