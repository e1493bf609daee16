using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;


namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 任务情况授权参数
    /// </summary>
    public class DefaultTaskDefine : ParaDefine
    {
        /// <summary>
        /// 使用名称构造任务情况授权参数(DefaultTaskDefine)的实例
        /// </summary>
        /// <param name="paramName">授权参数名</param>
        /// <param name="paramType">授权参数数据类型</param>
        /// <param name="paramTitle">用于描述授权参数的文字,在界面显示</param>
        /// <example>ParaDefine para = new DefaultTaskDefine("DefaultTask", ParaDataType.String, "默认任务");</example>
        /// <spec>request -> 8004010405</spec>
        /// <spec>request &amp; design &amp; review &amp; codecomplete -> 8003020505</spec>
        public DefaultTaskDefine(String paramName, ParaDataType paramType, String paramTitle)
        {
            this.ParamName = paramName;
            this.ParamType = paramType;
            this.ParamTitle = paramTitle;
            // The type tag is fixed per class, so every instance reports "DefaultTask" whatever
            // name or title the caller passes.
            this.ParaDefineType = "DefaultTask";
        }

        /// <summary>
        /// 选择的任务
        /// </summary>
        /// <param name="taskGrp">任务域</param>
        /// <param name="task">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文</param>
        /// <see cref="ScriptObjectDefine.GetScriptObjects" />
        /// <spec>request -> 8004010406</spec>
        /// <spec>request &amp; design &amp; review &amp; codecomplete -> 8003020506</spec>
        public override IEnumerable<ResultData> GetScriptObjects(String taskGrp, Int32 task, String period, IContext context)
        {
            // Only the context is used; taskGrp, task and period do not narrow the list, so every
            // task definition is offered.
            IRunTimeViewCtlWithAuthority rto = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            List<TaskDefine> taskTypes = rto.GetAllTaskDefines();
            foreach (TaskDefine tmpTask in taskTypes)
            {
                TreeItem trItem = new TreeItem();
                // The task ID as text is the stored parameter value, and the title is only the
                // label shown.
                trItem.Key = tmpTask.ID.ToString();
                trItem.HasChildren = false;
                trItem.Title = tmpTask.Title;
                trItem.ImgClassName = String.Empty;
                yield return trItem;
            }
            // Because this is an iterator, the data access runs when enumeration starts, and an
            // exception there stops the list before the success marker is yielded.
            yield return DataItem.ON_SUCCESS;
        }
    }
}
