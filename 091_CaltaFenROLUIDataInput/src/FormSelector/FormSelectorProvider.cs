/*
 * Holds form selector state as plain settable properties with no logic of its own. It covers form
 * and group codes, per-key display dictionaries, the group list with generated HTML, tab-style
 * display switches, the multi-dimension selection and the current form's read-only flag. Callers
 * fill and read it; nothing here checks or links the values.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BLL.MultiDimInput;

namespace CaltaFen.ROL.UI.DataInput.FormSelector {
    public class FormSelectorProvider : IFormSelectorProvider
    {
        public int Code { get; set; }
        public int OldCode { get; set; }
        public int GroupCode { get; set; }
        /// <summary>
        /// Each dictionary is null until a caller assigns one, so readers must check before
        /// indexing, and values are untyped objects that need a cast.
        /// </summary>
        public Dictionary<string, object> TitlePrefix { get; set; }
        public Dictionary<string, object> TitleSuffix { get; set; }
        public Dictionary<string, object> FontColor { get; set; }
        public Dictionary<string, object> BackgroundColor { get; set; }
        public Dictionary<string, object> FormHidden { get; set; }
        public Dictionary<string, object> GroupHidden { get; set; }
        /// <summary>
        /// Unlike the dictionaries above it, this one stores bool values directly.
        /// </summary>
        public Dictionary<string, bool> IsEmptyForm { get; set; }
        public FormGroupItem[] FormGroups { get; set; }
        //页面上的表显示html
        public string FormsHTML { get; set; }
        //页面上的表组显示html
        public string GroupsHTML { get; set; }
        //待办工作相关表组
        public FormGroupItem ToDoWorksGroup { get; set; }
        //在表组标签页样式下有效性，表组中是否显示所有有效表
        public bool GroupTabsShow { get; set; }
        //在表组标签页样式下有效性，表组中是否隐藏所有只读表
        public bool GroupTabsHide { get; set; }
        //在表标签页样式下有效性，在目录树中是否显示所有有效表
        public bool FormTabsShow { get; set; }
        //在表标签页样式下有效性，在目录树中是否显示隐藏只读表
        public bool FormTabsHide { get; set; }
        //多维选择最终结果
        public List<MultiDimItem> MultiDimSet { get; set; }
        //当前表是否处于只读状态
        public bool IsCurFormReadOnly { get; set; }
    }
}
