using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 进度管理授权参数
    /// </summary>
    public class ManageModeDefine : ParaDefine
    {
        /// <summary>
        /// 使用名称构造进度管理授权参数(ManageModeDefine)的实例
        /// </summary>
        /// <param name="paramName">授权参数名</param>
        /// <param name="paramType">授权参数数据类型</param>
        /// <param name="paramTitle">用于描述授权参数的文字,在界面显示</param>
        /// <example>ParaDefine para = new ManageModeDefine("ManageMode", ParaDataType.String, "管理模式");</example>
        /// <spec>request -> 8004010401</spec>
        /// <spec>request &amp; design &amp; review &amp; codecomplete -> 8003020501</spec>
        public ManageModeDefine(String paramName, ParaDataType paramType, String paramTitle)
        {
            this.ParamName = paramName;
            this.ParamType = paramType;
            this.ParamTitle = paramTitle;
            // The type tag is fixed per class, so every instance reports "ManageMode" whatever
            // name or title the caller passes.
            this.ParaDefineType = "ManageMode";
        }

        /// <summary>
        /// 实施人员,管理人员
        /// </summary>
        /// <param name="taskGrp">任务域</param>
        /// <param name="task">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文</param>
        /// <see cref="ScriptObjectDefine.GetScriptObjects" />
        /// <spec>request -> 8004010402</spec>
        /// <spec>request &amp; design &amp; review &amp; codecomplete -> 8003020502</spec>
        public override IEnumerable<ResultData> GetScriptObjects(String taskGrp, Int32 task, String period, IContext context)
        {
            // Two fixed choices are offered; the parameters are not read, so the list is the same
            // for every task, period and context.
            TreeItem trItem = new TreeItem();
            // Keys "0" and "1" are what gets stored as the parameter value, so their meaning must
            // stay stable once data exists.
            trItem.Key = "0";
            trItem.HasChildren = false;
            trItem.Title = "实施人员";
            trItem.ImgClassName = String.Empty;
            yield return trItem;

            trItem = new TreeItem();
            trItem.Key = "1";
            trItem.HasChildren = false;
            trItem.Title = "管理人员";
            trItem.ImgClassName = String.Empty;
            yield return trItem;

            // The success marker is yielded last, after both items, so consumers see it only once
            // the list is complete.
            yield return DataItem.ON_SUCCESS;
        }
    }
}
