/*
 * Reads and edits the settings of a count-display window, kept as JSON text under four keys:
 * IsShowHistory, IsShowOnLine, IsShowTime and TimeFormat. ViewCountFormModel decodes a layout
 * window property's WindowProperty bytes into a ViewCountParam. It adds the online and history
 * user counts and a formatted date. ViewCountSettingFormModel fills its form from a JSON string
 * kept in user state. When an InitModuleSettingMsg arrives, it packs the four form values into
 * JSON bytes and sends them in a ModuleSettingMsg. Both sides use Encoding.Default and the same
 * key spellings, so a change to either must be matched in the other.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// Values handed to the display: three show flags, the formatted time text and two user counts.
    /// </summary>
    public class ViewCountParam
    {
        public bool IsShowHistory { get; set; }
        public bool IsShowOnLine { get; set; }
        public bool IsShowTime { get; set; }
        public string TimeString { get; set; }
        public int OnlineUserCount { get; set; }
        public int HistoryUserCount { get; set; }
    }
    public class ViewCountFormModel
    {
        public ViewCountFormModel()
        { }

        /// <summary>
        /// Returns null when the window property or its bytes are missing, or when the decoded text
        /// gives no JSON object. Otherwise it returns a filled ViewCountParam.
        /// </summary>
        public ViewCountParam InitPageForm(int layoutSchemeWindowId)
        {
            ViewCountParam viewCountParam = null;
            IRunTimeCharacterNoticeController iRunTimeCharacterNoticeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            LayoutSchemeWindowProperty schemeWindowProperty = iRunTimeCharacterNoticeController.GetLayoutSchemeWindowProperty(layoutSchemeWindowId);
            if ((schemeWindowProperty != null) && (schemeWindowProperty.WindowProperty != null))
            {
                // The bytes are decoded with Encoding.Default, the same encoding
                // CreateModuleSetting uses to produce them. The explicit JsonObject conversion
                // then parses the text.
                JsonObject jsonObject = (JsonObject)System.Text.Encoding.Default.GetString(schemeWindowProperty.WindowProperty);//反序列化
                if (jsonObject != null)
                {
                    viewCountParam = new ViewCountParam();
                    // A missing or empty flag falls back to the string "false". Otherwise the
                    // stored value goes to Convert.ToBoolean, so "true" gives true.
                    viewCountParam.IsShowHistory = Convert.ToBoolean(jsonObject.ContainsKey("IsShowHistory") && (jsonObject["IsShowHistory"].ToString() != "") ? (object)jsonObject["IsShowHistory"] : "false");
                    viewCountParam.IsShowOnLine = Convert.ToBoolean(jsonObject.ContainsKey("IsShowOnLine") && (jsonObject["IsShowOnLine"].ToString() != "") ? (object)jsonObject["IsShowOnLine"] : "false");
                    viewCountParam.IsShowTime = Convert.ToBoolean(jsonObject.ContainsKey("IsShowTime") && (jsonObject["IsShowTime"].ToString() != "") ? (object)jsonObject["IsShowTime"] : "false");
                    // Both counts come from ConfigSetting at call time, not from the stored JSON.
                    viewCountParam.OnlineUserCount = ConfigSetting.GetOnlineCount();
                    viewCountParam.HistoryUserCount = ConfigSetting.GetHistoryCount();
                    string dayOfWeekTitle = "";
                    DateTime dateTime = System.DateTime.Now;
                    // DayOfWeek numbers run from 0 for Sunday to 6 for Saturday, and the switch
                    // maps each one to its Chinese weekday name.
                    int dayOfWeek = Convert.ToInt32(dateTime.DayOfWeek);
                    switch (dayOfWeek)
                    {
                        case 0:
                            {
                                dayOfWeekTitle = "星期日";
                                break;
                            }
                        case 1:
                            {
                                dayOfWeekTitle = "星期一";
                                break;
                            }
                        case 2:
                            {
                                dayOfWeekTitle = "星期二";
                                break;
                            }
                        case 3:
                            {
                                dayOfWeekTitle = "星期三";
                                break;
                            }
                        case 4:
                            {
                                dayOfWeekTitle = "星期四";
                                break;
                            }
                        case 5:
                            {
                                dayOfWeekTitle = "星期五";
                                break;
                            }
                        case 6:
                            {
                                dayOfWeekTitle = "星期六";
                                break;
                            }
                    }
                    // A TimeFormat other than none, date or weekdate leaves TimeString null. For
                    // weekdate, the date is followed by two spaces and the weekday name.
                    switch (jsonObject["TimeFormat"].ToString())
                    {
                        case "none":
                            {
                                viewCountParam.TimeString = "";
                                break;
                            }
                        case "date":
                            {
                                viewCountParam.TimeString = System.DateTime.Now.ToString("yyyy年MM月dd日");
                                break;
                            }
                        case "weekdate":
                            {
                                viewCountParam.TimeString = System.DateTime.Now.ToString("yyyy年MM月dd日") + "  " + dayOfWeekTitle;
                                break;
                            }
                    }
                }
            }

            return viewCountParam;
        }
    }
    /// <summary>
    /// The form fields; the three Chk values and DdlTimeFormat are strings copied to and from the
    /// JSON unchanged.
    /// </summary>
    public class ViewCountSettingFormProvider : CaltaFen.ROL.UI.Controls.WebFromProvider, IViewCountSettingFormProvider, CaltaFen.ROL.UI.Controls.IWebFormProvider
    {
        #region IViewCountSettingFormProvider 成员
        public int LayoutSchemeWindowPropertyId
        {
            get;
            set;
        }
        public string ChkIsShowHistory
        {
            get;
            set;
        }
        public string ChkIsShowOnline
        {
            get;
            set;
        }
        public string ChkIsShowTime
        {
            get;
            set;
        }
        public string DdlTimeFormat
        {
            get;
            set;
        }
        #endregion
    }
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class ViewCountSettingFormModel : CaltaFen.ROL.UI.Controls.WebForm<IViewCountSettingFormProvider>
    {
        public ViewCountSettingFormModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// The listener is registered on every load. The form is filled from user state only on
        /// first load, and only when the modulesettingparam entry exists and is not an empty
        /// string.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            Register<InitModuleSettingMsg>(new MessageListener<InitModuleSettingMsg>(CreateModuleSetting));

            if (!IsPostBack && ((Dictionary<string, object>)Domain.UserState).ContainsKey("modulesettingparam"))
            {

                string param = ((Dictionary<string, object>)Domain.UserState)["modulesettingparam"].ToString();
                if (param != "")
                {
                    // These keys must match those written in CreateModuleSetting. Note that the
                    // key IsShowOnLine feeds ChkIsShowOnline.
                    var jsonObjectParam = (JsonObject)param;
                    Provider.ChkIsShowHistory =  GetJsonValueById(jsonObjectParam, "IsShowHistory");
                    Provider.ChkIsShowOnline = GetJsonValueById(jsonObjectParam, "IsShowOnLine");
                    Provider.ChkIsShowTime = GetJsonValueById(jsonObjectParam, "IsShowTime");
                    Provider.DdlTimeFormat = GetJsonValueById(jsonObjectParam, "TimeFormat");
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the key is absent or its value is null; otherwise it
        /// returns the value's ToString text.
        /// </summary>
        public string GetJsonValueById(JsonObject jsonObject, string id)
        {
            if (jsonObject.ContainsKey(id))
            {
                if (jsonObject[id] == null)
                {
                    return "";
                }
                return jsonObject[id].ToString();
            }
            return "";
        }
        /// <summary>
        /// Handles InitModuleSettingMsg. It takes the window property id from the message and puts
        /// the four current form values under the keys InitPageForm reads. It then sends them as
        /// JSON bytes in a ModuleSettingMsg.
        /// </summary>
        public void CreateModuleSetting(object obj, InitModuleSettingMsg msg)
        {
            IDictionary<string, object> jsonObjectMimi = new Dictionary<string, object>();
            Provider.LayoutSchemeWindowPropertyId = msg.LayoutSchemeWindowPropertyId;
            jsonObjectMimi.Add("IsShowHistory", Provider.ChkIsShowHistory);
            jsonObjectMimi.Add("IsShowOnLine", Provider.ChkIsShowOnline);
            jsonObjectMimi.Add("IsShowTime", Provider.ChkIsShowTime);
            jsonObjectMimi.Add("TimeFormat", Provider.DdlTimeFormat);
            JsonObject jsonObjectParam = new JsonObject(jsonObjectMimi);
            // The explicit string conversion serializes the JsonObject. Encoding.Default must
            // match the decoder in InitPageForm, or non-ASCII text will not read back the same.
            byte[] moduleSetting = System.Text.Encoding.Default.GetBytes((string)jsonObjectParam);
            ModuleSettingMsg moduleSettingMsg = new ModuleSettingMsg(Provider.LayoutSchemeWindowPropertyId, moduleSetting);
            
            SendMessage(moduleSettingMsg);
        }
    }
}
