/*
 * Declares the two contracts of a multi-select form picker. The provider interface is bound to
 * MultiSelectFormProvider by its attribute and carries the task, period, entity, area and
 * form-group state, along with the available and selected forms. The model interface offers four
 * parameterless operations that load, reload, collect and submit that state. Properties without a
 * getter, such as FormInfos and RefType, only push values outward.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Portal.API;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Providers;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.MultiChoiceTree.Model;
using CaltaFen.ROL.UI.Common.Tree;
using CaltaFen.ROL.UI.Common.Tree.Model;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    [ModelProvider(typeof(MultiSelectFormProvider))]
    public interface IMultiSelectFormProvider
    {
        int TaskId { get; set; }
        /// <summary>
        /// The attached script calls jAlert only when the value is truthy, so setting null or an
        /// empty string shows nothing.
        /// </summary>
        [ModelScriptSetter(@"if(value) jAlert(value,'错误',null);")]
        string State { set; }
        int SelectedFormGroupId { get; set; }
        string EntityKey { get; set; }
        string Period { get; set; }
        string AreaCode { get; set; }
        FormClientInfo[] FormInfos { set; }
        FormGroupClientInfo[] FormGroups { get; set; }
        FormClientInfo[] SelectedFormInfos { get; set; }
        string SelectedForm { get; set; }
        int RefType { set; }
        int AuthorityOption { get; set; }
    }
    [Model]
    public interface IMutilSelectFormModel
    {
        void LoadData();
        void Submit();
        void ReloadForms();
        void GetSelected();
    }
}
