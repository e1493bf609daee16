/*
 * Serves the form picker on the server side. On the first request, FormTreeWithSearchForm loads
 * form details as JSON and announces the initial selection and tree query to the tree data set. On
 * later requests it turns client commands into a FormSelectedMsg. The preset selection is kept in
 * session under FormSelectHelper.InitSelectedForms: SetDefSelectedForm writes it, and
 * GetDefSelectedForm reads it back as strings whenever a tree query is built. FormInfo collects
 * forms either from every group of a task or from the id list stored in session under the
 * InitFormGuid key.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using System;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.CommonQuery;
using CaltaFen.ROL.UI.CommonQuery.Model.DataSet;
using System.Web;
using CaltaFen.ROL.UI.Common.CommonModelDefine.Model;
using CaltaFen.ROL.UI.Common;

using CaltaFen.ROL.UI.Controls.PlugIn.Grid.WebGrid;
using CaltaFen.ROL.UI.Controls.PlugIn.Grid;

using static CaltaFen.ROL.UI.Controls.Data.WebDataSet;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.SelectUI.CommonModelDefine.Model;
using CaltaFen.ROL.UI.Common.SelectUI.FormSearchForm;
using CaltaFen.ROL.UI.MultiChoiceTree.Model;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using System.Web.Script.Serialization;
using CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    [ModelAttribute]
    public class FormTreeWithSearchForm : WebForm<IFormTreeWithSearchFormProvider>
    {
        public FormTreeWithSearchForm(string name, ScopeCode scope) : base(name, scope) { }
        /// <summary>
        /// Separator for the single-choice command argument, which has the form "formId;groupId".
        /// </summary>
        private readonly static char[] _Split = ";".ToCharArray();
        public override void OnLoad(HttpContext context)
        {
            // Setup runs on the first request only; postbacks reuse the provider state.
            if (!IsPostBack)
            {
                // A session key for preset forms takes precedence over the task: with a key, only
                // those forms are described; without one, every form in every group of TaskId is
                // described.
                if (!string.IsNullOrEmpty(Provider.InitFormGuid))
                {
                    Provider.FormInfos = FormInfo.GetAllFormInfos(Provider.InitFormGuid);
                }
                else
                {
                    Provider.FormInfos = FormInfo.GetAllFormInfos(Provider.TaskId);
                }
                // Sends the preset ids as a semicolon string (session list [3, 7] gives "3;7"; no
                // key gives ""), together with the task, the prefix and the tree query key. The
                // FormTreeWithSearchDataSet handler acts on it only when the prefix yields its own
                // model name.
                SendMessage(new MsgInitFormTreeDataSet() { FormIdStrs = FormTreeWithSearchService.FormsStr(FormTreeWithSearchService.GetInItForms(Provider.InitFormGuid)), TaskId = Provider.TaskId, Prefix = Provider.Prefix, Key = Provider.TreeQueryStr });
            }
        }

        public override void Command()
        {
            IList<int> formIds;
            switch (Provider.CommandName)
            {
                case "FormSelected":

                    // In multiple-choice mode the ids come from the tree's checked nodes, not from
                    // the command argument. If there is neither a session key nor a task id
                    // (TaskId 0), no message is sent, but the window still closes.
                    if (Provider.IsMultipleChoice)
                    {
                        if (!string.IsNullOrEmpty(Provider.InitFormGuid) || Provider.TaskId != 0)
                        {
                            // Can be null when nothing is checked; the list constructor then
                            // leaves both id lists empty.
                            formIds = GetSelectResult();
                            SendMessage(new FormSelectedMsg(formIds));
                        }
                    }
                    else
                    {
                        // Single choice needs at least two integers, form id first and group id
                        // second. For example "12;3" sends form 12 in group 3; fewer parts or
                        // non-numbers throw.
                        string[] ids = Provider.CommandArgs.Split(_Split);
                        SendMessage(new FormSelectedMsg(Convert.ToInt32(ids[0]), Convert.ToInt32(ids[1])));
                    }

                    // A selection and Cancel both flag the window for closing; Cancel sends no
                    // message, and other command names do nothing.
                    Provider.CloseWindow = true;
                    break;
                case "Cancel":
                    Provider.CloseWindow = true;
                    break;
            }
        }

        /// <summary>
        /// Looks the model up in the domain under prefix + "FormTreeSearchForm"; returns null when
        /// no such model exists or it has another type.
        /// </summary>
        public static FormTreeWithSearchForm GetFormTreeModel(ModelDomain domain, string prefix)
        {
            return domain[FormTreeWithSearchService.GetWebFormModelName(prefix)] as FormTreeWithSearchForm;
        }

        /// <summary>
        /// 得到已经选中的树中的表单的标识符ID
        /// </summary>
        public IList<int> GetSelectResult()
        {
            // Delegates to the tree model registered under the same prefix, which replays the
            // client's tree commands to find the checked nodes.
            return FormTreeWithSearchTree.GetFormTreeModel(Domain, Provider.Prefix).GetSelectKeys(Provider.Prefix);
        }

        #region 页面初始化选中的表单标志（即Session）
        /// <summary>
        /// 设置初始选中表单的标识列表
        /// </summary>
        /// <param name="initForms">初始选中表单的标识列表</param>
        public static void SetDefSelectedForm(IList<int> initForms)
        {
            // Stores the list itself in the current session. Both tree query builders read it
            // through GetDefSelectedForm, so it must be set before they run for the preset to take
            // effect.
            if (initForms == null)
                throw new ArgumentNullException("initForms");
            HttpContext.Current.Session[FormSelectHelper.InitSelectedForms] = initForms;
        }

        /// <summary>
        /// 得到初始选中表单标识的集合
        /// </summary>
        /// <returns></returns>
        public static HashSet<string> GetDefSelectedForm()
        {
            // Any value under the key that is not an IList<int> counts as no preset and yields
            // null.
            IList<int> deflist = HttpContext.Current.Session[FormSelectHelper.InitSelectedForms] as IList<int>;
            if (deflist != null)
            {
                // The ids become strings because the tree queries take a HashSet<string>;
                // duplicates collapse, so [4, 9, 4] gives {"4", "9"}.
                HashSet<string> hashSet = new HashSet<string>();
                foreach (var item in deflist)
                {
                    hashSet.Add(item.ToString());
                }
                return hashSet;
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// 表单选择事件的消息
    /// </summary>
    public class FormSelectedMsg
    {
        /// <summary>
        /// 表单ID
        /// </summary>
        public readonly int FormId;

        /// <summary>
        /// 分组ID
        /// </summary>
        public readonly int FormGroupId;

        /// <summary>
        /// 表单Ids
        /// </summary>
        public readonly IList<int> FormIds = new List<int>();

        /// <summary>
        /// 表单分组Ids
        /// </summary>
        public readonly IList<int> FormGroupIds = new List<int>();

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="formGroupId"></param>
        public FormSelectedMsg(int formId, int formGroupId)
        {
            FormId = formId;
            FormGroupId = formGroupId;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="formIds"></param>
        public FormSelectedMsg(IEnumerable<int> formIds)
        {
            // This constructor sets FormId to -1 and sorts each id by sign: positive values are
            // forms, and zero and negatives go to FormGroupIds. For example {5, -2, 0} gives
            // FormIds [5] and FormGroupIds [-2, 0].
            FormId = -1;
            // A null sequence leaves both lists empty.
            if (formIds != null)
            {
                foreach (int item in formIds)
                {
                    if (item > 0)
                    {
                        FormIds.Add(item);
                    }
                    else
                    {
                        FormGroupIds.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 初始化表单树的模型信息
    /// </summary>
    class MsgInitFormTreeDataSet
    {
        /// <summary>
        /// 任务的Id
        /// </summary>
        public int TaskId;
        /// <summary>
        /// 字符串形式的表单Id的集合
        /// </summary>
        public string FormIdStrs;
        /// <summary>
        /// 调用此控件的控件的前缀
        /// </summary>
        public string Prefix;
        /// <summary>
        /// 标识为自定义树查询树的xml文件的路径的url编码
        /// </summary>
        public string Key;
        public MsgInitFormTreeDataSet() { }
    }

    /// <summary>
    /// 表单信息
    /// </summary>
    class FormInfo
    {
        /// <summary>
        /// 此表单的编号
        /// </summary>
        public int Id;
        /// <summary>
        /// 此表单的标题
        /// </summary>
        public string Title;
        /// <summary>
        /// 此表单的Code
        /// </summary>
        public string Code;
        /// <summary>
        /// 此表单的副标题
        /// </summary>
        public string SubTitle;
        /// <summary>
        /// 此表单的序次号
        /// </summary>
        public string SerialNumber;
        /// <summary>
        /// 此表单的父亲表单组的编号
        /// </summary>
        public int ParentGroupId;
        /// <summary>
        /// 返回表单信息对象所要传往前台的序列化之后的字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Serializes the public fields into a JSON object for the client.
            JavaScriptSerializer jss = new JavaScriptSerializer();
            return jss.Serialize(this);
        }

        /// <summary>
        /// 根据任务的Id得到此任务下所有表单分组下的所有表单的表单信息
        /// </summary>
        /// <param name="taskId">任务的Id</param>
        /// <returns></returns>
        public static string GetAllFormInfos(int taskId)
        {
            IRunTimeViewController viewManger = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<FormGroup> group = viewManger.GetAllFormGroupsInTask(taskId);
            // A task with no groups is an error, but groups that contain no forms are simply
            // skipped.
            if (group == null || group.Count == 0)
            {
                throw new ROLDataException(string.Format("任务【{0}】下无任何表单分组！", taskId));
            }
            List<FormInfo> fdlist = new List<FormInfo>();

            foreach (FormGroup item in group)
            {
                IList<FormDefine> _temp = viewManger.GetAllFormsInGroup(item.ID);
                if (_temp != null && _temp.Count != 0)
                {
                    foreach (FormDefine dItem in _temp)
                    {
                        // A form that appears in several groups of the task is listed once per
                        // group, each time with that group as ParentGroupId.
                        FormInfo item2 = new FormInfo { Code = dItem.Code, Id = dItem.ID, ParentGroupId = item.ID, SerialNumber = dItem.SerialNumber, SubTitle = dItem.SubTitle, Title = dItem.Title };
                        fdlist.Add(item2);
                    }
                }
            }
            JavaScriptSerializer jss = new JavaScriptSerializer();
            // Returns a JSON array of FormInfo objects.
            return jss.Serialize(fdlist.ToArray());
        }

        /// <summary>
        /// 根据表单ID集合得到需要在选择页面选中的表单信息
        /// </summary>
        /// <param name="formIds"></param>
        /// <returns></returns>
        public static string GetAllFormInfos(string formIds)
        {
            // The argument is a session key, not an id list; an empty or unknown key yields no
            // forms and "[]".
            List<int> formlist = FormTreeWithSearchService.GetInItForms(formIds);
            IRunTimeViewController viewManger = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            List<FormInfo> fdlist = new List<FormInfo>();
            foreach (int file in formlist)
            {
                FormDefine item = viewManger.QueryFormById(file);
                if (item == null)
                {
                    // Every preset id must name an existing form that belongs to a group;
                    // otherwise the whole call throws.
                    throw new ArgumentException(string.Format("表单【{0}】不存在！", file));
                }
                IList<FormGroup> group = viewManger.GetFormGroupsByFormId(file);
                if (group == null || group.Count == 0)
                {
                    throw new ROLDataException(string.Format("表单【{0}】不在任何表单分组下", file));
                }
                // Only the first group returned becomes the parent, even when the form belongs to
                // several groups.
                FormGroup gp = group[0];
                FormInfo dItem = new FormInfo { Code = item.Code, Id = item.ID, ParentGroupId = gp.ID, SerialNumber = item.SerialNumber, SubTitle = item.SubTitle, Title = item.Title };
                fdlist.Add(dItem);
            }
            JavaScriptSerializer jss = new JavaScriptSerializer();
            return jss.Serialize(fdlist.ToArray());
        }
    }
}
