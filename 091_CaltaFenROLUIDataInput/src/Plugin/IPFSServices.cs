/*
 * Declares the shared services a pluggable form studio gives its plugins: the working task,
 * period, data area and module references, workflow and permission flags, script and URL helpers,
 * message registration and sending, and tool item event binding. Init takes a task id, period,
 * data area code and entity id, and Inited reports whether the object has been set up. Messages
 * can be sent with or without a type string and an inherit flag. Listeners register either by
 * generic type through Register or by type string through RegMessageListener.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    public interface IPFSServices : IPluginModel
    {
        TaskDefine WorkingTask { get; }

        string WorkPeriod { get; set; }

        string DataAreaCode { get; set; }

        //当前操作区域对应的报表分区任务的页签Ref
        string ModuleTabRef { get; }

        //当前操作区域对应的报表分区任务的ModuleRef
        string ModuleRef { get; }

        //操作任务的原始岗位。如果使用传统任务，在流程独立部署环境为空字符串
        string OriginalWork { get; }

        /// <summary>
        /// CurrentWork and CurrentWorkItem are read-only on this interface, so through it the
        /// current work can only be changed by this call, which takes a unit string and returns a
        /// bool.
        /// </summary>
        bool RefreshCurrentWork(string unit);

        WorkItemsInfo CurrentWork { get; }

        WorkItemData CurrentWorkItem { get; }

        bool IsSupportWorkflow { get; set; }

        bool IsDataAdmin { get; set; }

        int CurrentDataVerNo { get; set; }

        bool AllowPeriodSwitch { get; set; }

        bool AllowEntityManage { get; set; }

        bool IsReadOnlyMode { get; }

        void EvalScript(string script);

        string ResolveUrl(string url);

        string ResolveControlUrl(string url);

        bool Inited { get; }

        void PluginIn();

        void Init(int taskId, string period, string dataAreaCode, string entityId);

        void OpenWindow(WebWindowDefine window);

        Dictionary<string, object> UserData { get; }

        IMessageHandler<T> Register<T>(MessageListener<T> listener);

        void RegMessageListener(string type, MessageListener listener);

        void SendMessage(object msg);

        void SendMessage(object msg, bool inherit);

        void SendMessage(string type, object msg);

        void SendMessage(string type, object msg, bool inherit);

        void ClientMessageBox(string message);

        object ModelDomain { get; }

        void RefreshStatus(string statusTxt);

        List<int> IgnoreFormReadOnly { get; set; }

        void BindEvent(ToolItem toolItem);
    }
}
