/*
 * Drives the data-input "total" dialog through named actions passed to Action: Init, Submit and
 * Cancle. On the first, non-postback Init it reads shared UserData from the IPFSServices behind
 * the "ModelNGlobalBase" model, builds a display string of fields and their level ids in
 * Provider["FloadTotal"], and copies the only-sum flag into Provider. Submit later reads FloadCode
 * from the same UserData and the chosen grades from Provider, then sends a DataInuptTotalMSG.
 * Cancel sends a message with IsCancel set. Init must therefore run before Submit, since Submit
 * relies on the UserData and Provider values that Init left behind.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
    using CaltaFen.ROL.UI.Core;
    using CaltaFen.ROL.UI.DataInput.Plugin;
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Linq;
    using CaltaFen.ROL.BasicBizServices;
    /// <summary>
    /// 填报页面数据输入组件使用的Model
    /// </summary>
    public class TotalModel : Model
    {
        public override void Action(string name)
        {
            // Names must match exactly, including the "Cancle" spelling; any other name is
            // silently ignored.
            switch (name)
            {
                case "Init":
                    this.OnInit();
                    break;
                case "Submit"://提交请求
                    this.OnSubmit();
                    break;
                case "Cancle"://取消请求
                    this.OnCancle();
                    break;
            }
        }

        private void OnInit()
        {
            if (!this.IsPostBack)
            {
                IModel model = this.Domain.FindModel("ModelNGlobalBase");
                IPFSServices service = model.Origin<IPFSServices>();
                // Field binding happens only when FloadCode is present and non-null; otherwise
                // FloadTotal is never set.
                if (service.UserData.ContainsKey("FloadCode") && service.UserData.ContainsKey("FloadGrade")
                    && service.UserData["FloadCode"] != null
                    )
                {
                    TotalFieldsBind(service.UserData["FloadCode"].ToString(), service.UserData["FloadGrade"].ToString());
                }
                if (service.UserData.ContainsKey("FloadOnlySum") && service.UserData["FloadOnlySum"] != null)
                {
                    // Only the exact lowercase string "true" gives true, so "True" or "1" gives
                    // false.
                    this.Provider["FloadOnlySum"] = service.UserData["FloadOnlySum"].ToString() == "true" ? true : false;
                }

                // FloadCode is deliberately left in UserData because OnSubmit reads it later; only
                // grade and only-sum are cleared here.
                service.UserData["FloadGrade"] = null;
                service.UserData["FloadOnlySum"] = null;
            }
        }

        private void TotalFieldsBind(string totalField, string totalGrade)
        {
            StringBuilder builder = new StringBuilder();
            // Field expressions are separated by ';' and grade ids by ','.
            string[] array = totalField.Split(';');
            List<string> userGrades = totalGrade.Split(',').ToList();
            IDataDefinitionsRuntimeController rc = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (string iTotalField in array)
            {

                IList<int> curLevelIds = EnumLevelProvider.GetEnumLevelFieldidsByField(iTotalField);
                // Fields with no level ids add nothing to the output.
                if (curLevelIds != null && curLevelIds.Count >= 1)
                {
                    string tableCode = "";
                    string fieldCode = "";
                    EnumLevelProvider.ParseTotalCodeExp(iTotalField, out tableCode, out fieldCode);
                    // Follows the data field's ReferField to the config field, and from there to
                    // its owning config table, whose DictTreeStruct gives the structure caption.
                    TableDefine dataTable = rc.QueryTableDefineByCode(tableCode);
                    FieldDefine dataField = rc.QueryFieldByCodeInTable(fieldCode, dataTable.ID);
                    FieldDefine configField = rc.QueryFieldDefine(dataField.ReferField);
                    TableDefine configTable = rc.QueryTableDefine(configField.OwnerTableID);
                    var curStruc = string.IsNullOrEmpty(configTable.DictTreeStruct) ? "（无级次结构）" : $"（级次结构：{configTable.DictTreeStruct}）";
                    builder.Append($"指标：{dataField.Title}{curStruc}" + "`");

                    int n = 1;
                    foreach (var curLeveId in curLevelIds)
                    {
                        // Matching compares strings, so a grade written as " 2" does not match id
                        // 2.
                        bool isSeled = userGrades.Contains(curLeveId.ToString());
                        builder.Append($"{curLeveId}:{isSeled}").Append("`");
                        n++;
                    }

                    builder.Append("~");
                }
            }
            // Stays empty when no field has level ids.
            this.Provider["FloadTotal"] = builder.ToString();
        }

        /// <summary>
        /// 请求取消
        /// </summary>
        private void OnCancle()
        {
            DataInuptTotalMSG msg = new DataInuptTotalMSG();
            msg.IsCancel = true;
            this.SendMessage(typeof(DataInuptTotalMSG).FullName, msg);
        }

        /// <summary>
        /// 提交请求
        /// </summary>
        private void OnSubmit()
        {
            // An empty grade selection is treated as a cancel rather than a submit.
            if (!string.IsNullOrEmpty(this.Provider["FloadGrade"].ToString()))
            {
                IModel model = this.Domain.FindModel("ModelNGlobalBase");
                IPFSServices service = model.Origin<IPFSServices>();
                string foladCode = service.UserData["FloadCode"].ToString();
                // FloadCode is cleared once consumed, so another submit in the same session would
                // find it null.
                service.UserData["FloadCode"] = null;
                // The only-sum value stored by OnInit prints as "True" or "False", which
                // Convert.ToBoolean parses back.
                this.SendMessage(typeof(DataInuptTotalMSG).FullName, new DataInuptTotalMSG(foladCode, this.Provider["FloadGrade"].ToString(), Convert.ToBoolean(this.Provider["FloadOnlySum"].ToString())));
            }
            else
            {
                this.OnCancle();
            }
        }
    }
}
