/*
 * Computes the values of short-message template variables from a collection of action contexts. A
 * static list of nine parameter objects is created once per application domain. Each object
 * exposes a variable name, a display title and a GetValue method that reads from the collection. A
 * builder instance holds one collection, and GetParameters asks every parameter for its value and
 * returns the results keyed by name. Period, task and unit values are null when their row or
 * definition is missing, while comment and form values fall back to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.Nep;
using com.miletra.authority.actors;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Workflow.Report.Comment;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Workflow.Report.ShortMessage
{
    /// <summary>
    /// 短信息参数生成器
    /// </summary>
    public class ParametersBuilder
    {
        /// <summary>
        /// 参数定义集合
        /// </summary>
        static List<IParameter> _parameters;

        /// <summary>
        /// 静态构造
        /// </summary>
        static ParametersBuilder()
        {
            // The order of this list sets the order in which GetParameters inserts entries. Names
            // must stay distinct, because Dictionary.Add throws on a duplicate key.
            _parameters = new List<IParameter>();
            _parameters.Add(new ActionParameter());
            _parameters.Add(new FormParameter());
            _parameters.Add(new OperatorParameter());
            _parameters.Add(new PeriodParameter());
            _parameters.Add(new TaskParameter());
            _parameters.Add(new UnitParameter());
            _parameters.Add(new NodeNameParameter());
            _parameters.Add(new TimeParameter());
            _parameters.Add(new CommentParameter());
        }

        /// <summary>
        /// Action当前操作上下文集合
        /// </summary>
        ActionContextCollection _actionContexts;

        /// <summary>
        /// 返回参数定义集合
        /// </summary>
        /// <returns></returns>
        public static List<IParameter> GetParameterDefines()
        {
            // Returns the shared static list itself, so any change a caller makes affects every
            // builder.
            return _parameters;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        public ParametersBuilder(ActionContextCollection actionContexts)
        {
            // The collection reference is kept and read on each GetParameters call.
            this._actionContexts = actionContexts;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetParameters()
        {
            // Each call builds a fresh dictionary, so values such as Time are recomputed every
            // time.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (IParameter parameter in _parameters)
            {
                // Every parameter is evaluated whether or not a template uses it, and an exception
                // from any GetValue aborts the whole call.
                parameters.Add(parameter.Name, parameter.GetValue(this._actionContexts));
            }
            return parameters;
        }
    }

    /// <summary>
    /// 行动参数
    /// </summary>
    public class ActionParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "Action"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "操作"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Returns the title of the collection's current action.
            return actionContexts.Action.Title;
        }
    }

    /// <summary>
    /// 批注参数
    /// </summary>
    public class CommentParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "Comment"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "批注"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Comments are queried by the collection's comment group id, through a controller
            // created for the action context.
            string commentGroupId = actionContexts.CommentGroupId;
            CommentController commentController = new CommentController(actionContexts.Context);
            List<Comment.Comment> comments = commentController.Query(commentGroupId);
            // A null or empty comment list returns an empty string.
            if (comments != null && comments.Count > 0)
            {
                StringBuilder result = new StringBuilder();
                IDataDefinitionSyncManager syncManager = DataDefinitionSyncManagerFactory.NewInstance();
                foreach (Comment.Comment comment in comments)
                {
                    // A multi-form comment gets a fixed label; any other comment is labelled with
                    // the title of its first form.
                    if (comment.Comment_Type == CommentType.MultiForms)
                    {
                        // Each comment adds one "[label:content]" entry with no separator, so two
                        // comments give "[A:x][B:y]".
                        result.AppendFormat("[{0}:{1}]", "整表批注", comment.Comment_Content);
                    }
                    else
                    {
                        // Only the first form id is used, even when the comment lists several.
                        FormDefine formDefine = syncManager.GetFormDefineById(comment.Comment_FormIds[0]);
                        result.AppendFormat("[{0}:{1}]", formDefine.Title, comment.Comment_Content);
                    }
                }
                return result.ToString();
            }
            return string.Empty;

        }
    }

    /// <summary>
    /// 表单参数
    /// </summary>
    public class FormParameter : IParameter
    {
        /// <summary>
        /// 变表达式
        /// </summary>
        public string Name
        {
            get { return "Form"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "表单"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Collects the title of each context's form, in the collection's iteration order.
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            List<string> formTitles = new List<string>();
            foreach (ActionContext actionContext in actionContexts)
            {
                FormDefine formDefine = viewController.QueryFormById(actionContext.FormId);
                // A form that cannot be found is skipped and does not fail the value.
                if (formDefine != null)
                {
                    formTitles.Add(formDefine.Title);
                }
            }
            // Titles are joined with a full-width comma, so forms A and B give "A，B" and an empty
            // collection gives an empty string.
            return string.Join("，", formTitles.ToArray());
        }
    }

    /// <summary>
    /// 节点名称参数
    /// </summary>
    public class NodeNameParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "NodeName"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "节点名称"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Returns the title of the collection's current node.
            return actionContexts.Node.Title;
        }
    }

    /// <summary>
    /// 操作者参数
    /// </summary>
    public class OperatorParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "Operator"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "操作者"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Looks up the user named by the action context's user name and returns that user's
            // display title.
            User user = UserServerProxy.CreateRoUserManager().findUser(Context.GetRolContext(actionContexts.Context).UserName);
            return user.Title;
        }
    }

    /// <summary>
    /// 时期参数
    /// </summary>
    public class PeriodParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "Period"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "时期"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Without a period row the value is null, and the dictionary stores null under Period.
            IDataRow periodRow = actionContexts.GetPeriodRow();
            if (periodRow != null)
            {
                return periodRow.RowCaption;
            }
            return null;
        }
    }

    /// <summary>
    /// 任务参数
    /// </summary>
    public class TaskParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "Task"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "任务"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Without a task definition the value is null, and the dictionary stores null under
            // Task.
            TaskDefine taskDefine = actionContexts.GetTaskDefine();
            if (taskDefine != null)
            {
                return taskDefine.Title;
            }
            return null;
        }
    }

    /// <summary>
    /// 时间参数
    /// </summary>
    public class TimeParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "Time"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "时间"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Formats the current local time as a 24-hour timestamp to the second.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    /// <summary>
    /// 单位参数
    /// </summary>
    public class UnitParameter : IParameter
    {
        /// <summary>
        /// 变量表达式
        /// </summary>
        public string Name
        {
            get { return "Unit"; }
        }

        /// <summary>
        /// 变量描述
        /// </summary>
        public string Title
        {
            get { return "单位"; }
        }

        /// <summary>
        /// 获取变量值
        /// </summary>
        /// <param name="actionContexts">行动上下文集合</param>
        /// <returns>变量值</returns>
        public string GetValue(ActionContextCollection actionContexts)
        {
            // Without a unit row the value is null, and the dictionary stores null under Unit.
            IDataRow unitRow = actionContexts.GetUnitRow();
            if (unitRow != null)
            {
                return unitRow.RowCaption;
            }
            return null;
        }
    }
}
