/*
 * Builds the group and form lists that a form-selection screen sends to the client, reading
 * definitions through runtime view controllers. The constructor stores the context, entity key,
 * period and area code, then pushes the authority option into a lazily created controller, so that
 * setting applies to every later query made through it. When both an entity key and a period are
 * set, the form lookups by group and by code keep only forms that the authority service reports as
 * writable for that entity. Each public method maps definitions into client info objects and
 * returns an array, which is empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Collections;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Portal.Modules.EntityTree;

namespace CaltaFen.ROL.Portal.Modules.Common
{
    namespace FormSelect
    {
        public class FormSelectHelper
        {
            internal static readonly string InitSelectedForms = "FormSelectInitSelectForms";
            public FormSelectHelper(IContext context, AuthorityOptions authorityOption, string entityKey, string period, string areaCode)
            {
                this.Context = context;
                // Context must already be set here, because this assignment reads FormGetter,
                // which creates its controller from Context on first access.
                this.AuthorityOption = authorityOption;
                this.EntityKey = entityKey;
                this.Period = period;
                this.AreaCode = areaCode;
            }
            private string EntityKey { get; set; }
            private string Period { get; set; }
            private string AreaCode { get; set; }
            private IContext Context { get; set; }

            #region --定义器与控制器--

            private IRunTimeViewCtlWithAuthority formGetter;

            /// <summary>
            /// The controller is created on first access and kept, so each call below uses the
            /// same instance.
            /// </summary>
            private IRunTimeViewCtlWithAuthority FormGetter
            {
                get
                {
                    if (formGetter == null) formGetter = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                    return formGetter;
                }
            }

            /// <summary>
            /// A fresh controller is fetched from the factory on each access, and unlike FormGetter
            /// it is never given the authority option.
            /// </summary>
            private IRunTimeViewController TaskGetter
            {
                get
                {
                    return CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                }
            }

            #endregion

            #region 客户端数据获取

            /// <summary>
            /// There is no getter; the value goes to FormGetter.Authority. FormGetter keeps its
            /// controller, so this setting is seen by later reads.
            /// </summary>
            private AuthorityOptions AuthorityOption { set { this.FormGetter.Authority = value; } }

            /// <summary>
            /// Returns the task's form groups in the order the controller gives them; when withRoot
            /// is true, a synthetic entry with ID -1 comes first, and that ID is the one
            /// GetAllFormsInGroup treats as all forms in the task.
            /// </summary>
            public Portal.Modules.Common.FormSelect.FormGroupClientInfo[] GetGroupsWithFormInTask(int taskId, bool withRoot)
            {
                var roots = FormGetter.GetFormGroupsByTask(taskId);
                var clientInfo = new List<FormGroupClientInfo>();

                if (withRoot)
                {
                    var root = new FormGroup();
                    var rootGroup = new FormGroupClientInfo();
                    rootGroup.ID = -1;
                    // A newly built FormGroup supplies the title if it has one; otherwise the
                    // fixed caption is used.
                    rootGroup.Title = root.Title ?? "所有报表";
                    clientInfo.Add(rootGroup);
                }

                foreach (var r in roots) {
                    var group = new FormGroupClientInfo();
                    group.ID = r.ID;
                    group.Title = r.Title;
                    clientInfo.Add(group);
                }

                return clientInfo.ToArray();

            }

            /// <summary>
            /// A groupId of -1 lists every form of the task through TaskGetter, and any other value
            /// lists the group's forms through the authority-bound FormGetter; both results then
            /// pass through the same writability filter.
            /// </summary>
            public Portal.Modules.Common.FormSelect.FormClientInfo[] GetAllFormsInGroup(int groupId, int taskId)
            {
                var forms = new List<FormClientInfo>();
                System.Collections.Generic.IList<CaltaFen.ROL.Definitions.FormDefine> formDefines;
                if (groupId == -1)
                {
                    formDefines = TaskGetter.QueryAllFormDefinesByTask(taskId);
                    // The filter runs only when both EntityKey and Period are non-empty; an empty
                    // AreaCode does not turn it off.
                    if (!(string.IsNullOrEmpty(EntityKey) || string.IsNullOrEmpty(Period)))
                    {
                        var newDefines = new List<FormDefine>();
                        foreach(var form in formDefines)
                        {
                            // A new authority helper is created for each form in the loop, so a
                            // task with 30 forms makes 30 helper requests.
                            var authHelper = CaltaFen.ROL.BLL.BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(taskId, Period, AreaCode, this.Context);
                            if (authHelper.IsFormCanWrite(EntityKey, form.ID)) newDefines.Add(form);
                        }
                        formDefines = newDefines;
                    }
                }
                else
                {
                    formDefines = FormGetter.GetAllFormsInGroup(groupId, true);
                    if (!(string.IsNullOrEmpty(EntityKey) || string.IsNullOrEmpty(Period)))
                    {
                        var newDefines = new List<FormDefine>();
                        foreach (var form in formDefines)
                        {
                            var authHelper = CaltaFen.ROL.BLL.BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(taskId, Period, AreaCode, this.Context);
                            if (authHelper.IsFormCanWrite(EntityKey, form.ID)) newDefines.Add(form);
                        }
                       formDefines = newDefines;
                    }
                }

                // This return is reached only when no filter ran and the lookup gave null, since
                // the filter loops always leave a list.
                if (formDefines == null) return forms.ToArray();
                
                foreach(var define in formDefines){
                    var form = new FormClientInfo();
                       form.Code = define.Code;
                       form.SerialNumber = define.SerialNumber;
                       form.SubTitle = define.SubTitle;
                       form.Title = define.Title;
                    forms.Add(form);
                }
                return forms.ToArray();

            }

            /// <summary>
            /// Ids are separated by semicolons, and entries that do not parse as integers are
            /// skipped: for example, "12;x;;7" queries 12 and then 7. Ids with no definition are
            /// dropped, and no writability check is made here.
            /// </summary>
            public Portal.Modules.Common.FormSelect.FormClientInfo[] GetSelectedFormsByIds(string ids)
            {
                var forms = new List<FormClientInfo>();
                var arrIds = ids.Split(';');
                foreach (var id in arrIds)
                {
                    var index = 0;
                    if (int.TryParse(id, out index))
                    {
                        var define = FormGetter.QueryFormById(int.Parse(id));
                        if(define != null){
                            var form = new FormClientInfo();
                            form.Code = define.Code;
                            form.SerialNumber = define.SerialNumber;
                            form.SubTitle = define.SubTitle;
                            form.Title = define.Title;
                            forms.Add(form);
                        }
                    }
                }
                return forms.ToArray();
            }

            /// <summary>
            /// Codes are separated by semicolons and are looked up within the given task, and the
            /// output keeps the input order. For "A;B", where B is not writable for the entity,
            /// only A is returned.
            /// </summary>
            public Portal.Modules.Common.FormSelect.FormClientInfo[] GetSelectedFormsByCodes(int task, string codes)
            {
                var forms = new List<FormClientInfo>();
                var arrCodes = codes.Split(';');
                foreach (var code in arrCodes)
                {
                    var define = FormGetter.QueryFormByCodeInTask(task, code);
                    // The authority check is made only for found definitions and only when both
                    // the entity key and the period are set; a failed check skips the code through
                    // continue.
                    if (define != null && !(string.IsNullOrEmpty(EntityKey) || string.IsNullOrEmpty(Period)))
                    {
                        var authHelper = CaltaFen.ROL.BLL.BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(task, Period, AreaCode, this.Context);
                        if (!authHelper.IsFormCanWrite(EntityKey, define.ID)) continue;
                    }
                    if (define != null)
                    {
                        var form = new FormClientInfo();
                        form.Code = define.Code;
                        form.SerialNumber = define.SerialNumber;
                        form.SubTitle = define.SubTitle;
                        form.Title = define.Title;
                        forms.Add(form);
                    }
                }
                return forms.ToArray();
            }
            #endregion


        }
    }
}
