/*
 * Supplies the form chooser with the forms and form groups of a task. They are read from
 * DataCheckRunTimeAuthority under the "PastDataQuery" domain, and any form whose formulas in the
 * current scheme are all commented out is dropped. Group queries keep a group only when its
 * filtered form list is non-empty, so checking each group costs one form query plus one formula
 * query per form. The scheme ID is read from the chooser domain's UserState key "Efdc_SchemeId";
 * if it is absent, any filtering call throws. FormChooseParam must be assigned before any query,
 * because each one reads its RolContext or TaskId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class EfdcFormChooseImpl : IFormChoose
    {
        /// <summary>
        /// Domain name passed with every DataCheckRunTimeAuthority call made here.
        /// </summary>
        string _domainParam = "PastDataQuery";
        /// <summary>
        /// Created once per instance by the field initializer; FilterFormDefine uses it to load the
        /// formulas of each form.
        /// </summary>
        IFormulaDefinitionsController _controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();

        #region IFormDefineProvider 成员

        public IList<FormDefine> GetAllFormDefines()
        {
            // FilterFormDefine returns an empty list for a null or empty list, so a task with no
            // batch forms yields no forms here.
            IList<FormDefine> formDefines = DataCheckRunTimeAuthority.GetAllBatchFormDefines(TaskId, FormChooseParam.RolContext, _domainParam);
            return FilterFormDefine(formDefines);
        }

        /// <summary>
        /// Also called once per group by GetFormGroupByGroup and GetAllRootFormGroupInTask, so the
        /// formula filtering below runs again for every group checked.
        /// </summary>
        public IList<FormDefine> GetFormDefinesByGroup(int groupId)
        {
            IList<FormDefine> formDefines = DataCheckRunTimeAuthority.GetAllFormDefinesInGroup(
                    groupId,FormChooseParam.RolContext, _domainParam);
            return FilterFormDefine(formDefines);
        }

        /// <summary>
        /// Returns the child groups of groupId that contain at least one usable form; it returns an
        /// empty list, not null, when there are no child groups.
        /// </summary>
        public IList<FormGroup> GetFormGroupByGroup(int groupId)
        {
            IList<FormGroup> formGrops = DataCheckRunTimeAuthority.GetChildFormGroupInGroup(groupId, FormChooseParam.RolContext, _domainParam);
            if (formGrops == null || formGrops.Count == 0)
            {
                return new List<FormGroup>(0);
            }

            List<FormGroup> result = new List<FormGroup>(formGrops.Count);
            foreach (FormGroup group in formGrops)
            {
                // Groups are kept only when at least one form survives the filter. If a group's
                // raw form list is empty, the filter returns an empty list and the group is skipped.
                IList<FormDefine> forms = GetFormDefinesByGroup(group.ID);
                if (forms != null && forms.Count != 0)
                {
                    result.Add(group);
                }
            }
            return result;
        }

        /// <summary>
        /// 表单选择参数，该对象是根据模式不同产生不同的处理，可以增加新模式实现相应的操作
        /// </summary>
        public IFormChooseParam FormChooseParam { get; set; }
        /// <summary>
        /// Reads through FormChooseParam, so the property must be set before any call.
        /// </summary>
        private int TaskId
        {
            get {
                   return FormChooseParam.TaskId;
            }
        }
        /// <summary>
        /// Re-read on every access, so FilterFormDefine looks up and converts the value once per
        /// form. Convert.ToInt32 turns a stored "12" into 12, while a non-numeric string throws
        /// FormatException.
        /// </summary>
        private int SchemeId
        {
            get
            {
                object val=null;
                if (!FormChooseParam.FormChooseDomain.UserState.TryGetValue("Efdc_SchemeId",out val))
                {
                    throw new System.ApplicationException("没有方案ID");
                }
                int schemeId=Convert.ToInt32(val);
                return schemeId;
            }
        }
        #endregion

        #region 获取任务、根目录表单组

        /// <summary>
        /// 获取任务核对组
        /// </summary>
        public FormGroup GetFormTaskGroup()
        {
            FormGroup formtaskgroup = DataCheckRunTimeAuthority.GetFormTaskGroup(TaskId, FormChooseParam.RolContext, _domainParam);
            return formtaskgroup;
        }

        /// <summary>
        /// 获得日常操作默认的数据采集根目录组
        /// </summary>
        public IList<FormGroup> GetAllRootFormGroupInTask(int taskId)
        {
            // Uses the taskId argument rather than the TaskId property, so callers may query a
            // task other than FormChooseParam.TaskId.
            IList<FormGroup> formGrops = DataCheckRunTimeAuthority.GetAllRootFormGroupByTask(taskId, FormChooseParam.RolContext, _domainParam);
            if (formGrops == null || formGrops.Count == 0)
            {
                return new List<FormGroup>(0);
            }

            List<FormGroup> result = new List<FormGroup>(formGrops.Count);
            foreach (FormGroup group in formGrops)
            {
                IList<FormDefine> forms = GetFormDefinesByGroup(group.ID);
                if (forms != null && forms.Count != 0)
                {
                    result.Add(group);
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// 过滤掉公式都是注释了的表单
        /// </summary>
        private IList<FormDefine> FilterFormDefine(IList<FormDefine> formDefines)
        {
            // Null or empty input gives a new empty list, so callers never get null back.
            if (formDefines == null || formDefines.Count == 0)
            {
                return new List<FormDefine>(0);
            }

            List<FormDefine> result = new List<FormDefine>(formDefines.Count);
            foreach (FormDefine formDefine in formDefines)
            {
                // One formula query per form, made against the scheme taken from UserState.
                var formulas = _controller.GetAllFormulasInForm(SchemeId, formDefine.ID);

                if (!AllFormulaCannotUse(formulas))
                {
                    result.Add(formDefine);
                }
            }
            return result;
        }
        /// <summary>
        /// 表单中全是注释了的公式
        /// </summary>
        /// <returns>true</returns>
        public static bool AllFormulaCannotUse(ICollection<FormulaDefine> formulaDefines)
        {
            if (formulaDefines == null || formulaDefines.Count == 0)
            {
                return true;
            }

            foreach (FormulaDefine formulaDefine in formulaDefines)
            {
                if (!formulaDefine.Expression.StartsWith("//"))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
