/*
 * Builds lists of form definitions and form groups for a task, limited to what the current context
 * may read or write and shaped by a named domain. GetFormConditionByDomains turns a domain string
 * into a FormConditions object holding an authority option, the form types to drop and two flags.
 * The string overloads then call the FormConditions overloads. Those fetch data through a fresh
 * IRunTimeViewCtlWithAuthority whose Authority comes from the conditions, drop forms by type, may
 * keep only forms with formulas in the scheme stored in the web session, and may prepend a
 * synthetic formula entry with ID 0. Group lookups keep only groups that still hold forms after
 * the same filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using System.Data.Common;
using System.Web;

namespace CaltaFen.ROL.ModelDefine.CheckCal {
    #region Delete ExcelExport relation Class

    /// <summary>
    /// 用于窗体中要根据条件对表单进行过滤或要根据向导来决定加上已有单元格的表头等功能
    /// 要加回调函数后才可
    /// </summary>
    public class FormConditions {

        /// <summary>
        /// 当要对窗体进行过滤
        /// </summary>
        public AuthorityOptions AuthorityOptions;

        /// <summary>
        /// 当要对窗体进行过滤
        /// </summary>
        public Dictionary<FormType, bool> IsFilterFormType;

           

        /// <summary>
        /// true - 生成包含公式编辑的表；false - 不包含；默认为：不包含
        /// </summary>
        public bool IsContainFormEx;

        /// <summary>
        /// 只包含财务公式表中有配置财务公式的表单,默认为false
        /// 
        /// </summary>
        public bool IsOnlyContainCwFmlForm;

    }








    /// <summary>
    /// 该类用于根据不同的Domain，来构建需要权限的各种数据
    /// </summary>
    public class DataCheckRunTimeAuthority {

        /// <summary>
        /// 获取某一批表任务下全部表单，数据库中的存储的Domain情况如下：
        /// Client_Default                      数据输入表达到校对整理平衡前 默认Domain
        /// Client_DataCheck                    数据校核用到Domain
        /// Client_DataCal                      数据整理平衡用到Domain
        /// Client_TaltalixUp, Client_TaltalixPopUp       设置指标集合
        /// Client_CwPickUp                     到处财务数据时候用的Domain
        /// Client_AsiUp, Client_AsiDown,       提取表间数据，和固定文本，xml
        /// Client_PrintInOther                 导出到其它批次时候使用的Domain
        /// Client_Export                       导出批次时候使用的Domain
        /// Client_BatchPrint                   导出为历史数据库操作时所的Domain
        /// BatchDelete                         批次数据删除用
        /// BatchEfdc                           采集端批量处理时候的Domain 包括采集端的固定文本、表间数据、财务数据提取
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public static IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext, FormConditions conditions) {
            // Overload resolution picks the private AuthorityOptions overload, which returns every
            // form of the task visible under that option. Type filtering and the formula entry are
            // applied after it, in that order.
            IList<FormDefine> formDefines = GetAllBatchFormDefines(taskId, rolContext, conditions.AuthorityOptions);

            // Type filtering and the financial-formula restriction run before the formula entry is
            // added, so they never remove the synthetic ID-0 entry. The result is a new List, so
            // the Insert done later works on it.
            formDefines = FilterFormDefinesByCondition(formDefines, conditions);

            // The list gains an extra first element only when IsContainFormEx is set and the task
            // permission check passes. For example, Client_DataCheck with three visible forms
            // returns four, and the first has ID 0.
            formDefines = ContainFmlFormsByCondition(formDefines, conditions,taskId, rolContext);

            return formDefines;
        }

        /// <summary>
        /// 通过表分组Id，获取次表分组下所有子表分组
        /// 如果该用户没有查看该表分组下任何表单字表分组的权限，则任何该组没有子表分组，返回的该表分组nt为空
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static IList<FormGroup> GetChildFormGroupInGroup(int formGroupId, IContext rolContext, FormConditions conditions) {
            IRunTimeViewCtlWithAuthority ctr = GetRunTimeViewCtrWithAuthority(rolContext, conditions.AuthorityOptions);

            // Child groups come back unfiltered. The group filter then runs one form query per
            // child, drops children left with no forms, and maps a null result to an empty list.
            IList<FormGroup> formGroups = ctr.GetChildFormGroups(formGroupId);

            return FilterFormGroupByCondition(formGroups, conditions, rolContext);
        }

        /// <summary>
        /// 获取表任务下【无上级的所属分组】；
        /// 可以理解为，从这出发可以查到任务下的所有表（不过要做权限的过滤）
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static IList<FormGroup> GetAllRootFormGroupByTask(int taskId, IContext rolContext, FormConditions conditions) {
            IRunTimeViewCtlWithAuthority ctr = GetRunTimeViewCtrWithAuthority(rolContext, conditions.AuthorityOptions);

            IList<FormGroup> formGroups = ctr.GetAllRootFormGroupsByTask(taskId);
            // A null or empty root list returns early as a new empty list, without calling the
            // group filter.
            if (formGroups == null || formGroups.Count == 0) {
                return new List<FormGroup>(0); 
            }

            // Keeps only root groups that still contain forms after type filtering. A root whose
            // forms are all analysis forms therefore disappears in any domain that drops Analysis.
            return FilterFormGroupByCondition(formGroups, conditions, rolContext);
        }

        /// <summary>
        /// 通过分组Id，获取该分组下锁管理的FormDefine；
        /// 同时过滤【无编辑权限的FormDefine】
        /// </summary>
        /// <param name="formGroupId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static IList<FormDefine> GetAllFormDefinesInGroup(int formGroupId, IContext rolContext, FormConditions conditions) {
            IRunTimeViewCtlWithAuthority ctr = GetRunTimeViewCtrWithAuthority(rolContext, conditions.AuthorityOptions);

            IList<FormDefine> formDefines = ctr.GetAllFormsInGroup(formGroupId, true);

            // Only type filtering and the financial-formula restriction apply here; unlike the
            // task-wide overload, no formula entry is prepended.
            formDefines = FilterFormDefinesByCondition(formDefines, conditions);

            return formDefines;
        }

        #region 开始各种参数获取的地方

        /// <summary>
        /// Set_Conditions
        /// 固定文本获取；
        /// </summary>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static FormConditions GetFormConditionByDomains(string domainId) {
            // Read is only the starting value; every case of the switch assigns its own option.
            AuthorityOptions authorityOption = AuthorityOptions.Read;

            // These are the starting values for every domain: analysis forms dropped, attachment,
            // fixed and float forms kept. FixedText gets no key here, and a type without a key is
            // never filtered, so fixed text forms stay unless a case sets that key.
            Dictionary<FormType, bool> filter = new Dictionary<FormType, bool>(5);
            filter[FormType.Attachment] = false;
            filter[FormType.Analysis] = true;
            filter[FormType.Fixed] = false;
            filter[FormType.Float] = false;

            bool isOnlyContainCwFmlForm = false;
            bool isContainFormEx = false;
            switch (domainId) {
                // BatchEfdc has no body and falls through to Client_Default, so both get read
                // access with the starting filter.
                case ("BatchEfdc"):

                case ("Client_Default"):
                    authorityOption = AuthorityOptions.Read;
                    break;
                // Client_DataCheck and Client_DataCal differ only in read versus write access.
                // Both set isContainFormEx, so their task-wide lists begin with the formula entry.
                case ("Client_DataCheck"):
                    authorityOption = AuthorityOptions.Read;
                    isContainFormEx = true;
                    break;
                case ("Client_DataCal"):
                    authorityOption = AuthorityOptions.Write;
                    isContainFormEx = true;
                    break;
                case ("BatchDelete"):
                    authorityOption = AuthorityOptions.Write;
                    break;
                // The three print and export domains share one body: read access, attachments and
                // fixed text dropped, and analysis forms kept even though the starting values drop
                // them.
                case ("Client_BatchPrint"): 

                case ("Client_Export"):

                case ("Client_PrintInOther"):
                    authorityOption = AuthorityOptions.Read;

                    filter[FormType.Attachment] = true;
                    filter[FormType.FixedText] = true;
                    filter[FormType.Analysis] = false;
                    break;

                // Both domains fall into one body that keeps the starting type filter.
                case ("Client_TaltalixUp"):

                case ("Client_TaltalixPopUp"):
                    authorityOption = AuthorityOptions.Write;
                    break;

                // Client_AsiDown and Client_AsiUp drop the same types and differ only in read
                // versus write access.
                case ("Client_AsiDown"):
                    authorityOption = AuthorityOptions.Read;
                    filter[FormType.Attachment] = true;
                    filter[FormType.FixedText] = true;
                    break;

                case ("Client_AsiUp"):
                    authorityOption = AuthorityOptions.Write;
                    filter[FormType.Attachment] = true;
                    filter[FormType.FixedText] = true;
                    break;

                // The *Load variants only need read access, while Client_TaltalixUp and Client_TaltalixPopUp
                // need write access.
                case ("Client_TaltalixPopUpLoad"):

                case ("Client_TaltalixUpLoad"):
                    authorityOption = AuthorityOptions.Read;
                    break;


                // Only this domain sets isOnlyContainCwFmlForm. Its form lists therefore depend on
                // the CwFmlSchemeId session value, and building them throws when that value is
                // missing.
                case ("Client_CwPickUp"):
                    authorityOption = AuthorityOptions.Write;
                    filter[FormType.Attachment] = true;
                    filter[FormType.FixedText] = true;
                    isOnlyContainCwFmlForm = true;


                    break;

                // DataInput and PastDataQuery share one body; Client_UIWizard below assigns the
                // same values.
                case ("DataInput"):
                case ("PastDataQuery"):
                    authorityOption = AuthorityOptions.Write;
                    filter[FormType.Attachment] = true;
                    filter[FormType.FixedText] = true;
                    break;
                case ("Client_UIWizard"):
                    authorityOption = AuthorityOptions.Write;
                    filter[FormType.Attachment] = true;
                    filter[FormType.FixedText] = true;
                    break;

                // Drops float, fixed, fixed text and analysis forms and keeps attachments, so only
                // attachment forms and any form type with no key in the dictionary remain.
                case ("Attachments_Wizard"):
                    authorityOption = AuthorityOptions.Read;
                    filter[FormType.Float] = true;
                    filter[FormType.Fixed] = true;
                    filter[FormType.Attachment] = false;
                    filter[FormType.FixedText] = true;
                    filter[FormType.Analysis] = true;
                    break;

                // Same values as the starting ones.
                case("AnalToStandingBook_Wizard"):
                    authorityOption = AuthorityOptions.Read;
                    break;

                // Drops fixed text forms along with analysis forms, under read access.
                case("IntegrityCheck"):
                    authorityOption = AuthorityOptions.Read;
                    filter[FormType.FixedText] = true;
                    filter[FormType.Analysis] = true;
                    break;

                // Any unregistered domain throws here, and so does null, because a switch on a
                // null string matches no case. Every string overload below lets this exception
                // propagate.
                default:
                    throw new ApplicationException("此表单所在的Domain：" + domainId + " 没有进行注册！");
            }

            // A new dictionary is built on each call, so changing one returned filter does not
            // affect any other caller.
            FormConditions conditions = new FormConditions() {
                AuthorityOptions = authorityOption,
                IsContainFormEx = isContainFormEx,
                IsFilterFormType = filter,
                IsOnlyContainCwFmlForm = isOnlyContainCwFmlForm
            };

            return conditions;
        }

        /// <summary>
        /// 获取所有的；
        /// 根据表任务和domainId；
        /// 获取有修写权限的【表单】；
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext, string domainId) {
            // An unknown domain throws here, before any data access.
            FormConditions conditions = GetFormConditionByDomains(domainId);

            return GetAllBatchFormDefines(taskId, rolContext, conditions);

        }

        /// <summary>
        /// 获取制定表任务Id的顶层任务组；
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static FormGroup GetFormTaskGroup(int taskId, IContext rolContext, string domainId) {
            FormConditions conditions = GetFormConditionByDomains(domainId);

            // Only the domain's authority option is used; type filters and flags don't apply to
            // the top-level group.
            return GetFormTaskGroup(taskId, rolContext, conditions.AuthorityOptions);
        }

        /// <summary>
        /// 根据表任务ID，获取所有有权限的表组
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static IList<FormGroup> GetAllRootFormGroupByTask(int taskId, IContext rolContext, string domainId) {
            FormConditions conditions = GetFormConditionByDomains(domainId);

            return GetAllRootFormGroupByTask(taskId, rolContext, conditions);
        }

        /// <summary>
        /// Converts the domain to conditions and defers to the FormConditions overload, which
        /// filters by type but never prepends the formula entry.
        /// </summary>
        public static IList<FormDefine> GetAllFormDefinesInGroup(int formGroupId, IContext rolContext, string domainId) {
            FormConditions conditions = GetFormConditionByDomains(domainId);
            
            return GetAllFormDefinesInGroup(formGroupId, rolContext, conditions);
        }

        /// <summary>
        /// Converts the domain to conditions; the FormConditions overload drops child groups left
        /// without forms.
        /// </summary>
        public static IList<FormGroup> GetChildFormGroupInGroup(int formGroupId, IContext rolContext, string domainId) {

            FormConditions conditions = GetFormConditionByDomains(domainId);
            return GetChildFormGroupInGroup(formGroupId, rolContext, conditions);
        }


        /// <summary>
        /// 通过表ID，查询表对应的formDefine；
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="rolContext"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static FormDefine QueryFormDefineById(int formId, IContext rolContext, string domainId) {
            FormConditions conditions = GetFormConditionByDomains(domainId);

            // Only the domain's authority option is used; the returned form is not checked against
            // the type filters.
            IRunTimeViewCtlWithAuthority ctr = GetRunTimeViewCtrWithAuthority(rolContext, conditions.AuthorityOptions);

            return ctr.QueryFormById(formId);
        }

        /// <summary>
        /// 获取表定义的 唯一标识id集合；
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static List<object> GetAllFormDefineIdLists(int taskId, IContext rolContext, string domainId) {
            // Goes through the domain overload, so for domains with isContainFormEx the list
            // starts with the formula entry, whose ID is 0.
            IList<FormDefine> formDefines = GetAllBatchFormDefines(taskId, rolContext, domainId);

            if (formDefines == null || formDefines.Count == 0) {
                return new List<object>(0);
            }

            List<object> formDefineIdLists = new List<object>(formDefines.Count);
            foreach (FormDefine formDefine in formDefines) {
                // Each ID is boxed into object, in the same order as the form list.
                formDefineIdLists.Add(formDefine.ID);
            }

            return formDefineIdLists;
        }

        /// <summary>
        /// 获取表定义唯一标识id数组
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static Object[] GetAllFormDefineIdArray(int taskId, IContext rolContext, string domainId) {
            List<object> lists = GetAllFormDefineIdLists(taskId, rolContext, domainId);

            if (lists == null || lists.Count == 0) {
                return new object[0];
            }

            return lists.ToArray();

        }


        /// <summary>
        /// 获取表定义的标题数组；
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public static String[] GetAllFormDefineTitle(int taskId, IContext rolContext, string domainId) {
            IList<FormDefine> formDefines = GetAllBatchFormDefines(taskId, rolContext, domainId);

            if (formDefines == null || formDefines.Count == 0) {
                return new string[0];
            }
            // Titles are written by index in list order, so titles[i] matches the i-th ID from
            // GetAllFormDefineIdArray for the same task, context and domain while the data stays
            // the same.
            string[] titles = new string[formDefines.Count];
            int index = 0;
            foreach (FormDefine formDefine in formDefines) {
                titles[index++] = formDefine.Title; 
            }
            return titles;
        }        



        #endregion 调用获取表相关数据的方法，获取方式取决于，后续使用哪一种；


        #region  过滤的方法群
        
        /// <summary>
        /// 根据过滤规则，对表定义集合进行过滤；
        /// </summary>
        /// <param name="sourFormDefines"></param>
        /// <returns></returns>
        private static IList<FormDefine> FilterFormDefinesByCondition(IList<FormDefine> sourFormDefines, FormConditions conditions) {
            // Null or empty input gives a new empty list. Otherwise the input is copied, so the
            // caller's list is never modified.
            if (sourFormDefines == null || sourFormDefines.Count == 0) {
                return new List<FormDefine>(0);
            }

            List<FormDefine> filterFormDefines = new List<FormDefine>(sourFormDefines.Count);

            filterFormDefines.AddRange(sourFormDefines);
                
            // Walks every FormType name, parses it back to the enum value and removes forms of
            // that type when the dictionary holds true for it. For example, with Attachment true,
            // FixedText true and Analysis false, a list of fixed, attachment and analysis forms
            // keeps the fixed and analysis forms.
            string[] formTypeLists = Enum.GetNames(typeof(FormType));
            bool isFilter = false;
            FormType type;
            foreach(string formTypeString in formTypeLists){
                type = (FormType)Enum.Parse(typeof(FormType), formTypeString);
                // A type with no key, or with the value false, leaves its forms in the list.
                if(conditions.IsFilterFormType.TryGetValue(type,out isFilter)){
                    if(isFilter){
                        filterFormDefines = DataCheckRunTimeAuthority.FilterFormType(type, filterFormDefines);
                    }
                }
            }

            //在采集端打开任务到财务界面时只显示包含了校核公式的；
            if (conditions.IsOnlyContainCwFmlForm && filterFormDefines != null && filterFormDefines.Count != 0) {
                // Because of the non-empty guard, this call never meets the empty-list exception;
                // an empty type-filtered list is returned as is.
                filterFormDefines = FilterNoContainCwFmlForm(filterFormDefines);
            }



            return filterFormDefines;
        }

        

        /// <summary>
        /// 过滤掉财务公式中，没有包含选中表格的集合
        /// </summary>
        /// <param name="formDefines"></param>
        /// <returns></returns>
        private static List<FormDefine> FilterNoContainCwFmlForm(List<FormDefine> formDefines) {
            // Null or empty input throws here instead of returning an empty list.
            if (formDefines == null || formDefines.Count == 0) {
                throw new ArgumentException("传入的表单列表为空，不能进行财务数据过滤");
            }


            if (formDefines == null || formDefines.Count == 0) {
                throw new ArgumentException("传入的表单列表为空，不能进行财务数据过滤");
            }

            // The scheme ID comes from the ASP.NET session key CwFmlSchemeId. With no HTTP
            // context, no session or no stored value the call throws ArgumentException, so this
            // path works only inside a request that stored the scheme first.
            if (HttpContext.Current == null || HttpContext.Current.Session == null || HttpContext.Current.Session["CwFmlSchemeId"] == null) {
                throw new ArgumentException("没有保存SchemeId");
            }


            // Convert.ToInt32 accepts a numeric value or numeric string; anything else throws.
            int rolSchemeId = Convert.ToInt32(HttpContext.Current.Session["CwFmlSchemeId"]);

            // One formula controller is obtained and reused for every form.
            IFormulaDefinitionsController formulaDefCtr = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            

            List<FormDefine> matchCwFmlForms = new List<FormDefine>(formDefines.Count);
            ICollection<FormulaDefine> formulaDefines;
            foreach (FormDefine formDefine in formDefines) {

                // Runs one formula query per form. A form is kept when it has at least one formula
                // in the scheme, and kept forms stay in input order.
                formulaDefines = formulaDefCtr.GetAllFormulasInForm(rolSchemeId, formDefine.ID);

                if (formulaDefines != null && formulaDefines.Count != 0) {
                    matchCwFmlForms.Add(formDefine);
                }
            }

            return matchCwFmlForms;
        }

        /// <summary>
        /// FormGroup分组按照条件过滤
        /// </summary>
        /// <param name="sourFormGroups"></param>
        /// <param name="conditions"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private static List<FormGroup> FilterFormGroupByCondition(IList<FormGroup> sourFormGroups, FormConditions conditions, IContext rolContext) {
            // A null or empty group list becomes a new empty list.
            if (sourFormGroups == null || sourFormGroups.Count == 0) {
                return new List<FormGroup>(0);
            }

            List<FormGroup> filterFormGroup = new List<FormGroup>(sourFormGroups.Count);
            IList<FormDefine> formDefines;
            foreach (FormGroup formGroup in sourFormGroups) {
                // Runs the full per-group form query with the same conditions, with one controller
                // and one query per group, so the cost grows with the number of groups. No formula
                // entry is added at this level, so a group counts only if it holds real forms.
                formDefines = GetAllFormDefinesInGroup(formGroup.ID, rolContext, conditions);
                //只保留不为空，既有表单的任务
                if (formDefines != null && formDefines.Count != 0) {
                    filterFormGroup.Add(formGroup);
                }
            }

            return filterFormGroup;
        }

        /// <summary>
        /// 按照条件，将公式表插入到集合逇最前，作为一个入口；
        /// </summary>
        /// <param name="sourFormDefines"></param>
        /// <param name="conditions"></param>
        /// <returns></returns>
        private static IList<FormDefine> ContainFmlFormsByCondition(IList<FormDefine> sourFormDefines, FormConditions conditions, int taskId, IContext rolContext) {
            // Nothing changes when IsContainFormEx is false.
            if (conditions.IsContainFormEx) {
                    FormDefine formExDefine = DataCheckRunTimeAuthority.GetFmlFormByAuthority(rolContext, conditions.AuthorityOptions, taskId);

                    // A null list is replaced so the entry can still be inserted.
                    if (sourFormDefines == null) {
                        sourFormDefines = new List<FormDefine>(1);
                    }

                    // GetFmlFormByAuthority returns null when the task permission check fails, and
                    // the list is then returned without the entry.
                    if (formExDefine != null) {
                        sourFormDefines.Insert(0, formExDefine);
                    }
            }

            return sourFormDefines;
        }

        #endregion 键层迭代，将一些需要剔除的表单；


        #region 私有方法群

        /// <summary>
        /// 获取有权限的表或者表组件 context
        /// 不考虑多线程等情况；
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private static IRunTimeViewCtlWithAuthority GetRunTimeViewCtrWithAuthority(IContext rolContext, AuthorityOptions options) {
            // A fresh controller is created on each call and its Authority is set before it is
            // returned, so no setting is shared between calls.
            IRunTimeViewCtlWithAuthority ctr = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);

            ctr.Authority = options;

            return ctr;
        }

        /// <summary>
        /// 内部方法，按照上下文时间，获取任务Id下的所有表；
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private static IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext, AuthorityOptions options) {

            // Same steps as GetRunTimeViewCtrWithAuthority: new controller, then Authority, then
            // the task query, whose result is returned unfiltered.
            IRunTimeViewCtlWithAuthority ctr = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);

            ctr.Authority = options;

            IList<FormDefine> formDefines = ctr.GetAllFormByTask(taskId);

            return formDefines;

        }

        /// <summary>
        /// 按照权限获取表任务Id对应的顶层任务组；
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static FormGroup GetFormTaskGroup(int taskId, IContext rolContext, AuthorityOptions options) {
            IRunTimeViewCtlWithAuthority ctr = GetRunTimeViewCtrWithAuthority(rolContext, options);

            // Returns whatever the controller yields for the task; no type filtering applies.
            return ctr.GetFormGroupByTask(taskId);
        }

        /// <summary>
        /// 获取表间公式的入口表单；
        /// 没有该任务的相应权限时返回null
        /// </summary>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private static FormDefine GetFmlFormByAuthority(IContext rolContext, AuthorityOptions options, int taskId) {

            // Maps the option to the integer passed to DataAuthority.CanOperateTask: Read gives 0
            // and Write gives 1. Any other option throws a plain Exception.
            int blackRight = 0;

            switch (options) {
                case (AuthorityOptions.Read):
                    blackRight = 0;
                    break;
                case (AuthorityOptions.Write):
                    blackRight = 1;
                    break;
                default:
                    throw new Exception("此处表单只存在只读和只写权限");
            }

            // Without permission the caller gets null and inserts nothing.
            if (!DataAuthority.CanOperateTask(rolContext, taskId, blackRight)) {
                return null;       
            } 

            // The entry is built in memory, not loaded. Callers that collect IDs see 0 in first
            // place, and callers that collect titles see this fixed title.
            FormDefine result = new FormDefine() {
                ID = 0,
                Title = "---表间公式---"
            };

            return result;
        }

        /// <summary>
        /// 按照不同的定义的类型，筛选出，我们想要的类型
        /// </summary>
        /// <param name="type"></param>
        /// <param name="sourFormDefines"></param>
        /// <returns></returns>
        private static List<FormDefine> FilterFormType(FormType type, IList<FormDefine> sourFormDefines) {
            // Keeps every form whose FormType differs from type, so type names the forms to
            // remove, not the ones to keep. The result is a new list in input order.
            if (sourFormDefines == null || sourFormDefines.Count == 0) {
                return new List<FormDefine>(0);
            }

            List<FormDefine> filterFormDefines = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine formDefine in sourFormDefines) {
                if (formDefine.FormType != type) {
                    filterFormDefines.Add(formDefine); 
                }
            }

            return filterFormDefines;
        }
        /// <summary>
        /// 过滤分析表(用于过滤表)
        /// </summary>
        /// <param name="sourFormDefines"></param>
        /// <returns></returns>
        private static List<FormDefine> FilterAnalysisFormdefine(IList<FormDefine> sourFormDefines){
            // Same result as FilterFormType with FormType.Analysis.
            if (sourFormDefines == null || sourFormDefines.Count == 0) {
                return new List<FormDefine>();
            }

            List<FormDefine> filterFormDefines = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine formDefine in sourFormDefines) {
                if (formDefine.FormType != FormType.Analysis) {
                    filterFormDefines.Add(formDefine);
                }
            }

            return filterFormDefines;
        }

        /// <summary>
        /// 过滤固定文本表(只用于设置人手)
        /// </summary>
        /// <param name="sourFormDefines"></param>
        /// <returns></returns>
        private static List<FormDefine> FilterTxtInfoFormDefine(IList<FormDefine> sourFormDefines){
            // Same result as FilterFormType with FormType.FixedText.
            if (sourFormDefines == null || sourFormDefines.Count == 0) {
                return new List<FormDefine>();
            }

            List<FormDefine> filterFormDefines = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine formDefine in sourFormDefines) {
                if (formDefine.FormType != FormType.FixedText) {
                    filterFormDefines.Add(formDefine);
                }
            }

            return filterFormDefines;
        }

        /// <summary>
        /// 过滤掉附件表
        /// </summary>
        /// <param name="sourFormDefines"></param>
        /// <returns></returns>
        private static List<FormDefine> FilterAttachFormDefine(IList<FormDefine> sourFormDefines) {
            // Same result as FilterFormType with FormType.Attachment.
            if (sourFormDefines == null || sourFormDefines.Count == 0) {
                return new List<FormDefine>();
            }

            List<FormDefine> filterFormDefines = new List<FormDefine>(sourFormDefines.Count);
            foreach (FormDefine formDefine in sourFormDefines) {
                if (formDefine.FormType != FormType.Attachment) {
                    filterFormDefines.Add(formDefine);
                }
            }

            return filterFormDefines;
        }
        #endregion 私有方法群
    }
    #endregion Delete ExcelExport relation
}
