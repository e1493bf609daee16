using System;
using System.Web;

using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 信息显示界面提供器
    /// </summary>
    public class InformationShowProvider : WebFromProvider, IInformationShowProvider
    {
        /// <summary>
        /// 方案窗体Id
        /// </summary>
        public int LayoutSchemeWindowId { get; set; }
        /// <summary>
        /// 信息设置
        /// </summary>
        public InformationShowParam Setting { get; set; }
        /// <summary>
        ///设置值到form表单
        /// </summary>
        public bool SetParamToForm { get; set; }
    }

    /// <summary>
    /// 公共类
    /// </summary>
    public class InformationShowParam
    {
        /// <summary>
        /// 信息内容
        /// </summary>
        public String InformationContent { get; set; }

    }
}
