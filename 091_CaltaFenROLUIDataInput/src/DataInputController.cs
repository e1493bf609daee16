/*
 * Handles data-link lookups for the data input page and returns a JavaScript object literal as
 * text with success, Message and linkDefine fields. When the request carries a dataLinkId, it
 * resolves that single link to its region's form. Without one, it extracts an expression, asks the
 * data-access layer for the links clicked through that expression, and lists those whose form
 * belongs to the requested task. Form and region lookups go through a runtime view controller
 * created with the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using System.Web;
using System.Web.Script.Serialization;
using CaltaFen.ROL.DataAccess;
namespace CaltaFen.ROL.UI.DataInput
{
    public class DataInputController
    {
        private readonly IRunTimeViewController _runTimeViewController =
            ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        private IDataDefinitionSyncManager m_SyncDao;

        /// <summary>
        /// The sync manager is created on first access and reused afterwards.
        /// </summary>
        protected IDataDefinitionSyncManager SyncDao
        {
            get
            {
                if (m_SyncDao == null)
                {
                    m_SyncDao = DataDefinitionSyncManagerFactory.NewInstance();
                }
                return m_SyncDao;
            }
        }
        /// <summary>
        /// 返回dataLink json字符串
        /// </summary>
        /// <param name="linkDefines"></param>
        /// <returns></returns>
        private string GetlinksDefineJson(List<DataLinkDefine> linkDefines, int taskID)
        {
            // Each link is resolved through its region to a form and skipped when that form
            // belongs to another task; i counts only written entries, so commas fall between kept
            // items. For example, links 5 and 6 on forms 12 (task 3) and 20 (task 4), with taskID
            // 3, give [{linkDefineId:'5',formId:12}].
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            StringBuilder builder = new StringBuilder();
            builder.Append("[");

            int i = 0;
            foreach (var linkDef in linkDefines)
            {
                DataRegionDefine define = _runTimeViewController.QueryDataRegionDefine(linkDef.DataRegionID);
                FormDefine form = _runTimeViewController.QueryFormById(define.FormID);

                //当点击的链接对应的报表不是当前的报表，则不做响应
                if (form.TaskId != taskID) continue;

                if (i != 0) builder.Append(",");

                builder.Append("{");

                builder.AppendFormat("linkDefineId:'{0}',", serializer.Serialize(linkDef.ID));
                builder.AppendFormat("formId:{0}", serializer.Serialize(form.ID));

                builder.Append("}");
                ++i;
            }
            builder.Append("]");
            return builder.ToString();
        }

        [ControllerMethod]
        public string ReturnDataLinks(HttpRequest request,CaltaFen.Nep.IContext _rolContext)
        {
            // A non-empty dataLinkId selects the single-link branch, and an empty or missing one
            // selects the expression branch.
            string linkId = Convert.ToString(request["dataLinkId"]); //数据链Id
            StringBuilder builder = new StringBuilder();

            IDataAssist simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(_rolContext);

            if (string.IsNullOrEmpty(linkId)) //多链接情况
            {
                string expresstion = Convert.ToString(request["expression"]);
                // Everything up to and including the first full-width colon is dropped. For
                // example, "X：A1+B1" becomes "A1+B1", and text without that colon is kept whole.
                expresstion = expresstion.Substring(expresstion.IndexOf("：") == -1 ? 0 : expresstion.IndexOf("：") + 1);
                string taskId = Convert.ToString(request["taskId"]);//任务Id
                string formId = Convert.ToString(request["formId"]); //formId 不一定传递
                string index = Convert.ToString(request["index"]);//index 不一定传递
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                try
                {
                    int taskID = 0;
                    // An unparsable taskId or index becomes 0; without a usable formId no form
                    // is looked up.
                    int.TryParse(taskId, out taskID);
                    int formID, indexValue;
                    int.TryParse(index, out indexValue);
                    var formdefine = int.TryParse(formId, out formID) ? _runTimeViewController.QueryFormById(formID) : null;

                    // Forms of type FMDM_LARGE get an immediate success with an empty linkDefine,
                    // and no link query runs.
                    if (formdefine != null && formdefine.FormType == FormType.FMDM_LARGE)
                    {
                        builder.AppendLine("{");
                        builder.AppendFormat("success:{0},", "true");
                        builder.AppendFormat("Message:'{0}',", string.Empty);
                        builder.AppendFormat("linkDefine:'{0}'", string.Empty);
                        builder.AppendLine("}");
                        return builder.ToString();
                    }

                    //换成以公式为参数的链接查询
                    List<DataLinkDefine> dataLinks = simpleAccess.GetExpressionClickLinks(expresstion, taskID, formdefine == null ? null : formdefine.Code, indexValue);
                    // A null result means no links were found, whereas an empty list still yields
                    // success with an empty array.
                    if (dataLinks == null)
                    {
                        builder.AppendLine("{");
                        builder.AppendFormat("success:{0},", "false");
                        builder.AppendFormat("Message:'{0}',", "没有找到数据链接");
                        builder.AppendFormat("linkDefine:'{0}'", string.Empty);
                        builder.AppendLine("}");
                    }
                    else
                    {
                        builder.AppendLine("{");
                        builder.AppendFormat("success:{0},", "true");
                        builder.AppendFormat("Message:'{0}',", string.Empty);
                        builder.AppendFormat("linkDefine:{0}", GetlinksDefineJson(dataLinks, taskID));
                        builder.AppendLine("}");
                    }
                }
                catch (Exception ex)
                {
                    builder.AppendLine("{");
                    builder.AppendFormat("success:{0},", "false");
                    // The exception message is serialized, so it arrives in double quotes inside
                    // the single quotes.
                    builder.AppendFormat("Message:'{0}',", serializer.Serialize(ex.Message));
                    builder.AppendFormat("linkDefine:'{0}'", string.Empty);
                    builder.AppendLine("}");
                }
            }
            else //一个链接
            {
                // dataLinkId must parse as an integer, and because this branch is outside the try
                // block, a parse failure propagates to the caller.
                DataLinkDefine link = _runTimeViewController.QueryDataLinkDefine(int.Parse(linkId));
                if (link != null)
                {
                    DataRegionDefine region = _runTimeViewController.QueryDataRegionDefine(link.DataRegionID);
                    if (region != null)
                    {
                        builder.AppendLine("{");
                        builder.AppendFormat("success:{0},", "true");
                        builder.AppendFormat("Message:'{0}',", string.Empty);
                        // Here linkDefine is a single object rather than the array returned by the
                        // expression branch.
                        builder.AppendFormat("linkDefine:{0}", "{ linkDefineId:" + linkId + ",formId:" + region.FormID + "}");
                        builder.AppendLine("}");
                    }
                    else
                    {
                        // A link whose region is missing gets the same not-found message as a
                        // missing link.
                        builder.AppendLine("{");
                        builder.AppendFormat("success:{0},", "false");
                        builder.AppendFormat("Message:'{0}',", ("没有找到Id为" + linkId + "数据链接"));
                        builder.AppendFormat("linkDefine:'{0}'", string.Empty);
                        builder.AppendLine("}");
                    }
                }
                else
                {
                    builder.AppendLine("{");
                    builder.AppendFormat("success:{0},", "false");
                    builder.AppendFormat("Message:'{0}',", ("没有找到Id为" + linkId + "数据链接"));
                    builder.AppendFormat("linkDefine:'{0}'", string.Empty);
                    builder.AppendLine("}");
                }
            }
            return builder.ToString();
        }
    }

}
