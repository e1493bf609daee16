/*
 * Shows the information text configured for one layout-scheme window. On first load with a
 * positive LayoutSchemeWindowId, it looks for the window's setting in the session dictionary
 * "windowproperty" first. ModuleSettingFormModel.SaveModuleSetting fills that dictionary with
 * saved windows, and the runtime store is asked only when the session yields nothing. The setting
 * bytes are decoded as JSON, their InformationContent goes into the provider's Setting, and
 * SetParamToForm is raised.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Common;
using CaltaFen.ROL.UI.Controls.Common.Events;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 窗体信息显示内容
    /// </summary>
    [Model.Common.Model]
    public class InformationShowModel : WebForm<IInformationShowProvider>
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public InformationShowModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(System.Web.HttpContext context)
        {
            if (!IsPostBack)
            {
                // An id of 0 or less loads nothing and leaves Setting and SetParamToForm
                // untouched.
                if (Provider.LayoutSchemeWindowId > 0)
                {
                    InitPageForm();
                }
            }
        }

        /// <summary>
        /// 初始化表单
        /// </summary>
        private void InitPageForm()
        {
            //用于查询方案的设计界面-转化windowId，已保存过，但未保存到数据库的方案
            JsonObject windowProperty = null;
            if (HttpContext.Current != null && HttpContext.Current.Session["windowproperty"] != null)
            {
                Dictionary<int, LayoutSchemeWindowProperty> properties = (Dictionary<int, LayoutSchemeWindowProperty>)HttpContext.Current.Session["windowproperty"];
                // Session data is read before the runtime store, so a setting just saved in the
                // dialog is shown even before the scheme is stored.
                if (properties.ContainsKey(Provider.LayoutSchemeWindowId))
                {
                    windowProperty = (JsonObject)Encoding.Default.GetString(properties[Provider.LayoutSchemeWindowId].WindowProperty);
                }
            }

            // Reached when the session has no dictionary or no entry for this id. A stored window
            // without setting bytes leaves windowProperty null, and nothing is shown.
            if (windowProperty == null)
            {
                IRunTimeCharacterNoticeController runTimeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                var currentWindowProperty = runTimeController.GetLayoutSchemeWindowProperty(Provider.LayoutSchemeWindowId);
                if (currentWindowProperty != null && currentWindowProperty.WindowProperty != null)
                {
                    windowProperty = (JsonObject)Encoding.Default.GetString(currentWindowProperty.WindowProperty);
                }
            }

            if (windowProperty != null)
            {
                Provider.Setting = new InformationShowParam();
                // A missing key, a null value or empty text all give ""; any other value goes
                // through Convert.ToString, so "Welcome" stays "Welcome".
                String informationContent = Convert.ToString(windowProperty.ContainsKey("InformationContent") && windowProperty["InformationContent"] != null
                                                            && windowProperty["InformationContent"].ToString() != "" ? windowProperty["InformationContent"] : "");
                Provider.Setting.InformationContent = informationContent;
                Provider.SetParamToForm = true;
            }
        }
    }
}
