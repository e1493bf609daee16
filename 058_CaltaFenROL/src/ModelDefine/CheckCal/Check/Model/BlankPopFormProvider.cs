using System.Web;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 空白弹出窗口 数据组件
    /// </summary>
    public class BlankPopFormProvider : WebFromProvider, IBlankPopFormProvider
    {
        /// <summary>
        /// 模块地址
        /// </summary>
        public string ModuleRef { get; set; }

        /// <summary>
        /// 选项集地址
        /// </summary>
        public string TabRef { get; set; }
    }
}
