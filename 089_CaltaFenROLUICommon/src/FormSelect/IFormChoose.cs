using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// 表格选择结果获取方式
    /// </summary>
    public enum FormChooseGetResultMode : byte
    {
        /// <summary>
        /// Starts at 1, so a zero default is not a valid mode.
        /// </summary>
        BySendMessage = 1,
        ByDomainUserState = 2,
        /// <summary>
        /// Client names: the value FormModel.PopForm uses.
        /// </summary>
        ClientNames = 3,
        /// <summary>
        /// Multi windows: the value EntryModel.OnTaskSelected uses.
        /// </summary>
        MultiWindows = 4,
    }

    /// <summary>
    /// 表格选择
    /// </summary>
    public interface IFormChoose
    {
        /// <summary>
        /// Form lookup for the form picker, by group and by task. The task and context come from
        /// FormChooseParam.
        /// </summary>
        IList<FormDefine> GetAllFormDefines();

        IList<FormDefine> GetFormDefinesByGroup(int groupId);

        IList<FormGroup> GetFormGroupByGroup(int groupId);

        IFormChooseParam FormChooseParam { get; set; }

        /// <summary>
        /// Gives the form group of the current task.
        /// </summary>
        FormGroup GetFormTaskGroup();

        IList<FormGroup> GetAllRootFormGroupInTask(int taskId);
    }
}
