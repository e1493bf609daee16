/*
 * Renders a task picker: a tree built one level at a time by ParentId groups tasks under a root
 * node, task groups and single tasks, and a table lists the matching tasks, each with a radio
 * button, a period choice and a data-area choice. Clicking a tree node turns its Key, Title and
 * Tag into a TaskSelectManagerTreeSelectMsg, and the Tag decides whether GenerateTaskTable lists
 * all tasks, one group's tasks or a single task. The finished HTML reaches the client through the
 * provider's SetTaskSelectTable setter. On a first, non-postback load the model builds the
 * all-tasks table itself. Confirming a row posts 'taskId|period|dataArea', which is saved as the
 * current task and decides which radio and options are marked on later renders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using CaltaFen.ROL.Profile;
using Portal.API;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess;
using System.Linq;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;


namespace CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect
{
    [UsingModels(typeof(TaskSelectManagerModel), typeof(TaskSelectManagerDsModel), typeof(TreeModel))]
    public class TaskSelectManager : Module
    {
        protected WebDataSetControl TaskSelectManagerTreeDataSet;
        protected TreeControl TaskSelectManagerTree;

        /// <summary>
        /// App-relative folder of this module, resolved on every page load so client script can
        /// build URLs under it.
        /// </summary>
        public string BaseUrl
        {
            set;
            get;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseUrl = ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/");
        }

        /// <summary>
        /// Provider contract for the model; SetTaskSelectTable is the only channel that carries the
        /// generated table HTML to the page.
        /// </summary>
        [ModelProvider(typeof(TaskSelectManagerProvider))]
        public interface ITaskSelectManagerProvider : IWebFormProvider
        {
            /// <summary>
            /// The client handler runs only when the value is truthy, so assigning an empty string
            /// or null leaves the current table on the page.
            /// </summary>
            [ModelScriptSetter("if(value) this.onSetTaskSelectTableValue(value);")]
            string SetTaskSelectTable { set; }
        }

        public class TaskSelectManagerProvider : WebFromProvider, ITaskSelectManagerProvider
        {
            public string SetTaskSelectTable
            {
                set;
                get;
            }

        }

        /// <summary>
        /// Server model of the page: handles tree-click messages and the two commands, and builds
        /// the task table HTML from task definitions, period entities, data areas and the saved
        /// current task.
        /// </summary>
        [Model]
        public class TaskSelectManagerModel : WebForm<ITaskSelectManagerProvider>
        {
            /// <summary>
            /// Profile section holding the default task ID; the period and data-area sections below
            /// are built per task ID instead.
            /// </summary>
            public const string DefaultTaskProfileSection = "entitymanage_task_default";

            /// <summary>
            /// For task 7 this gives "entitymanage_tsk_period7" (no underscore before the ID),
            /// while the data-area key below gives "entitymanage_tsk_dataarea_7"; readers must
            /// build keys through these methods to match.
            /// </summary>
            public static string GetDefaultPeriodProfileSection(int taskId)
            {
                return "entitymanage_tsk_period" + taskId;
            }

            public static string GetDefaultDataAreaProfileSection(int taskId)
            {
                return "entitymanage_tsk_dataarea_" + taskId;
            }

            public TaskSelectManagerModel(string name, ScopeCode scope)
                : base(name, scope)
            { }

            /// <summary>
            /// Registration has to happen on every load, postbacks included, so that messages sent
            /// from Command reach OnTaskSelectManagerTreeSelect.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                Register<TaskSelectManagerTreeSelectMsg>(OnTaskSelectManagerTreeSelect);
                //首次加载页面的时候送消息

                if (!IsPostBack)
                {
                    // Tag "1" selects the all-tasks branch, so the empty key is never read; this
                    // mirrors the root tree node "TaskAll", which carries the same title and tag.
                    var msg = new TaskSelectManagerTreeSelectMsg("", "所有任务","1");
                    this.OnTaskSelectManagerTreeSelect(null, msg);
                }

            }

            /// <summary>
            /// TaskTag must be an integer string or int.Parse throws FormatException; 1 lists all
            /// tasks, 2 lists one group, and any other number treats TaskKey as a task ID.
            /// </summary>
            public void OnTaskSelectManagerTreeSelect(object sender, TaskSelectManagerTreeSelectMsg msg)
            {
                var nodeType = int.Parse(msg.TaskTag);
                GenerateTaskTable(nodeType,msg);
                
            }

            /// <summary>
            /// Dispatches on the posted command name; names other than the two handled here are
            /// ignored.
            /// </summary>
            public override void Command()
            {
                if (Provider.CommandName == "TaskSelectManagerTreeSelect")
                {
                    // The tree's model is looked up in Domain under "TaskSelectManagerTreeList"; a
                    // missing entry or another provider type makes this line throw, and
                    // SelectedItem must be non-null for the next line.
                    HtmlTreeItem selectItem = ((Model<ITreeProvider>)Domain["TaskSelectManagerTreeList"]).Provider.SelectedItem;

                    // The item's Tag is the "1", "2" or "3" that TaskSelectManagerDsModel
                    // assigned, so it flows straight into the int.Parse in
                    // OnTaskSelectManagerTreeSelect.
                    var msg = new TaskSelectManagerTreeSelectMsg(selectItem.Key, selectItem.Title, selectItem.Tag);
                    
                    //这里发出树的点击消息
                    SendMessage(msg);
                }
                else if (Provider.CommandName == "TaskSelectOperateConfirm")
                {
                    try
                    {
                        // CommandArgs is expected as "taskId|period|dataArea", e.g. "12|P1|D1"
                        // gives TaskId 12, PeriodCode "P1", DataAreaCode "D1"; fewer than three
                        // parts throws IndexOutOfRangeException and a non-numeric first part
                        // throws FormatException, both landing in the catch below.
                        var tempStr = Provider.CommandArgs.Split('|');

                        var taskId = int.Parse(tempStr[0]);
                        var periodDate = tempStr[1];
                        var dataArea = tempStr[2];

                        var currentTask = new CurrentTask();
                        currentTask.TaskId = taskId;

                        currentTask.PeriodCode = periodDate;
                        currentTask.DataAreaCode = dataArea;

                        var taskOpeartor = CurrentTaskOperators.GetInstance();
                        taskOpeartor.SaveCurrentTask(this.Context, currentTask);

                        // AfterScript is appended to, not replaced, so scripts added earlier in
                        // the request still run.
                        this.Domain.AfterScript += "jAlert('当前任务设置成功！', '系统提示');";
                    }
                    catch (Exception)
                    {
                        this.Domain.AfterScript += "jAlert('当前任务设置失败！', '系统提示', null);";
                        // The failure alert is queued first and the exception is then rethrown, so
                        // the caller still sees the error.
                        throw;
                    }
                }
            }

            private void SaveTaskToProfile(IContext context, int taskId)
            {
                IProfileServices profileService = new ProfileServices();
                var profileDef = new ProfileDef<int>()
                {
                    UserID = Context.GetRolContext(context).UserID,
                    Section = DefaultTaskProfileSection,
                    IsSerialize = false,
                    Contents = taskId
                };
                profileService.SaveProfile(profileDef);
            }

            private void SavePeriodToProfile(IContext context, int taskId, string periodKeyData)
            {
                IProfileServices profileService = new ProfileServices();
                var profileDef = new ProfileDef<string>()
                {
                    UserID = Context.GetRolContext(context).UserID,
                    Section = GetDefaultPeriodProfileSection(taskId),
                    IsSerialize = false,
                    Contents = periodKeyData
                };
                profileService.SaveProfile(profileDef);
            }

            private void SaveDataAreaToProfile(IContext context, int taskId, string dataAreaCode)
            {
                IProfileServices profileService = new ProfileServices();
                var profileDef = new ProfileDef<string>()
                {
                    UserID = Context.GetRolContext(context).UserID,
                    Section = GetDefaultDataAreaProfileSection(taskId),
                    IsSerialize = false,
                    Contents = dataAreaCode
                };
                profileService.SaveProfile(profileDef);
            }

            private int GetTaskFromProfile(IContext context)
            {
                IProfileServices profileService = new ProfileServices();
                var profileDef = new ProfileDef<string>()
                {
                    UserID = Context.GetRolContext(context).UserID,
                    Section = DefaultTaskProfileSection,
                    IsSerialize = false,
                };
                profileDef = profileService.QueryProfile<string>(profileDef);
                if (profileDef != null)
                {
                    return int.Parse(profileDef.Contents);
                }
                return -1;
            }

            /// <summary>
            /// Returns the stored period key for the task, or null when the user has no record in
            /// that section.
            /// </summary>
            private string GetPeriodFromProfile(IContext context, int taskId)
            {
                IProfileServices profileService = new ProfileServices();
                var profileDef = new ProfileDef<string>()
                {
                    UserID = Context.GetRolContext(context).UserID,
                    Section = GetDefaultPeriodProfileSection(taskId),
                    IsSerialize = false
                };
                profileDef = profileService.QueryProfile<string>(profileDef);
                if (profileDef != null)
                {
                    return profileDef.Contents;
                }
                return null;
            }

            /// <summary>
            /// Unlike the period lookup, a record whose content is null yields "", so callers can
            /// tell an empty saved value (empty string) from no record at all (null).
            /// </summary>
            private string GetDataAreaFromProfile(IContext context, int taskId)
            {
                IProfileServices profileService = new ProfileServices();
                var profileDef = new ProfileDef<string>()
                {
                    UserID = Context.GetRolContext(context).UserID,
                    Section = GetDefaultDataAreaProfileSection(taskId),
                    IsSerialize = false,
                };
                profileDef = profileService.QueryProfile<string>(profileDef);
                if (profileDef != null)
                {
                    return profileDef.Contents ?? "";
                }
                return null;
            }

            /// <summary>
            /// Builds the header row here and the body in GenerateTaskBody, then hands the whole
            /// markup to the provider in one assignment.
            /// </summary>
            private void GenerateTaskTable(int nodeType, TaskSelectManagerTreeSelectMsg msg)
            {
                StringBuilder innerHtmlStringBuilder = new StringBuilder();
                innerHtmlStringBuilder.Append("<thead class='ui-widget-header ui-corner-all'>");
                innerHtmlStringBuilder.Append("<tr>");
                innerHtmlStringBuilder.Append("<th>选择</th>");
                innerHtmlStringBuilder.Append("<th style='width:35%;'>任务名称</th>");
                innerHtmlStringBuilder.Append("<th style='width:30%;'>时期</th>");
                innerHtmlStringBuilder.Append("<th style='width:30%;'>数据分区</th>");
                innerHtmlStringBuilder.Append("</tr>");
                innerHtmlStringBuilder.Append("</thead>");

                //确定查询的任务
                IList<TaskDefine> tasksToQuery = new BindingList<TaskDefine>();
                if (nodeType == 1)
                {
                    //列出所有的任务
                    tasksToQuery = EntityUtil.GetAllTasks(Context);
                }
                else if (nodeType == 2)
                {
                    //列出某个任务组下的所有任务
                    var allTasks = EntityUtil.GetAllTasks(Context);
                    // The tree shows tasks with an empty GroupName under the key "无分组", so that
                    // key is mapped back to "" before comparing.
                    var filter = msg.TaskKey == "无分组" ? "" : msg.TaskKey;
                    var gotTasks = allTasks.Where(n => n.GroupName == filter);
                    tasksToQuery = gotTasks.ToList();
                }
                else
                {
                    //只列出某个任务
                    var gotTask = EntityUtil.QueryTaskDefine(Context, int.Parse(msg.TaskKey));
                    tasksToQuery.Add(gotTask);
                }

                // An empty task list still yields an empty tbody, so the table keeps its header.
                string taskTableBodyHtmlStr = GenerateTaskBody(tasksToQuery);

                innerHtmlStringBuilder.Append(taskTableBodyHtmlStr);

                Provider.SetTaskSelectTable = innerHtmlStringBuilder.ToString();            
                
            }

            /// <summary>
            /// One row per task with radio, title, period cell and data-area cell; the current task
            /// is read once and reused for every row.
            /// </summary>
            private string GenerateTaskBody(IList<TaskDefine> tasks)
            {
                StringBuilder innerHtmlStringBuilder = new StringBuilder();

                //从 profile 中读取当前所选的任务
                ICurrentTaskOperator opeartor = CurrentTaskOperators.GetInstance();
                CurrentTask currentTask;
                // The boolean result is not checked; currentTask is used below as whatever the out
                // parameter received.
                opeartor.TryGetCurrentTask(Context, out currentTask);

                innerHtmlStringBuilder.Append("<tbody>");

                foreach (var task in tasks)
                {
                    innerHtmlStringBuilder.Append("<tr>");

                    // Only the row whose task ID equals the saved current task gets the checked
                    // radio; all radios share name 'taskSel', so the browser allows one selection.
                    if (currentTask.TaskId == task.ID)
                    {
                        // The radio's id is the bare task ID, the same number that suffixes the
                        // periodId_ and dataareaId_ elements of the row.
                        innerHtmlStringBuilder.AppendFormat("<td align='center'><input type='radio' name='taskSel' id='{0}' class='taskRadio' checked /></td>", task.ID);
                    }
                    else
                    {
                        innerHtmlStringBuilder.AppendFormat("<td align='center'><input type='radio' name='taskSel' id='{0}' class='taskRadio' /></td>", task.ID);
                    }

                    innerHtmlStringBuilder.AppendFormat("<td>{0}</td>", task.Title);

                    
                    // Period and data-area cells are built per task, so each row queries its own
                    // period entities and reads the active data areas again.
                    var periodOptionsHtml = GenerateTaskPeriodOptions(task, currentTask);
                    innerHtmlStringBuilder.AppendFormat("<td>{0}</td>", periodOptionsHtml);

                    var dataAreaHtml = GenerateTaskDataArea(task, currentTask);
                    innerHtmlStringBuilder.AppendFormat("<td>{0}</td>", dataAreaHtml);
                    innerHtmlStringBuilder.Append("</tr>");
                }

                innerHtmlStringBuilder.Append("</tbody>");
                return innerHtmlStringBuilder.ToString();
            }

            /// <summary>
            /// More than one period gives a select, exactly one gives a span carrying the key in a
            /// value attribute, and none gives an empty cell; the element id is "periodId_" plus
            /// the task ID, e.g. "periodId_12".
            /// </summary>
            private string GenerateTaskPeriodOptions(TaskDefine task, CurrentTask currTask)
            {
                StringBuilder innerHtmlStringBuilder = new StringBuilder();
                var PeriodOptions = GetTaskPeriods(task);

                if (PeriodOptions.Count > 1)
                {
                    innerHtmlStringBuilder.AppendFormat("<select id = 'periodId_{0}'>", task.ID);
                    foreach (var option in PeriodOptions)
                    {
                        // An option is pre-selected only when its key equals the saved current
                        // task's PeriodCode; the title attribute shows "caption|key".
                        innerHtmlStringBuilder.AppendFormat(currTask.PeriodCode == option.KeyPeriod ? "<option title='{0}' value='{1}' selected='selected'>{2}</option>" : "<option title='{0}' value='{1}'>{2}</option>", option.SelectPeriodTitle, option.KeyPeriod, option.SelectPeriodName);
                    }
                    innerHtmlStringBuilder.Append("</select>");
                }
                else if (PeriodOptions.Count == 1)
                {
                    innerHtmlStringBuilder.AppendFormat("<span id = 'periodId_{0}' value='{1}'>{2}</span>", task.ID, PeriodOptions[0].KeyPeriod, PeriodOptions[0].SelectPeriodName);
                }
                return innerHtmlStringBuilder.ToString();
            }

            /// <summary>
            /// Same shape as the period cell: select for several data areas, span for one, nothing
            /// for none, with ids like "dataareaId_12" and selection driven by the current task's
            /// DataAreaCode.
            /// </summary>
            private string GenerateTaskDataArea(TaskDefine task, CurrentTask currTask)
            {
                StringBuilder innerHtmlStringBuilder = new StringBuilder();
                var dataAreaOptions = GetDataArea(task);

                if (dataAreaOptions.Count > 1)
                {
                    innerHtmlStringBuilder.AppendFormat("<select id = 'dataareaId_{0}'>", task.ID);
                    foreach (var option in dataAreaOptions)
                    {
                        innerHtmlStringBuilder.AppendFormat(currTask.DataAreaCode == option.KeyDataArea ? "<option title='{0}' value='{1}' selected='selected'>{2}</option>" : "<option title='{0}' value='{1}'>{2}</option>", option.SelectDataAreaTitle, option.KeyDataArea, option.SelectDataAreaName);
                    }
                    innerHtmlStringBuilder.Append("</select>");
                }
                else if (dataAreaOptions.Count == 1)
                {
                    innerHtmlStringBuilder.AppendFormat("<span id = 'dataareaId_{0}' value='{1}'>{2}</span>", task.ID, dataAreaOptions[0].KeyDataArea, dataAreaOptions[0].SelectDataAreaName);
                }
                return innerHtmlStringBuilder.ToString();
            }

            /// <summary>
            /// Reads the task's period entity view as of DateTime.Now, newest key first, and keeps
            /// only keys between task.FromPeriod and task.ToPeriod inclusive.
            /// </summary>
            private IList<PeriodOption> GetTaskPeriods(TaskDefine task)
            {
                IList<PeriodOption> periodOptions = new List<PeriodOption>();
                var entityView = EntityUtil.GetPeriodEntityView(Context, task);
                var entityQuery = EntityUtil.NewEntityQuery(Context, entityView, DateTime.Now);
                // The using block disposes the result table even on the early empty return.
                using (var entityTable = entityQuery.ExecuteReader(Context))
                {
                    var keyPeriodDatas = entityTable.GetAllRows();
                    if (keyPeriodDatas.Count == 0)
                    {
                        return periodOptions;
                    }
                    // Descending order by EntityKeyData makes the latest period the first option,
                    // which the browser shows by default when no option is marked selected.
                    var keyPeriodDatasSorted = keyPeriodDatas.OrderByDescending(c => c.EntityKeyData);

                    var defaultPeriodSelect = GetPeriodFromProfile(Context, task.ID);
                    var tempOptionList = new List<WebListItem>();


                    // Example: keys "3", "2", "1" with FromPeriod "2" and ToPeriod "3" keep "3"
                    // and "2" in that order; keys outside the range are dropped silently.
                    for (int k = 0; k < keyPeriodDatasSorted.Count(); k++)
                    {
                        var oneKeyPeriodData = keyPeriodDatasSorted.ElementAt(k);
                        var tempKeyData = oneKeyPeriodData.EntityKeyData;
                        if(tempKeyData.CompareTo(task.FromPeriod) >= 0 && tempKeyData.CompareTo(task.ToPeriod) <= 0)
                        {
                            // The title is "caption|key", the reverse of the data-area title,
                            // which is "code|title".
                            var oneOption = new PeriodOption(tempKeyData, oneKeyPeriodData.RowCaption, (oneKeyPeriodData.RowCaption + "|" + tempKeyData) , defaultPeriodSelect);
                            periodOptions.Add(oneOption);
                        }
                    }
                }          

                return periodOptions;
            }

            /// <summary>
            /// Every task gets the same list of all active data areas; only the profile default
            /// read here depends on the task ID.
            /// </summary>
            private IList<TaskDataArea> GetDataArea(TaskDefine curTaskDefine)
            {
                IList<TaskDataArea> taskdataAreas = new List<TaskDataArea>();
                var allActiveDataAreas = EntityUtil.GetAllActiveDataAreas(Context);

                var defaultDataAreaSelect = GetDataAreaFromProfile(Context, curTaskDefine.ID);

                var count = allActiveDataAreas.Count();

                for (int i = 0; i < allActiveDataAreas.Count(); i++)
                {
                    var oneDataArea = allActiveDataAreas.ElementAt(i);

                    var temp = new TaskDataArea(oneDataArea.Code, oneDataArea.Title, (oneDataArea.Code + "|" + oneDataArea.Title), defaultDataAreaSelect);

                    taskdataAreas.Add(temp);
                }

                return taskdataAreas;
            }
        }

        /// <summary>
        /// Supplies tree nodes for one level per request, chosen by ParentId, and always ends with
        /// DataItem.ON_SUCCESS after the nodes.
        /// </summary>
        [Model]
        public class TaskSelectManagerDsModel : TreeDataSet, IResultScriptModel
        {

            public override System.Collections.Generic.IEnumerable<ResultData> GetScriptObjects()
            {
                //获取所有的任务组
                IList<TaskDefine> allTaskGroup = EntityUtil.GetAllTasksGroup(Context);

                // Empty ParentId means the root level, which has the single node "TaskAll" with
                // Tag "1".
                if (string.IsNullOrEmpty(ParentId))
                {
                    //树的第一层
                    yield return (ResultData)new TreeItem()
                    {
                        Key = "TaskAll",
                        Title = "所有任务",
                        ImgClassName = "",
                        HasChildren = true,
                        Tag = "1"
                    };
                }

                else if (ParentId == "TaskAll")
                {
                    //首先保存当前查询的任务组（群组）
                    IList<TaskDefine> prevTaskGroup = new List<TaskDefine>();
                    // prevTaskGroup records the groups already emitted, so each distinct GroupName
                    // yields one node, in order of first appearance.
                    bool flag = false;

                    foreach (var oneTaskGroup in allTaskGroup)
                    {
                        //判断记录中有无相同的任务组（群组）
                        if (prevTaskGroup != null && prevTaskGroup.Count > 0)
                        {
                            flag = false;
                            foreach (var gone in prevTaskGroup)
                            {
                                // A linear search over groups already seen; a match sets the flag
                                // so the duplicate is skipped.
                                if (oneTaskGroup.GroupName == gone.GroupName)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag == true)
                            {
                                continue;
                            }
                            else
                            {
                                prevTaskGroup.Add(oneTaskGroup);

                                yield return (ResultData)new TreeItem()
                                {
                                    // An empty GroupName is shown and keyed as "无分组";
                                    // GenerateTaskTable and the leaf branch below map that key
                                    // back to "".
                                    Key = oneTaskGroup.GroupName == "" ? "无分组" : oneTaskGroup.GroupName,
                                    Title = oneTaskGroup.GroupName == "" ? "无分组" : oneTaskGroup.GroupName,
                                    ImgClassName = "",
                                    HasChildren = true,
                                    Tag = "2"
                                };
                            }
                        }
                        else
                        {
                            prevTaskGroup.Add(oneTaskGroup);

                            yield return (ResultData)new TreeItem()
                            {
                                Key = oneTaskGroup.GroupName == "" ? "无分组" : oneTaskGroup.GroupName,
                                Title = oneTaskGroup.GroupName == "" ? "无分组" : oneTaskGroup.GroupName,
                                ImgClassName = "",
                                HasChildren = true,
                                Tag = "2"
                            };
                        }
                    }
                }
                else
                {
                    //内部任务排序
                    string filterTaskGroupName = ParentId == "无分组" ? "" : ParentId;
                    // Any ParentId other than empty or "TaskAll" is treated as a group key, and
                    // the matching tasks become leaves keyed by their numeric ID with Tag "3".
                    foreach (var oneTask in allTaskGroup)
                    {
                        if (oneTask.GroupName == filterTaskGroupName)
                        {
                            yield return (ResultData)new TreeItem()
                            {
                                Key = oneTask.ID.ToString(),
                                Title = oneTask.Title,
                                ImgClassName = "",
                                HasChildren = false,
                                Tag = "3"
                            };
                        }
                    }
                }

                // Yielded after whichever branch ran, so even a level with no nodes ends with the
                // success item.
                yield return DataItem.ON_SUCCESS;
            }
        }

        /// <summary>
        /// Carries one tree selection: TaskKey is the node key (empty, a group name or a task ID),
        /// and TaskTag picks the branch in GenerateTaskTable.
        /// </summary>
        public class TaskSelectManagerTreeSelectMsg
        {
            public TaskSelectManagerTreeSelectMsg(string taskKey, string taskTitle, string tasktag)
            {
                TaskKey = taskKey;
                TaskTitle = taskTitle;
                TaskTag = tasktag;
            }

            public string TaskKey
            {
                get; set;
            }

            public string TaskTag
            {
                get;set ;
            }

            public string TaskTitle
            {
                get; set;
            }
        }

        /// <summary>
        /// One period choice for a task: KeyPeriod is the option value compared with the current
        /// task's PeriodCode, SelectPeriodName the visible text and SelectPeriodTitle the tooltip.
        /// </summary>
        internal class PeriodOption
        {
            private string _keyPeriod;
            private string _selectPeriodName;
            private string _selectPeriodTitle;
            private string _defaultPeriodSelect;

            public string KeyPeriod
            {
                get { return _keyPeriod; }
                set { _keyPeriod = value; }
            }

            public string SelectPeriodName
            {
                get { return _selectPeriodName; }
                set { _selectPeriodName = value; }
            }

            public string SelectPeriodTitle
            {
                get { return _selectPeriodTitle; }
                set { _selectPeriodTitle = value; }
            }

            public string DefaultPeriodSelect
            {
                get { return _defaultPeriodSelect; }
                set { _defaultPeriodSelect = value; }
            }

            public PeriodOption(string keyPeriod, string selectPeriodName, string selectPeriodTitle, string defaultPeriodSelect)
            {
                _keyPeriod = keyPeriod;
                _selectPeriodName = selectPeriodName;
                _selectPeriodTitle = selectPeriodTitle;
                _defaultPeriodSelect = defaultPeriodSelect;
            }
        }

        /// <summary>
        /// One data-area choice: KeyDataArea is the code compared with the current task's
        /// DataAreaCode, SelectDataAreaName the visible title and SelectDataAreaTitle the
        /// "code|title" tooltip.
        /// </summary>
        internal class TaskDataArea
        {
            private string _keyDataArea;
            private string _selectDataAreaName;
            private string _selectDataAreaTitle;
            private string _defaultDataAreaSelect;

            public string KeyDataArea
            {
                get { return _keyDataArea; }
                set { _keyDataArea = value; }
            }

            public string SelectDataAreaName
            {
                get { return _selectDataAreaName; }
                set { _selectDataAreaName = value; }
            }

            public string SelectDataAreaTitle
            {
                get { return _selectDataAreaTitle; }
                set { _selectDataAreaTitle = value; }
            }

            public string DefaultDataAreaSelect
            {
                get { return _defaultDataAreaSelect; }
                set { _defaultDataAreaSelect = value; }
            }

            public TaskDataArea(string keyDataArea, string selectDataAreaName, string selectDataAreaTitle, string defaultDataAreaSelect)
            {
                _keyDataArea = keyDataArea;
                _selectDataAreaName = selectDataAreaName;
                _selectDataAreaTitle = selectDataAreaTitle;
                _defaultDataAreaSelect = defaultDataAreaSelect;
            }
        }
    }


}
