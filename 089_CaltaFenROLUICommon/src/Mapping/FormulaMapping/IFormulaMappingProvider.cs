/*
 * Provider contract for the formula mapping page, implemented by FormulaMappingProvider.
 * Write-only members push page info, alerts, scheme changes and form changes to the client. The
 * old form code is read through GetOldFormCode and written through the separate SetOldFormCode.
 * OldSchemeId is a single read-write member for the current scheme.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Mapping.FormulaMapping
{
    [ModelProvider(typeof(FormulaMappingProvider))]
    public interface IFormulaMappingProvider : IWebFormProvider
    {
        #region 控件属性

        string PageInfo
        {
            set;
        }
        /// <summary>
        /// 发生错误时通过js方法alert提示用户错误信息
        /// </summary>
        string AlertMessage
        {
            set;
        }

        /// <summary>
        /// 方案改变，映射类型下拉菜单改变其他表格为不可用状态
        /// </summary>
        string SchemeChange
        {
            set;
        }



        /// <summary>
        /// 表格改变
        /// </summary>
        string FormChange
        {
            set;
        }

        /// <summary>
        /// 获得旧表格Code
        /// </summary>
        string GetOldFormCode
        {
            get;
        }


        /// <summary>
        /// 设置表格Code
        /// </summary>
        string SetOldFormCode
        {
            set;
        }

        /// <summary>
        /// 当前方案
        /// </summary>
        int OldSchemeId
        {
            get;
            set;
        }

        #endregion
    }
}
