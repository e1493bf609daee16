/*
 * Answers only the CheckRejectForms action. It reads task, period, area and entity from Provider,
 * collects form ids with reject counts from DataUploadManager, and pages the result into
 * CheckRejectFormsItem rows named through the runtime view controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataState.CSModel
{
    using Model = CaltaFen.ROL.UI.Core.Model;

    /// <summary>
    /// 退回表单窗口的服务端模型（043 CheckRejectForms 的 ModelNCheckRejectForms）：SelectedIndex 为 0（退回表单统计）
    /// 时列出单位各表单的退回次数，为 1（当前退回表单）时列出单位当前处于退回状态的表单；按页（PageIndex 从 0 起，
    /// 每页 <see cref="DataUploadTabModel.PageSize"/> 个）放入 CheckRejectFormItems，页数放入 PageCount。
    /// 表单以运行期定义中的标题列出。
    /// </summary>
    public class CheckRejectFormsModel : Model
    {
        public override void Action(string name)
        {
            // Any other action name is ignored and leaves Provider untouched.
            if (name != "CheckRejectForms")
            {
                return;
            }
            int taskId = Convert.ToInt32(Provider["TaskId"]);
            string period = (string)Provider["Period"];
            string areaCode = (string)Provider["DataAreaCode"];
            string entityKey = (string)Provider["EntityKey"];
            var rows = new List<KeyValuePair<int, int>>();
            if (Convert.ToInt32(Provider["SelectedIndex"]) == 0)
            {
                rows.AddRange(DataUploadManager.Instance.GetStatisticsRejectForm(taskId, period, areaCode, entityKey)
                    .Select(r => new KeyValuePair<int, int>(r.FormId, r.RejectCount)));
            }
            else
            {
                IList current = DataUploadManager.Instance.GetCurrentRejectForm(taskId, period, areaCode, entityKey);
                // Currently rejected forms carry no count, so RejectTimes is 0 for them; the list
                // must hold boxed ints, or Cast throws.
                rows.AddRange(current.Cast<int>().Select(id => new KeyValuePair<int, int>(id, 0)));
            }
            int pageSize = DataUploadTabModel.PageSize;
            // Negative page indexes clamp to 0; with 20 per page, PageIndex 2 starts at row 40.
            int first = Math.Max(0, Convert.ToInt32(Provider["PageIndex"])) * pageSize;
            IRunTimeViewController forms = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            Provider["CheckRejectFormItems"] = rows.Skip(first).Take(pageSize).Select((r, i) =>
            {
                // a form no longer in the runtime definitions is named by its id
                FormDefine form = forms.QueryFormById(r.Key);
                // Index is the row's position across all pages counted from 1, so the first row of
                // PageIndex 2 gets 41.
                return new CheckRejectFormsItem { Index = first + i + 1, FormName = form == null ? r.Key.ToString() : form.Title, RejectTimes = r.Value };
            }).ToList();
            // Ceiling division with a floor of 1: 0 rows give 1 page, and 45 rows give (45+19)/20
            // = 3.
            Provider["PageCount"] = Math.Max(1, (rows.Count + pageSize - 1) / pageSize);
        }
    }
}
