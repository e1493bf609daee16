/*
 * Works out which forms and form groups a client screen may load for a task, based on the screen's
 * domain id. GetFormConditionByDomains maps the domain id to a FormConditions value: the authority
 * level for the runtime view controller, the form types to exclude, and whether to put a formula
 * pseudo form first. Each string overload resolves that value and passes it to a FormConditions
 * overload. These query a new IRunTimeViewCtlWithAuthority with the authority set, drop the
 * excluded form types, and keep only the groups that still hold a form. The ID and title helpers
 * flatten the batch form list into parallel collections.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.Public
{
    /// <summary>
    /// 决定窗体加载时的具体权限
    /// </summary>
    public class FormConditions
    {
        /// <summary>
        /// 加载的表单是只读表单还是可写表单
        /// </summary>
        public AuthorityOptions AuthorityOptions;
        /// <summary>
        /// 加载的表单种类
        /// </summary>
        public Dictionary<FormType,bool> IsFilterFormType;
        /// <summary>
        /// 是否加载“表间公式的“假列表项
        /// </summary>
        public bool IsContainFormEx;
    }
    /// <summary>
    /// In FormConditions.IsFilterFormType, a true value removes forms of that type, while false or
    /// a missing key keeps them; IsContainFormEx asks for the formula pseudo form to be put first.
    /// </summary>
    public class DataCheckRunTimeAuthority
    {
        /// <summary>
        /// Order matters: type filtering runs before the pseudo form is inserted, so the pseudo
        /// form is never filtered out and always sits at index 0.
        /// </summary>
        public static IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext, FormConditions conditions)
        {

            // Passing AuthorityOptions selects the private overload, which runs the task query
            // unfiltered.
            IList<FormDefine> sourFormDefine = GetAllBatchFormDefines(taskId, rolContext, conditions.AuthorityOptions);
            sourFormDefine = FilterFormDefinesByCondition(sourFormDefine, conditions);
            sourFormDefine = ContainFmlFormsByCondition(sourFormDefine, conditions, taskId, rolContext);
            return sourFormDefine;

        }
        /// <summary>
        /// Child groups are fetched under the domain's authority. FilterFormGroupByCondition then
        /// keeps only those groups that still yield forms under the same conditions.
        /// </summary>
        public static IList<FormGroup> GetChildFormGroupInGroup(int formGroupId, IContext rolContext, FormConditions conditions)
        {

            IRunTimeViewCtlWithAuthority runTimeAuthority = GetRunTimeViewCtrWithAuthority(rolContext, conditions.AuthorityOptions);
            IList<FormGroup> sourGroups=runTimeAuthority.GetChildFormGroups(formGroupId);

            return FilterFormGroupByCondition(sourGroups,conditions,rolContext);
        }
        public static IList<FormGroup> GetAllRootFormGroupByTask(int taskId, IContext rolContext, FormConditions conditions)
        {

            IRunTimeViewCtlWithAuthority runTimeAuthority = GetRunTimeViewCtrWithAuthority(rolContext, conditions.AuthorityOptions);
            IList<FormGroup> sourGroups = runTimeAuthority.GetAllRootFormGroupsByTask(taskId);
            if (sourGroups == null || sourGroups.Count == 0)
            {
                return new List<FormGroup>(0);
            }
            return FilterFormGroupByCondition(sourGroups, conditions,rolContext);
        }
        public static IList<FormDefine> GetAllFormDefinesInGroup(int formGroupId, IContext rolContext, FormConditions conditions)
        {

            IRunTimeViewCtlWithAuthority runTimeAuthority = GetRunTimeViewCtrWithAuthority(rolContext, conditions.AuthorityOptions);
            // The result is filtered by type but never gets the formula pseudo form, unlike the
            // batch list.
            IList<FormDefine> sourFormDefine = runTimeAuthority.GetAllFormsInGroup(formGroupId, true);
            sourFormDefine = FilterFormDefinesByCondition(sourFormDefine, conditions);
            return sourFormDefine;

        }

        #region 根据domainId 找出相应的权限
        /// <summary>
        /// 此方法仅供内部系统使用不推荐三方调用。
        /// </summary>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static FormConditions GetFormConditionByDomains(string domainId)
        {
            // Defaults used unless a case changes them: ReadAndSubmit authority, only FreeForm
            // excluded, FixedForm missing from the map and so kept, and no pseudo form.
            AuthorityOptions optionsType=AuthorityOptions.ReadAndSubmit;
            Dictionary<FormType, bool> filterformType=new Dictionary<FormType, bool>(5);
            filterformType[FormType.ASIData]=false;
            filterformType[FormType.FreeForm] = true;
            filterformType[FormType.SimpleForm] = false;
            filterformType[FormType.FloatForm] = false;
            bool containFormEx=false;
            // Example: Client_Export gives ReadAndSubmit and excludes ASIData, FixedForm and
            // FreeForm, leaving SimpleForm and FloatForm. Attachments_Wizard excludes FloatForm,
            // SimpleForm, FixedForm and FreeForm but keeps ASIData. Only Client_DataCheck and
            // Client_DataCal turn on the pseudo form.
            switch (domainId)
            {
                case "Client_Default":
                    optionsType = AuthorityOptions.ReadAndSubmit;
                    break;
                case "Client_DataCheck":
                    optionsType = AuthorityOptions.ReadAndSubmit;
                    containFormEx = true;
                    break;
                case "Client_DataCal":
                    optionsType = AuthorityOptions.OnlyRead;
                    containFormEx = true;
                    break;
                case "BatchDelete":
                    optionsType = AuthorityOptions.OnlyRead;
                    break;
                case "Client_BatchPrint":
                case "Client_Export":
                    optionsType = AuthorityOptions.ReadAndSubmit;
                    filterformType[FormType.ASIData] = true;
                    filterformType[FormType.FixedForm] = true;
                    break;
                case "Client_TaltalixUp":
                case "Client_TaltalixPopUp":
                    optionsType = AuthorityOptions.OnlyRead;
                    break;
                case "Client_AsiDown":
                    optionsType = AuthorityOptions.ReadAndSubmit;
                    filterformType[FormType.ASIData] = true;
                    filterformType[FormType.FixedForm] = true;
                    break;
                case "Client_AsiUp":
                    optionsType = AuthorityOptions.OnlyRead;
                    filterformType[FormType.ASIData] = true;
                    filterformType[FormType.FixedForm] = true;
                    break;
                case "Client_TaltalixPopUpLoad":
                case "Client_TaltalixUpLoad":
                    optionsType = AuthorityOptions.ReadAndSubmit;
                    break;
                case "Client_CwPickUp":
                    optionsType = AuthorityOptions.OnlyRead;
                    filterformType[FormType.ASIData] = true;
                    filterformType[FormType.FixedForm] = true;
                    break;
                case "DataInput":
                case "PastDataQuery":
                    optionsType = AuthorityOptions.OnlyRead;
                    filterformType[FormType.ASIData] = true;
                    filterformType[FormType.FixedForm] = true;
                    break;
                case "Client_UIWizard":
                    optionsType = AuthorityOptions.OnlyRead;
                    filterformType[FormType.ASIData] = true;
                    filterformType[FormType.FixedForm] = true;
                    break;
                case "Attachments_Wizard":
                    optionsType = AuthorityOptions.ReadAndSubmit;
                    filterformType[FormType.FloatForm] = true;
                    filterformType[FormType.SimpleForm] = true;
                    filterformType[FormType.ASIData] = false;
                    filterformType[FormType.FixedForm] = true;
                    filterformType[FormType.FreeForm] = true;
                    break;
                default:
                    // A null or unregistered domain id reaches this default, so every string
                    // overload throws ApplicationException for it.
                    throw new System.ApplicationException("此表单所在的Domain没有进行注册！");
            }
            FormConditions sourFormConditions=new FormConditions();
            sourFormConditions.AuthorityOptions = optionsType;
            sourFormConditions.IsContainFormEx = containFormEx;
            sourFormConditions.IsFilterFormType = filterformType;
            return sourFormConditions;
        }
        public static IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext, string domainId)
        {

            FormConditions sourFormConditions = GetFormConditionByDomains(domainId);

            return GetAllBatchFormDefines(taskId, rolContext, sourFormConditions);

        }

        /// <summary>
        /// Only the domain's authority level is used here; the type filter and the pseudo form do
        /// not apply to the task group.
        /// </summary>
        public static FormGroup GetFormTaskGroup(int taskId, IContext rolContext, string domainId)
        {
            FormConditions sourFormConditions = GetFormConditionByDomains(domainId);
            return GetFormTaskGroup(taskId, rolContext, sourFormConditions.AuthorityOptions);

        }
        public static IList<FormGroup> GetAllRootFormGroupByTask(int taskId, IContext rolContext, string domainId)
        {
            FormConditions sourFormConditions = GetFormConditionByDomains(domainId);
            return GetAllRootFormGroupByTask(taskId, rolContext, sourFormConditions);

        }

        public static IList<FormDefine> GetAllFormDefinesInGroup(int formGroupId, IContext rolContext, string domainId)
        {
            FormConditions sourFormConditions = GetFormConditionByDomains(domainId);
            return GetAllFormDefinesInGroup(formGroupId, rolContext, sourFormConditions);
        }

        public static IList<FormGroup> GetChildFormGroupInGroup(int formGroupId, IContext rolContext, string domainId)
        {
            FormConditions sourFormConditions = GetFormConditionByDomains(domainId);
            return GetChildFormGroupInGroup(formGroupId, rolContext, sourFormConditions);
        }

        /// <summary>
        /// The form is looked up under the domain's authority only, and the domain's type filter is
        /// not applied to the result.
        /// </summary>
        public static FormDefine QueryFormDefineById(int formId, IContext rolContext, string domainId)
        {
            FormConditions sourFormConditions = GetFormConditionByDomains(domainId);
            IRunTimeViewCtlWithAuthority runTimeAuthority = GetRunTimeViewCtrWithAuthority(rolContext, sourFormConditions.AuthorityOptions);
            return runTimeAuthority.QueryFormById(formId);
        }


        /// <summary>
        /// IDs keep the order of the batch list and are boxed as object. When the domain adds the
        /// pseudo form and the task check passes, ID 0 comes first.
        /// </summary>
        public static List<object> GetAllFormDefineIdLists(int taskId, IContext rolContext, string domainId)
        {
            IList<FormDefine> formDefines = GetAllBatchFormDefines(taskId, rolContext, domainId);
            if (formDefines == null || formDefines.Count == 0)
            {
                return new List<object>(0);
            }

            List<object> values = new List<object>(formDefines.Count);
            foreach (FormDefine formDefine in formDefines)
            {
                values.Add(formDefine.ID);
            }
            return values;
        }


        public static object[] GetAllFormDefineIdArray(int taskId, IContext rolContext, string domainId)
        {
            List<object> values = GetAllFormDefineIdLists(taskId, rolContext, domainId);
            if (values == null || values.Count == 0)
            {
                return new object[0];
            }
            return values.ToArray();
        }

        /// <summary>
        /// This is built from a separate query with the same arguments, so index i here matches
        /// index i from the ID helpers as long as the forms do not change between the calls.
        /// </summary>
        public static string[] GetAllFormDefineTitle(int taskId, IContext rolContext, string domainId)
        {
            IList<FormDefine> formDefines = GetAllBatchFormDefines(taskId, rolContext, domainId);
            if (formDefines == null || formDefines.Count == 0)
            {
                return new string[0];
            }

            string[] titles = new string[formDefines.Count];
            int count = 0;
            foreach (FormDefine formDefine in formDefines)
            {
                titles[count++] = formDefine.Title;
            }
            return titles;
        }
        #endregion
        /// <summary>
        /// A new controller is made for each call, and its Authority is set before any query, so
        /// each query runs at the requested level and callers never share a controller.
        /// </summary>
        private static IRunTimeViewCtlWithAuthority GetRunTimeViewCtrWithAuthority(IContext rolContext, AuthorityOptions options)
        {
            IRunTimeViewCtlWithAuthority runTimeAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            runTimeAuthority.Authority = options;
            return runTimeAuthority;
        }
        /// <summary>
        /// Gives the same result as GetRunTimeViewCtrWithAuthority followed by GetAllFormByTask:
        /// the controller's list with no type filter.
        /// </summary>
        private static IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext, AuthorityOptions options)
        {
            IRunTimeViewCtlWithAuthority runTimeAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            runTimeAuthority.Authority = options;
            return runTimeAuthority.GetAllFormByTask(taskId);
        }
        public static FormGroup GetFormTaskGroup(int taskId, IContext rolContext, AuthorityOptions options)
        {
            IRunTimeViewCtlWithAuthority runTimeAuthority = GetRunTimeViewCtrWithAuthority(rolContext, options);

            return runTimeAuthority.GetFormGroupByTask(taskId);
        }
        /// <summary>
        /// ReadAndSubmit maps to 0 and OnlyRead to 1 for DataAuthority.CanOperateTask, and any
        /// other option throws. The method returns null when the task check fails; otherwise it
        /// returns a new FormDefine with ID 0 and a fixed title standing for the formula entry.
        /// </summary>
        private static FormDefine GetFmlFormByAuthority(IContext rolContext, AuthorityOptions options, int taskId)
        {
            int grantInfo = 0;
            switch (options)
            {
                case AuthorityOptions.ReadAndSubmit:
                    grantInfo = 0;
                    break;
                case AuthorityOptions.OnlyRead:
                    grantInfo = 1;
                    break;
                default:
                    throw new System.Exception("此处表单只存在只读和只写权限");

            }
            if (!DataAuthority.CanOperateTask(rolContext, taskId, grantInfo))
            {
                return null;
            }
            FormDefine fmlFormDefine = new FormDefine();
            fmlFormDefine.ID = 0;
            fmlFormDefine.Title = "---表间公式---";
            return fmlFormDefine;
        }
        /// <summary>
        /// Keeps every form whose type differs from type and returns a new list, leaving the input
        /// unchanged.
        /// </summary>
        private static List<FormDefine> FilterFormType(FormType type, IList<FormDefine> sourFormDefines)
        {
            if (sourFormDefines == null || sourFormDefines.Count == 0)
            {
                return new List<FormDefine>(0);
            }
            List<FormDefine> filterFormDefine = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine sourFormDefine in sourFormDefines)
            {
                if (sourFormDefine.FormType != type)
                {
                    filterFormDefine.Add(sourFormDefine);
                }
            }
            return filterFormDefine;
        }
        /// <summary>
        /// This filter and the next two each drop one fixed type (FreeForm here, FixedForm and
        /// ASIData below) in the same way FilterFormType does; null or empty input gives a new
        /// empty list.
        /// </summary>
        private static List<FormDefine> FilterAnalysisFormdefine(IList<FormDefine> sourFormDefines)
        {
            if (sourFormDefines == null || sourFormDefines.Count == 0)
            {
                return new List<FormDefine>();
            }
            List<FormDefine> filterFormDefine = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine sourFormDefine in sourFormDefines)
            {
                if (sourFormDefine.FormType != FormType.FreeForm)
                {
                    filterFormDefine.Add(sourFormDefine);
                }
            }
            return filterFormDefine;
        }
        private static List<FormDefine> FilterTxtInfoFormDefine(IList<FormDefine> sourFormDefines)
        {
            if (sourFormDefines == null || sourFormDefines.Count == 0)
            {
                return new List<FormDefine>();
            }
            List<FormDefine> filterFormDefine = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine sourFormDefine in sourFormDefines)
            {
                if (sourFormDefine.FormType != FormType.FixedForm)
                {
                    filterFormDefine.Add(sourFormDefine);
                }
            }
            return filterFormDefine;
        }
        private static List<FormDefine> FilterAttachFormDefine(IList<FormDefine> sourFormDefines)
        {
            if (sourFormDefines == null || sourFormDefines.Count == 0)
            {
                return new List<FormDefine>();
            }
            List<FormDefine> filterFormDefine = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine sourFormDefine in sourFormDefines)
            {
                if (sourFormDefine.FormType != FormType.ASIData)
                {
                    filterFormDefine.Add(sourFormDefine);
                }
            }
            return filterFormDefine;
        }
        /// <summary>
        /// The input is copied first. Then, for every declared FormType marked true, the list is
        /// replaced by a filtered copy. With FreeForm and ASIData marked, two passes remove both
        /// kinds and the caller's list is left as it was.
        /// </summary>
        private static IList<FormDefine> FilterFormDefinesByCondition(IList<FormDefine> sourFormDefines, FormConditions conditions)
        {
            if (sourFormDefines == null || sourFormDefines.Count == 0)
            {
                return new List<FormDefine>(0);
            }
            List<FormDefine> targetFormDefines = new List<FormDefine>(sourFormDefines.Count);
            targetFormDefines.AddRange(sourFormDefines);
            string[] names = Enum.GetNames(typeof(FormType));
            FormType currFormtype;
            foreach (string name in names)
            {
                // Parsing the names from Enum.GetNames gives each declared value; the ContainsKey
                // test leaves in any type that has no map entry.
                currFormtype = (FormType)Enum.Parse(typeof(FormType), name);
                if (conditions.IsFilterFormType.ContainsKey(currFormtype) && conditions.IsFilterFormType[currFormtype])
                {
                    targetFormDefines = FilterFormType(currFormtype, targetFormDefines);
                }
            }
            return targetFormDefines;
        }
        /// <summary>
        /// Each group costs one GetAllFormDefinesInGroup query under the same conditions, and a
        /// group is kept only when at least one form survives the type filter.
        /// </summary>
        private static List<FormGroup> FilterFormGroupByCondition(IList<FormGroup> sourFormGroups, FormConditions conditions, IContext rolContext)
        {
            if (sourFormGroups == null || sourFormGroups.Count == 0)
            {
                return new List<FormGroup>(0);
            }
            List<FormGroup> filterFormDefine = new List<FormGroup>(sourFormGroups.Count);
            IList<FormDefine> sourFormDefines;
            foreach (FormGroup sourFormDefine in sourFormGroups)
            {
                sourFormDefines = GetAllFormDefinesInGroup(sourFormDefine.ID, rolContext, conditions);
                if (sourFormDefines != null && sourFormDefines.Count != 0)
                {
                    filterFormDefine.Add(sourFormDefine);
                }
            }
            return filterFormDefine;
        }
        /// <summary>
        /// Inserting at index 0 changes the list it is given. Callers pass the new list from
        /// FilterFormDefinesByCondition, not the controller's own list. A null list is replaced
        /// only when the pseudo form is requested.
        /// </summary>
        private static IList<FormDefine> ContainFmlFormsByCondition(IList<FormDefine> sourFormDefines, FormConditions conditions, int taskId, IContext rolContext)
        {
            if (conditions.IsContainFormEx)
            {
                FormDefine fml = GetFmlFormByAuthority(rolContext, conditions.AuthorityOptions, taskId);
                if (sourFormDefines == null)
                {
                    sourFormDefines = new List<FormDefine>(1);
                }
                if (fml != null)
                {
                    sourFormDefines.Insert(0, fml);
                }

            }
            return sourFormDefines;
        }
    }
}
