using System;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    /// <summary>
    /// _WebFormEditor的Model接口
    /// </summary>
    [ModelProvider(typeof(FieldTableShowFormProvider))]
    public interface IFieldTableShowFormProvider : IWebFormProvider {
        /// <summary>
        /// 内容显示
        /// </summary>
        string selShowContext { get; }

        /// <summary>
        /// 描述方式
        /// </summary>
        string selDesStyle { get; }

        /// <summary>
        /// 调整单元格任务标签对应的任务选择下拉框是否显示
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetShowTaskSelect(value);")]
        Boolean ShowTaskSelect { set; }

        /// <summary>
        /// 调整单元格任务选择下拉框选项
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetTaskOptions(value);")]
        String[] TaskOptions { set; }

    }
}
