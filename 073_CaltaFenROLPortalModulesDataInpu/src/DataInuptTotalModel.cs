/*
 * Runs the totals dialog of a data-input floating area. On the first request it reads the area's
 * field codes, chosen grades and sum-only flag from the studio's shared UserData. It turns them
 * into a settings string for the page and clears the grade and sum-only entries. OnLoad leaves
 * FloadCode in place and Command reads and then clears it, so the field codes survive until the
 * submit. A command ends in one DataInuptTotalMSG, either carrying the chosen grades or marked as
 * a cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 求总控件（DataInuptTotal）使用的Model，客户端 CS/TotalModel 的Web版：
    /// 初始化时把区域的求总字段及其级次交给页面，提交时发出 DataInuptTotalMSG。
    /// </summary>
    [Model]
    public class DataInuptTotalModel : WebForm<IDataInuptTotalProvider>, ICommand
    {
        public DataInuptTotalModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            // Postbacks skip this block, so the settings are built once per opening of the dialog.
            if (!IsPostBack)
            {
                IPFSServices service = Domain.FindModel<IPFSServices>();
                object code, grade, onlySum;
                // TryGetValue leaves code, grade or onlySum null when its key is missing, and each
                // null case is handled below.
                service.UserData.TryGetValue("FloadCode", out code);
                service.UserData.TryGetValue("FloadGrade", out grade);
                service.UserData.TryGetValue("FloadOnlySum", out onlySum);
                if (code != null)
                {
                    // Without field codes nothing is built and InitTotalSetting is left unset. A
                    // missing grade list counts as empty, so every grade comes out False.
                    Provider.InitTotalSetting = TotalFieldsBind(code.ToString(), grade == null ? "" : grade.ToString());
                }
                // Passed on as its ToString text, or null when nothing was stored.
                Provider.InitShowSumOnly = onlySum == null ? null : onlySum.ToString();
                // Clearing these keeps them from carrying over into the next opening; FloadCode is
                // left for Command to consume.
                service.UserData["FloadGrade"] = null;
                service.UserData["FloadOnlySum"] = null;
            }
        }

        /// <summary>
        /// 与 CS/TotalModel 同样的格式：每个指标一段 "指标：标题（级次结构）`"，其后每个级次一项 "id:True|False`"，段尾 "~"；
        /// 级次的 id 用服务端级次设置（FloadGrade）的写法 "指标ID_级次指标ID"。
        /// </summary>
        private static string TotalFieldsBind(string totalField, string totalGrade)
        {
            StringBuilder builder = new StringBuilder();
            // The chosen grades arrive comma-separated, such as "12_3,12_5", in the same
            // fieldId_levelId form as the keys built below.
            List<string> userGrades = totalGrade.Split(',').ToList();
            IDataDefinitionsRuntimeController rc = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // Field expressions are separated by semicolons, and each one gives at most one
            // section of the output.
            foreach (string iTotalField in totalField.Split(';'))
            {
                IList<int> curLevelIds = EnumLevelProvider.GetEnumLevelFieldidsByField(iTotalField);
                // A field with no enumerated levels produces no section at all.
                if (curLevelIds == null || curLevelIds.Count < 1)
                {
                    continue;
                }
                string tableCode, fieldCode;
                // Resolves the expression to the data field and follows its ReferField to the
                // dictionary field and that field's table. The table's DictTreeStruct describes
                // the grade structure shown in the title.
                EnumLevelProvider.ParseTotalCodeExp(iTotalField, out tableCode, out fieldCode);
                TableDefine dataTable = rc.QueryTableDefineByCode(tableCode);
                FieldDefine dataField = rc.QueryFieldByCodeInTable(fieldCode, dataTable.ID);
                FieldDefine configField = rc.QueryFieldDefine(dataField.ReferField);
                TableDefine configTable = rc.QueryTableDefine(configField.OwnerTableID);
                var curStruc = string.IsNullOrEmpty(configTable.DictTreeStruct) ? "（无级次结构）" : $"（级次结构：{configTable.DictTreeStruct}）";
                builder.Append($"指标：{dataField.Title}{curStruc}").Append("`");
                foreach (int levelId in curLevelIds)
                {
                    string key = dataField.ID + "_" + levelId;
                    // Each level becomes id:True or id:False. For example, field ID 12, level 3
                    // and chosen grades "12_3" append "12_3:True`".
                    builder.Append($"{key}:{userGrades.Contains(key)}").Append("`");
                }
                // The tilde closes the section, so two fields give "section~section~".
                builder.Append("~");
            }
            return builder.ToString();
        }

        /// <summary>
        /// "submit"：CommandArgs 为选中的级次（逗号分隔），为空时按取消处理；"cancel"：取消求总。
        /// </summary>
        public override void Command()
        {
            // value chosen here: command names "submit" / "cancel" (the page script is not in the tree)
            if (Provider.CommandName == "submit" && !string.IsNullOrEmpty(Provider.CommandArgs))
            {
                // A non-empty selection makes this a real submit, and the field codes are taken
                // from UserData.
                IPFSServices service = Domain.FindModel<IPFSServices>();
                object code;
                service.UserData.TryGetValue("FloadCode", out code);
                // FloadCode is cleared once consumed, so a later submit without a fresh opening
                // sends an empty field string.
                service.UserData["FloadCode"] = null;
                // IsShowSumOnly is the page's current checkbox state, not the initial value
                // written in OnLoad.
                SendMessage(new DataInuptTotalMSG(code == null ? "" : code.ToString(), Provider.CommandArgs, Provider.IsShowSumOnly));
            }
            else if (Provider.CommandName == "submit" || Provider.CommandName == "cancel")
            {
                // Any other command name falls through and sends nothing. Unlike the submit branch
                // above, this path leaves FloadCode in UserData.
                SendMessage(new DataInuptTotalMSG() { IsCancel = true });
            }
        }
    }
}
