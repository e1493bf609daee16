/*
 * Supplies a form chooser with the forms and form groups of one task for data import. Forms come
 * either from a comma-separated formCode entry in the chooser domain's UserState or, when that is
 * absent, from the task's full form list. The group and batch queries instead go through
 * DataCheckRunTimeAuthority with the domain string in _domainParam, and then drop every code that
 * GetFilterForms returns. A group is returned only if at least one of its forms survives that
 * filter. FormChooseParam must be set before any member that reads TaskId or RolContext, because
 * neither is kept anywhere else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Common.Tree;
using CaltaFen.ROL.BLL.FinalAccountsAudit;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
    /// <summary>
    /// 通用导入使用的表单接收实例
    /// </summary>
    public class DataImportFormChooseImpl : IFormChoose
    {
        #region 实现值确定的表单选择界面的方法
        /// <summary>
        /// Reads through to FormChooseParam on each access, so it fails until that property has
        /// been assigned.
        /// </summary>
        private int TaskId
        {
            get
            {
                return FormChooseParam.TaskId;
            }
        }

        public IList<FormDefine> GetAllFormDefines()
        {
            string forms = "";
            var iList = new List<FormDefine>();
            // A present, non-null formCode entry selects an explicit list of forms; a missing key
            // or a null value falls back to every form of the task.
            if ((FormChooseParam.FormChooseDomain.UserState as Dictionary<string, object>).ContainsKey("formCode")
                && (FormChooseParam.FormChooseDomain.UserState as Dictionary<string, object>)["formCode"] != null)
            {
                forms = (FormChooseParam.FormChooseDomain.UserState as Dictionary<string, object>)["formCode"].ToString();
                IRunTimeViewController iRunTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // For formCode "A01,B02" the task is queried for "A01" and then "B02". Codes with
                // no match are skipped, the result keeps the list order, a repeated code adds its
                // form twice, and surrounding spaces are not trimmed.
                var codes = forms.Split(',');
                for (int i = 0; i < codes.Length; i++)
                {
                    var code = codes[i];
                    FormDefine define = iRunTimeViewController.QueryFormByCodeInTask(FormChooseParam.TaskId, code);
                    if (define != null)
                    {
                        iList.Add(define);
                    }
                }
            }
            else
            {
                // Unlike the group and batch methods, this fallback applies no authority domain
                // and no GetFilterForms exclusion.
                IRunTimeViewController iRunTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                iList = iRunTimeViewController.QueryAllFormDefinesByTask(TaskId).ToList();
            }
            return iList;
        }

        /// <summary>
        /// Returns the group's forms visible under _domainParam, minus any whose code
        /// GetFilterForms lists. The filter list is rebuilt on every call, and that rebuild
        /// includes the table scan in GetFmdmCode.
        /// </summary>
        public IList<FormDefine> GetFormDefinesByGroup(int groupId)
        {
            List<FormDefine> iList = new List<FormDefine>();
            IList<FormDefine> fullList = DataCheckRunTimeAuthority.GetAllFormDefinesInGroup(groupId, FormChooseParam.RolContext, this._domainParam);
            List<string> formCodes = GetFilterForms(TaskId, FormChooseParam.RolContext);
            foreach (FormDefine form in fullList)
            {
                if (!formCodes.Contains(form.Code))
                {
                    iList.Add(form);
                }
            }
            return iList;
        }
        /// <summary>
        /// Filters the same way as GetFormDefinesByGroup, but over all batch forms of the given
        /// task and context rather than those taken from FormChooseParam.
        /// </summary>
        public IList<FormDefine> GetAllFormDefines(int taskID, IContext rolContext)
        {
            List<FormDefine> iList = new List<FormDefine>();
            IList<FormDefine> fullList = DataCheckRunTimeAuthority.GetAllBatchFormDefines(taskID, rolContext, this._domainParam);
            List<string> formCodes = GetFilterForms(taskID, rolContext);
            foreach (FormDefine form in fullList)
            {
                if (!formCodes.Contains(form.Code))
                {
                    iList.Add(form);
                }
            }
            return iList;
        }

        /// <summary>
        /// Collects the codes to hide, in this order: the AuditForms list, the CommonHideForms
        /// list, then at most one code from GetFmdmCode. Codes may repeat, since callers only test
        /// membership.
        /// </summary>
        public List<string> GetFilterForms(int taskID, IContext rolContext)
        {
            List<string> ret = new List<string>();
            //审核公式中表单
            var audits = FinalAccountsParasHelper.GetInstace().FormInfos;
            if (audits != null && audits.ContainsKey("AuditForms") && audits["AuditForms"].Count > 0)
            {
                ret.AddRange(audits["AuditForms"]);
            }
            var hs = FinalAccountsParasHelper.GetInstace().HideForms;
            if (hs != null && hs.ContainsKey("CommonHideForms") && hs["CommonHideForms"].Count > 0)
            {
                ret.AddRange(hs["CommonHideForms"]);
            }
            string fmdmCode = GetFmdmCode(taskID, rolContext);
            if (!string.IsNullOrEmpty(fmdmCode))
                ret.Add(fmdmCode);
            return ret;
        }

        /// <summary>
        /// Scans the forms in returned order, and each form's tables. It returns the first form
        /// that owns a table for which GetFieldName_Sq yields an empty string, or an empty string
        /// when no form does. Example: if F1 holds only period tables with named period fields and
        /// F2 holds a non-period table, the result is F2's code.
        /// </summary>
        private string GetFmdmCode(int taskID, IContext rolContext)
        {
            IList<FormDefine> fullList = DataCheckRunTimeAuthority.GetAllBatchFormDefines(taskID, rolContext, this._domainParam);
            string code = String.Empty;
            foreach (FormDefine form in fullList)
            {
                var tables = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController()
                    .QueryTableDefineByForm(form.ID).ToList();
                foreach (TableDefine define in tables)
                {
                    string field = GetFieldName_Sq(define.Code);
                    if (String.IsNullOrEmpty(field))
                    {
                        return form.Code;
                    }
                }
            }
            return code;
        }

        /// <summary>
        /// Returns an empty string for a table whose kind is not TbPeriod, and the period field's
        /// name otherwise. Any exception during the lookups yields "SQ", which is non-empty, so
        /// that table never selects its form in GetFmdmCode.
        /// </summary>
        private string GetFieldName_Sq(string tableCode)
        {
            try
            {
                var controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                TableDefine table = controller.QueryTableDefineByCode(tableCode);
                if (table.Kind != TableKind.TbPeriod)
                {
                    return String.Empty;
                }
                FieldDefine define = controller.QueryFieldDefine(table.PeriodFieldID);
                return define.FieldName;
            }
            catch (Exception e)
            {

                return "SQ";
            }
            
        }

        /// <summary>
        /// Keeps, in returned order, only the child groups for which GetFormDefinesByGroup leaves
        /// at least one form. A null or empty group list gives an empty list.
        /// </summary>
        public IList<FormGroup> GetFormGroupByGroup(int groupId)
        {
            IList<FormGroup> groups = DataCheckRunTimeAuthority.GetChildFormGroupInGroup(groupId, FormChooseParam.RolContext, this._domainParam);
            if (groups == null || groups.Count == 0)
            {
                return new List<FormGroup>(0);
            }
            List<FormGroup> formGroups = new List<FormGroup>(groups.Count);
            foreach (var group in groups)
            {
                IList<FormDefine> forms = GetFormDefinesByGroup(group.ID);
                if (forms == null || forms.Count == 0)
                {
                    continue;
                }
                formGroups.Add(group);
            }
            return formGroups;
        }

        public IFormChooseParam FormChooseParam
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Authority domain passed to every DataCheckRunTimeAuthority call in this class.
        /// </summary>
        private string _domainParam = "IntegrityCheck";


        public FormGroup GetFormTaskGroup()
        {
            return DataCheckRunTimeAuthority.GetFormTaskGroup(TaskId, FormChooseParam.RolContext, _domainParam);
        }
        
        /// <summary>
        /// Applies the same rule as GetFormGroupByGroup to the task's root groups. The taskId
        /// argument picks the groups, but the form filter inside still reads TaskId and RolContext
        /// from FormChooseParam.
        /// </summary>
        public IList<FormGroup> GetAllRootFormGroupInTask(int taskId)
        {
            IList<FormGroup> groups = DataCheckRunTimeAuthority.GetAllRootFormGroupByTask(taskId, FormChooseParam.RolContext, _domainParam);
            if (groups == null || groups.Count == 0)
            {
                return new List<FormGroup>(0);
            }
            List<FormGroup> formGroups = new List<FormGroup>(groups.Count);
            foreach (var group in groups)
            {
                IList<FormDefine> forms = GetFormDefinesByGroup(group.ID);
                if (forms == null || forms.Count == 0)
                {
                    continue;
                }
                formGroups.Add(group);
            }
            return formGroups;
        }
       
    }

}
