/*
 * Serves the setting form of the information module, whose entire setting is a single
 * InformationContent text. On first load it reads the JSON string that
 * ModuleSettingFormModel.SetListSelected put in UserState["modulesettingparam"] and shows its
 * InformationContent. When an InitModuleSettingMsg arrives, CreateModuleSetting packs the text
 * into JSON bytes. It then answers with a ModuleSettingMsg carrying the same window id, which
 * ModuleSettingFormModel.SaveModuleSetting stores.
 */
using System;
using System.Text;
using System.Web;
using System.Collections.Generic;

using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Common;
using CaltaFen.ROL.UI.Events;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Common.Events;
using CaltaFen.ROL.UI.Common.CodeHelper;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 信息设置界面模型
    /// </summary>
    [Model.Common.Model]
    public class InformationSettingFormModel : WebForm<IInformationSettingFormProvider>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public InformationSettingFormModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {
            // Registered on every request, postbacks included, because the InitModuleSettingMsg is
            // sent from ModuleSettingFormModel's btnOk command.
            Register<InitModuleSettingMsg>(new MessageListener<InitModuleSettingMsg>(CreateModuleSetting));
            if (!IsPostBack && ((Dictionary<string, object>)Domain.UserState).ContainsKey("modulesettingparam"))
            {
                string paramStr = ((Dictionary<string, object>)Domain.UserState)["modulesettingparam"].ToString();
                // An empty string leaves InformationContent unset.
                if (paramStr != "")
                {
                    // The explicit cast parses the string into a JsonObject.
                    JsonObject json = (JsonObject)paramStr;
                    Provider.InformationContent = GetJsonValueById(json, "InformationContent");
                }
            }
        }

        /// <summary>
        /// 获得JSON指定Key的值
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetJsonValueById(JsonObject jsonObject, string id)
        {
            // Example: {"InformationContent":"Welcome"} gives "Welcome", while a missing key or a
            // null value gives "".
            if (jsonObject.ContainsKey(id))
            {
                object value = jsonObject[id];
                if (value == null)
                {
                    return "";
                }
                return value.ToString();
            }
            return "";
        }

        /// <summary>
        /// 创建模块配置
        /// </summary>
        /// <param name="msg"></param>
        public void CreateModuleSetting(Object obj, InitModuleSettingMsg msg)
        {
            IDictionary<string, object> dic = new Dictionary<string, object>();
            // The id is taken from the message, so the reply carries the same id and passes
            // SaveModuleSetting's id check.
            Provider.LayoutSchemeWindowPropertyId = msg.LayoutSchemeWindowPropertyId;
            dic.Add("InformationContent", Provider.InformationContent);
            JsonObject json = new JsonObject(dic);
            // Encoding.Default here matches the decoding in SetListSelected and
            // InformationShowModel, so the text survives the round trip.
            byte[] moduleSetting = Encoding.Default.GetBytes((string)json);
            ModuleSettingMsg mamsg = new ModuleSettingMsg(Provider.LayoutSchemeWindowPropertyId, moduleSetting);
            SendMessage(mamsg);
        }
    }
}
