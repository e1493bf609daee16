/*
 * Data holder for the form picker. MutilSelectFormModel reads the task, selected group, entity,
 * period, area, authority option and selected codes from it, and writes State, FormGroups,
 * FormInfos and SelectedFormInfos back.
 */
using CaltaFen.ROL.Portal.Modules.Common.FormSelect;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    public class MultiSelectFormProvider : IMultiSelectFormProvider
    {
        public int TaskId { get; set; }

        public string State { get; set; }

        public int SelectedFormGroupId { get; set; }

        public string EntityKey { get; set; }

        public string Period { get; set; }

        public string AreaCode { get; set; }

        public FormClientInfo[] FormInfos { get; set; }

        public FormGroupClientInfo[] FormGroups { get; set; }

        public FormClientInfo[] SelectedFormInfos { get; set; }

        /// <summary>
        /// Code string that the model passes to GetSelectedFormsByCodes when it resolves selected
        /// forms.
        /// </summary>
        public string SelectedForm { get; set; }

        public int RefType { get; set; } //（1：全部，2：过滤，3：权限）
        public int AuthorityOption { get; set; } //根据不同的AuthorityOption 使用不同的权限过滤
    }
}
