/*
 * Edits the display layout of one layout-scheme window: width, height, hidden state, title bar and
 * title colour. On first load it copies these values from the LayoutProperty of the window stored
 * in UserState["LayoutschemeParam"], the same key that ModuleSettingFormModel reads. On the BtnOk
 * command it builds a new LayoutSchemeProperty from the form fields and reports success through
 * ReturnResult.
 */
using System;
using System.Web;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Events;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls.Common.Events;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 自定义窗体属性模型
    /// </summary>
    [Model.Common.Model]
    public class WindowPropertyFormModel : WebForm<IWindowPropertyFormProvider>
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public WindowPropertyFormModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(System.Web.HttpContext context)
        {
            // Values are loaded only on the first request; postbacks leave the provider as it is.
            if (!IsPostBack)
            {
                InitWindowPropertyInfo();
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        private void InitWindowPropertyInfo()
        {
            // Nothing is filled when the key is absent or its value is null. When the window has
            // no LayoutProperty, only the id is set.
            if (((Dictionary<String, Object>)Domain.UserState).ContainsKey("LayoutschemeParam"))
            {
                LayoutSchemeWindowProperty property = (LayoutSchemeWindowProperty)((Dictionary<String, Object>)Domain.UserState)["LayoutschemeParam"];
                if (property != null)
                {
                    Provider.LayoutSchemePropertyId = property.ID;
                    if (property.LayoutProperty != null)
                    {
                        LayoutSchemeProperty current = property.LayoutProperty;
                        Provider.TxtWindowWidth = current.Width;
                        Provider.TxtWindowHeight = current.Height;
                        // ChkIsHide is filled from the inverse of IsShow and saved back inverted, so
                        // the box is ticked when the window is hidden.
                        Provider.ChkIsHide = !current.IsShow;
                        Provider.TitleColor = current.TitleColor;
                        Provider.ChkIsShowTitle = current.ShowTitle;
                    }
                }
            }
        }

        /// <summary>
        /// 提供器中有命令触发时：操作事件
        /// </summary>
        public override void Command()
        {
            // Only BtnOk, compared case-sensitively, triggers a save; any other command is
            // ignored.
            switch (Provider.CommandName)
            {
                case "BtnOk":
                    SaveWindowProperty();
                    break;
            }
        }

        /// <summary>
        /// 保存窗口属性
        /// </summary>
        private void SaveWindowProperty()
        {
            // A new object is built from the form on each save, rather than the one read in
            // InitWindowPropertyInfo.
            LayoutSchemeProperty property = new LayoutSchemeProperty();

            // 方案窗体Id
            property.ID = Provider.LayoutSchemePropertyId;
            // 窗体高度
            property.Height = Provider.TxtWindowHeight;
            // 窗体宽度
            property.Width = Provider.TxtWindowWidth;
            // 隐藏
            property.IsShow = !Provider.ChkIsHide;
            // 标题栏是否显示
            property.ShowTitle = Provider.ChkIsShowTitle;
            // 标题样式
            property.TitleColor = Provider.TitleColor;
            //标题栏背景图
            Domain.GetModel<WebFileUpload>("TitleBarIconImg");
            // The icon and background image fields are set to empty strings here, whatever was
            // uploaded.
            property.TitleBarIcon = "";
            //标题栏图标
            property.TitleIcon = "";

            // 窗体背景图片
            property.WindowBackgroundImg = "";

            // Success is reported with an empty message, and no form value leads to a failure
            // result here.
            Provider.ReturnResult = new CommandResult(true, "");
        }
    }
}
