/*
 * A portal module whose ID and default domain are both DataInput. On each load, after the base
 * load, it copies the task, period, data area and entity key from the query string into the entity
 * selector model of its domain, then calls Select. Without a task ID it does nothing beyond the
 * base load.
 */
using System;
using CaltaFen.ROL.UI.DataInput.EntitySelector;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.DataInput.InformationViewer;
using CaltaFen.ROL.UI.DataInput.Toolbar;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.Global
{
    /// <summary>
    /// 数据录入工作室（门户模块 ~/Modules/DataInput/DataInput/DataInput.ascx）：工作室的服务
    /// （GlobalBase，即 IPluggableFormStudio 与 IPFSServices）、工具条、单位选择器、表单选择器与信息栏
    /// 在名为 DataInput 的域中（GlobalBase 与插件打开的窗口以此名找域）。页面地址给出任务、时期、
    /// 数据范围与单位（TaskId、Period、DataLinks、EntityKey）时，每次请求都由单位选择器选定它们：
    /// 工作室初始化并接入登记给 IPluggableFormStudio 的插件，插件的工具项及其处理方法因而在每次
    /// 请求中都在，工具项的单击（工具条模型的命令）到达其处理方法。
    /// </summary>
    [UsingModels(typeof(GlobalBase), typeof(ToolbarBase), typeof(EntitySelectorBase), typeof(FormSelectorBase), typeof(InformationViewerBase), typeof(GridFormEditorBase))]
    public class DataInputStudio : global::Portal.API.Module
    {
        public const string ParamName_EntityKey = "EntityKey";

        public DataInputStudio()
        {
            ID = "DataInput";
        }

        protected override string DefaultDomainId
        {
            get { return "DataInput"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string taskId = Request.QueryString[DataInputPlugins.ParamName_TaskId];
            // A missing or empty TaskId skips the selection, even when the other parameters are
            // present.
            if (string.IsNullOrEmpty(taskId)) return;
            var selector = Domain.FindModel<EntitySelectorBase>();
            // Convert.ToInt32 throws FormatException when TaskId is not numeric.
            selector.Provider.TaskId = Convert.ToInt32(taskId);
            selector.Provider.Period = Request.QueryString[DataInputPlugins.ParamName_Period];
            selector.Provider.DataAreaCode = Request.QueryString[DataInputPlugins.ParamName_DataAreaCode];
            selector.Provider.EntityKeys = Request.QueryString[ParamName_EntityKey];
            // The same EntityKey value fills both EntityKeys and NewEntityId.
            selector.Provider.NewEntityId = Request.QueryString[ParamName_EntityKey];
            // Called last, after all five provider values are set.
            selector.Select();
        }
    }
}
