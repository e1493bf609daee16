/*
 * Provider state for the form selector: current and previous form codes, a group code, per-form
 * display dictionaries, generated group and form HTML, multi-dimension settings and tab visibility
 * flags.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.BLL.MultiDimInput;
namespace CaltaFen.ROL.UI.DataInput.FormSelector
{
	[ModelProvider(typeof(FormSelectorProvider))]
    public interface IFormSelectorProvider {
        /// <summary>
        /// The script getter returns Code while the script setter assigns _Code, so both attributes
        /// must be changed together if the script field is renamed.
        /// </summary>
        [ModelScriptGetter("return this.Code;")]
        [ModelScriptSetter("this._Code = value;")]
        int Code { get; set; }

        /// <summary>
        /// Only a getter is declared, so OldCode cannot be assigned through this interface.
        /// </summary>
        int OldCode { get; }

        [ModelScriptSetter("this._GroupCode = value;")]
        [ModelScriptGetter("return this.GroupCode;")]
        int GroupCode { get; set; }

        /// <summary>
        /// 标题前面增加化
        /// </summary>
        Dictionary<string, object> TitlePrefix { set; }

        Dictionary<string, object> TitleSuffix { set; }

        Dictionary<string, object> FontColor { set; }


        Dictionary<string, object> BackgroundColor { set; }

        Dictionary<string, object> FormHidden { get; set; }

        Dictionary<string, object> GroupHidden { set; }

        /// <summary>
        /// 内置表单的
        /// </summary>
        FormGroupItem[] FormGroups { set; }

        /// <summary>
        /// 生成的表单组HTML
        /// </summary>
        String GroupsHTML { set; }
        /// <summary>
        /// 生成的表单HTML
        /// </summary>
        String FormsHTML { set; }


        FormGroupItem ToDoWorksGroup { set; }


        Dictionary<string, bool> IsEmptyForm { get; set; }

        /// <summary>
        /// The script setter calls onSetGroupTabsShow only when the value is true, so assigning
        /// false makes no script call; the three tab flags below follow the same pattern.
        /// </summary>
        [ModelScriptSetter("if (value) this.onSetGroupTabsShow(value);")]
        bool GroupTabsShow { get; set; }

        [ModelScriptSetter("if (value) this.onSetGroupTabsHide(value);")]
        bool GroupTabsHide { get; set; }

        [ModelScriptSetter("if (value) this.onSetFormTabsShow(value);")]
        bool FormTabsShow { get; set; }

        [ModelScriptSetter("if (value) this.onSetFormTabsHide(value);")]
        bool FormTabsHide { get; set; }

        List<MultiDimItem> MultiDimSet { get; set; }

        bool IsCurFormReadOnly { get; set; }
    }
}
