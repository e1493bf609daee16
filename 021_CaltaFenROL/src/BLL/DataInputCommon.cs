/*
 * Shared data-entry helpers. They work out which forms and form groups are hidden or editable for
 * a unit, data area and task, and they build data queries, row filters and incremental-change
 * records for fixed and floating regions. They also turn graded-total (分级合计) settings into
 * grouping columns and flag maps, produce Excel format strings, and convert enum codes and
 * captions. Most members are static and go through the view-definition and data-definition runtime
 * controllers obtained from their factories on each call. Instance members share four
 * per-entity-view enum caches, which CacheEnumData rebuilds and GetEnumValue, GetEnumTitle,
 * GetEnumKeyValueSet and IsEnumCodeExist read. The static Excel format table is filled once, under
 * a lock on itself, the first time GetExcelFormat finds it empty.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Text;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.Library.Script;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.FinalAccountsStatus;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 录入常数与公用方法类
    /// </summary>
    public class DataInputCommon
    {
        #region 录入常数

        /// <summary>
        /// '0'
        /// </summary>
        public const char Zero = '0';

        /// <summary>
        /// '0'
        /// </summary>
        public const string Integer = "0";

        /// <summary>
        /// '0.'
        /// </summary>
        public const string Fraction = "0.";

        /// <summary>
        /// "#,##0"
        /// </summary>
        public const string Thousands = "#,##0";

        /// <summary>
        /// "#,##0."
        /// </summary>
        public const string ThousandsFraction = "#,##0.";

        /// <summary>
        /// "￥0."
        /// </summary>
        public const string CurrencyFraction = "￥0.";

        /// <summary>
        /// "￥#,##0"
        /// </summary>
        public const string CurrencyThousands = "￥#,##0";

        /// <summary>
        /// "￥#,##0."
        /// </summary>
        public const string CurrencyThousandsFraction = "￥#,##0.";

        /// <summary>
        /// "￥0"
        /// </summary>
        public const string CurrencyInteger = "￥0";

        /// <summary>
        /// "0%"
        /// </summary>
        public const string PercentInteger = "0%";

        /// <summary>
        /// "0.00%"
        /// </summary>
        public const string PercentFraction = "0.00%";

        /// <summary>
        /// "0.00E+00"
        /// </summary>
        public const string Scientific = "0.00E+00";

        /// <summary>
        /// "##0.0E+0"
        /// </summary>
        public const string Scientific2 = "##0.0E+0";

        /// <summary>
        /// "General"
        /// </summary>
        public const string GeneralFormat = "General";

        #endregion

        #region Excel单元格格式定义

        /// <summary>
        /// 通用
        /// </summary>
        public const int General = 0;
        /// <summary>
        /// 日期型开始
        /// </summary>
        public const int DateTimeType = 1;
        /// <summary>
        /// 日期型结束
        /// </summary>
        public const int DateTimeTypeEnd = 20;

        /// <summary>
        /// 无分组不带小数开始
        /// </summary>
        public const int NumberTypeStartWithoutGroup = 20;
        /// <summary>
        /// 无分组不带小数结束
        /// </summary>
        public const int NumberTypeStartWithoutGroupEnd = 40;

        /// <summary>
        /// 有分组不带小数开始
        /// </summary>
        public const int NumberTypeStartWithGroup = 40;
        /// <summary>
        /// 有分组不带小数结束
        /// </summary>
        public const int NumberTypeStartWithGroupEnd = 60;

        /// <summary>
        /// 有货币符开始
        /// </summary>
        public const int NumberTypeWithCurrency = 60;
        /// <summary>
        /// 有货币符开始结束
        /// </summary>
        public const int NumberTypeWithCurrencyEnd = 80;

        /// <summary>
        /// 有货币符和分组的开始
        /// </summary>
        public const int NumberTypeWithCurrencyAndGroup = 80;
        /// <summary>
        /// 有货币符和分组的结束
        /// </summary>
        public const int NumberTypeWithCurrencyAndGroupEnd = 100;

        /// <summary>
        /// 带百分比的开始
        /// </summary>
        public const int NumberTypeWithPercent = 100;
        /// <summary>
        /// 带百分比的结束
        /// </summary>
        public const int NumberTypeWithPercentEnd = 110;

        /// <summary>
        /// 科学计数法开始
        /// </summary>
        public const int NumberTypeWithScientist = 110;
        /// <summary>
        /// 科学计数法结束
        /// </summary>
        public const int NumberTypeWithScientistEnd = 120;

        #endregion
        
        #region 变量

        //需要屏蔽的表单ID(需要使用单位权限的表单ID)
        private static string _authorityPriorityFormIds;

        //缓存枚举数据
        private readonly Dictionary<int, Dictionary<string, string>> _enumKeyValueCache =
            new Dictionary<int, Dictionary<string, string>>();
        /// <summary>
        /// Per entity view: trimmed caption to entity key. When several rows share a caption, only
        /// the first row's key is kept here and the caption also goes into the duplicate list.
        /// CacheEnumData fills it together with the other three caches.
        /// </summary>
        private readonly Dictionary<int, Dictionary<string, string>> _enumValueKeyCache =
            new Dictionary<int, Dictionary<string, string>>();
        /// <summary>
        /// Per entity view: enum key to whether that row has no child rows in the fully built
        /// entity tree. GetEnumValue uses it to reject non-leaf codes when the linked field forbids
        /// them.
        /// </summary>
        private readonly Dictionary<int, Dictionary<string, bool>> _enumIsLeafNodeCache =
            new Dictionary<int, Dictionary<string, bool>>();
        /// <summary>
        /// Per entity view: captions that belong to more than one entity row. A value typed as one
        /// of these captions is rejected by GetEnumValue, because it cannot be mapped to a single
        /// key.
        /// </summary>
        private readonly Dictionary<int, List<string>> _enumDuplicateValueCache =
            new Dictionary<int, List<string>>();
        //缓存枚举链接字段
        private readonly Dictionary<int, FieldDefine> _enumLinkFieldDic = new Dictionary<int, FieldDefine>();

        //枚举字段显示时，枚举代码与名称连接符号
        public static readonly string EnumSplit = "|";

        //Excel单元格格式定义与fareast定义对应关系
        private static  Dictionary<int, string> CellToExcelFormatDic = new Dictionary<int, string>(120);

        #endregion

        #region  公用方法

        /// <summary>
        /// 获取隐藏的表单Group
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>隐藏的表单Group</returns>
        private static IDictionary<string, object> GetUnvisibleFormGroup(IContext context, int taskId)
        {
            // Builds a dictionary keyed by form-group ID text for every group in the task that the
            // authority-aware controller reports as not visible. The stored value is always false,
            // so only the keys carry meaning.
            IDictionary<string, object> formGrpHidden = new Dictionary<string, object>();
            // The authority-aware controller is created per call from the context, so visibility
            // reflects the user carried by that context.
            var authorHelper = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            //表单组
            IList<FormGroup> allFormGroup = ViewDefinitionsManagerFactory
                .NewInstance().GetRuntimeViewController().GetAllFormGroupsInTask(taskId);
            // Dictionary.Add throws ArgumentException if the controller lists the same group ID
            // twice.
            foreach (var item in allFormGroup)
            {
                if (!authorHelper.FormGroupCanVisible(item))
                {
                    //设置表单隐藏
                    formGrpHidden.Add(item.ID.ToString(), false);
                }
            }

            // Returns an empty dictionary when every group is visible.
            return formGrpHidden;
        }

        /// <summary>
        /// 获取隐藏的表单Group
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="formGroupHidden">隐藏的表单Group</param>
        /// <param name="formHidden">需要隐藏的表单</param>
        private static void GetHUnvisibleFormAndGroup(IContext context, int taskId,
                IDictionary<string, object> formGroupHidden, IDictionary<string, object> formHidden)
        {
            // Fills the two caller-supplied dictionaries instead of returning new ones. Both must
            // be non-null and must not already hold any of the IDs added, because Add throws on an
            // existing key.
            var authorHelper = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            //表单组
            IList<FormGroup> allFormGroup = ViewDefinitionsManagerFactory
                .NewInstance().GetRuntimeViewController().GetAllFormGroupsInTask(taskId);
            // First pass: form groups the user may not see, keyed by group ID text with value
            // false.
            foreach (var item in allFormGroup)
            {
                if (!authorHelper.FormGroupCanVisible(item))
                {
                    //设置表单隐藏
                    formGroupHidden.Add(item.ID.ToString(), false);
                }
            }

            //表单
            IList<FormDefine> allForms = ViewDefinitionsManagerFactory
                .NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(taskId);
            // Second pass over every form of the task, independent of the group pass: a form is
            // listed even when its group is visible.
            foreach (var item in allForms)
            {
                if (!authorHelper.FormCanVisible(item))
                {
                    //设置表单隐藏
                    formHidden.Add(item.ID.ToString(), false);
                }
            }
        }

        /// <summary>
        /// 获取隐藏的表单
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>隐藏的表单</returns>
        private static IDictionary<string, object> GetUnvisibleForm(IContext context, int taskId)
        {
            // Same visibility rule as the group version, applied to forms. Each invisible form ID
            // is stored as text with value false.
            IRunTimeViewCtlWithAuthority authorHelper = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            IDictionary<string, object> formHidden = new Dictionary<string, object>();
            var allForms = ViewDefinitionsManagerFactory.NewInstance().
                    GetRuntimeViewController().QueryAllFormDefinesByTask(taskId);
            foreach (var item in allForms)
            {
                if (!authorHelper.FormCanVisible(item))
                {
                    //设置表单隐藏
                    formHidden.Add(item.ID.ToString(), false);
                }
            }
            // Empty when the user can see every form in the task.
            return formHidden;
        }

        /// <summary>
        /// 获取已经过滤自身及子表单组下的所有表单都满足反查条件的表单组
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityKey">单位主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <param name="taskId">任务主键</param>
        /// <returns>隐藏的表单组</returns>
        public static Dictionary<string, object> GetHiddenFormGroups(IContext context,
            NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            // Pure delegation. The runtime view controller evaluates the hiding conditions for the
            // unit keys and data area; the context argument is not passed on.
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetHiddenFormGroups(
                entityKey, dataAreaCode, taskId);
        }

        /// <summary>
        /// 获取已经过滤自身及子表单组和自身的表单都满足反查条件的表单组和表单
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityKey">单位主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <param name="taskId">任务主键</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetHiddenGroups(IContext context,
            NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            // Delegates in the same way as GetHiddenFormGroups but asks for the combined
            // group-and-form result.
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetHiddenGroups(
                entityKey, dataAreaCode, taskId);
        }

        /// <summary>
        /// 通过单位和数据分区判断是否自身及子表单组下的表单全部隐藏
        /// </summary>
        /// <param name="formGroup">表单组定义</param>
        /// <param name="context">上下文</param>
        /// <param name="entityKey">单位主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <param name="taskId">任务主键</param>
        /// <returns>是否隐藏</returns>
        private static bool IsAllFormsHidden(FormGroup formGroup, IContext context, NameValueSet entityKey,
                                                                    string dataAreaCode, int taskId)
        {
            // Recursive check for one group. It first takes the forms placed directly in the
            // group, then evaluates their active conditions through the private GetHiddenForms
            // overload.
            IList<FormDefine> formsInGrp = ViewDefinitionsManagerFactory.NewInstance().
                                                            GetRuntimeViewController().GetAllFormsInGroup(formGroup.ID);
            //获取所有隐藏的表单
            Dictionary<string, object> hiddenFormsDic = GetHiddenForms(context, entityKey, dataAreaCode, taskId, formsInGrp);
            // A group with no hidden forms, or with fewer hidden forms than forms, is visible. An
            // empty group also fails here, because its hidden count is 0. Example: 3 forms with 3
            // hidden passes; 3 forms with 2 hidden returns false.
            if (hiddenFormsDic.Count == 0 || formsInGrp.Count != hiddenFormsDic.Count)
                return false;

            // Child groups are checked only after the group's own forms all passed. Each child
            // runs its own active-condition query.
            IList<FormGroup> childFormGrps = ViewDefinitionsManagerFactory.NewInstance().
                                                        GetRuntimeViewController().GetChildFormGroups(formGroup.ID);
            foreach (var grp in childFormGrps)
            {
                // Any child that is not fully hidden makes the whole parent visible. The recursion
                // stops at the first such child.
                if (!IsAllFormsHidden(grp, context, entityKey, dataAreaCode, taskId))
                    return false;
            }
            // Reached only when this group and every descendant group have all their forms hidden.
            return true;
        }

        /// <summary>
        /// 通过单位和数据分区判断是否自身及子表单组下的表单全部隐藏
        /// </summary>
        /// <param name="formGroup">表单组定义</param>
        /// <param name="hiddenForms">所有隐藏的表单</param>
        /// <param name="filteredFormGroups">隐藏表单组</param>
        /// <returns>是否隐藏</returns>
        private static bool IsAllFormsHidden(FormGroup formGroup, Dictionary<string, object> hiddenForms, ref Dictionary<string, object> filteredFormGroups)
        {
            // Overload that works from a hidden-form set computed once, so no active conditions
            // are evaluated here. Fully hidden child groups are recorded in filteredFormGroups as
            // it recurses.
            IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //获取当前表单组下的所有表单
            IList<FormDefine> formsInGrp = runtimeViewController.GetAllFormsInGroup(formGroup.ID);
            // IDs of this group's own forms that appear in the precomputed hidden set.
            List<string> hiddenFormsInGrp = new List<string>();
            //获取当前表单组下的所有隐藏的表单
            foreach (FormDefine define in formsInGrp)
            {
                if (hiddenForms.ContainsKey(define.ID.ToString()))
                    hiddenFormsInGrp.Add(define.ID.ToString());
            }
            //没有表单或隐藏的表单数量与表单组下的表单总数不一致，返回false
            if ((formsInGrp.Count != 0 && hiddenFormsInGrp.Count == 0) || formsInGrp.Count != hiddenFormsInGrp.Count)
                return false;
            //循环子表单组
            IList<FormGroup> childFormGrps = runtimeViewController.GetChildFormGroups(formGroup.ID);
            // Each fully hidden child is added to filteredFormGroups with value true. The loop
            // stops at the first child that is not hidden, and children added before it stay in
            // the dictionary. The group itself is not added here; that is left to the caller. Add
            // throws if a child ID is already present.
            foreach (var grp in childFormGrps)
            {
                //子表单全部隐藏即提它为隐藏表单组
                if (IsAllFormsHidden(grp, hiddenForms, ref filteredFormGroups))
                    filteredFormGroups.Add(grp.ID.ToString(), true);
                else
                    return false;
            }
            // True means this group's forms and all its child groups are hidden.
            return true;
        }

        /// <summary>
        /// 通过单位和数据分区，获取所有隐藏的表单
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityKey">单位主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <param name="taskId">任务主键</param>
        /// <returns>隐藏的表单</returns>
        public static Dictionary<string, object> GetHiddenForms(IContext context,
            NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            // Public entry point that delegates to the runtime view controller. The result is
            // keyed by form ID text.
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetHiddenForms(
                entityKey, dataAreaCode, taskId);
        }

        /// <summary>
        /// 当前任务中当前上下文单位情况下的可编辑表单
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityKeys">单位主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <param name="taskId">任务主键</param>
        /// <param name="operationId">操作主键</param>
        /// <returns>当前单位情况下的可编辑表单</returns>
        public static List<int> GetCanOperFormsByActiveCond(IContext context,
            NameValueSet entityKeys, string dataAreaCode, int taskId, int operationId)
        {
            // Delegates to the controller, which applies both the operation permission and the
            // active conditions.
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().
                    GetCanOperFormsByActiveCond(entityKeys, dataAreaCode, taskId, operationId);
        }

        /// <summary>
        /// 当前任务中当前上下文单位情况下的表单
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityKeys">单位主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <param name="taskId">任务主键</param>
        /// <param name="operationId">操作主键</param>
        /// <param name="hiddenForms">隐藏的表单</param>
        /// <returns>当前单位情况下的可编辑表单</returns>
        public static List<int> GetCanOperFormsByActiveCond(IContext context,
            NameValueSet entityKeys, string dataAreaCode, int taskId, int operationId, Dictionary<string, object> hiddenForms)
        {
            // Starts from every form the user may perform the operation on in this task, ignoring
            // active conditions.
            List<int> forms = DataAuthority.GetCanOperateFormsInTask(context, taskId, operationId);

            // A non-null hiddenForms argument is used as given, which saves a second evaluation of
            // the active conditions. Only when it is null is the hidden set computed here.
            Dictionary<string, object> hidden = hiddenForms ?? GetHiddenForms(context, entityKeys, dataAreaCode, taskId);
            // No hidden forms means the permission list is returned unchanged.
            if (hidden == null || hidden.Count == 0)
            {
                return forms;
            }

            IList<int> filtedIds = new List<int>();
            foreach (string key in hidden.Keys)
            {
                int id;
                // Only keys that parse to a non-zero integer are treated as form IDs. Any other
                // key is ignored.
                if (int.TryParse(key, out id) && id != 0)
                {
                    filtedIds.Add(id);
                }
            }
            // Enumerable.Except also removes duplicates from the permission list. Example: forms
            // [3,5,5,7] with hidden keys {"5"} gives [3,7].
            return forms.Except(filtedIds).ToList();
        }


        /// <summary>
        /// 通过单位和数据分区，获取所有隐藏的表单
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityKey">单位主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <param name="taskId">任务主键</param>
        /// <param name="formDefines">数据分区</param>
        /// <returns>隐藏的表单</returns>
        private static Dictionary<string, object> GetHiddenForms(IContext context,
            NameValueSet entityKey, string dataAreaCode, int taskId, IList<FormDefine> formDefines)
        {
            // Evaluates each form's active condition against the unit's data. A form whose
            // condition yields false is put in the result, keyed by ID text with value true.
            Dictionary<string, object> hiddenForms = new Dictionary<string, object>();
            // Without unit keys nothing is evaluated and no form is hidden.
            if (entityKey == null || entityKey.Count <= 0)
                return hiddenForms;
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DataAreaCode = dataAreaCode;
            dataQuery.DefaultTaskId = taskId;
            dataQuery.MasterKeys = entityKey;
            // Maps the column index returned by AddExpressionColumn back to its form, so a result
            // column can be traced to a form.
            Dictionary<int, FormDefine> indexDic = new Dictionary<int, FormDefine>();
            int index = 0;
            // Forms with no active condition add no column and therefore can never be reported as
            // hidden.
            foreach (FormDefine define in formDefines)
            {
                if (!String.IsNullOrEmpty(define.ActiveCondition))
                {
                    index = dataQuery.AddExpressionColumn(define.ActiveCondition, define.Code);
                    indexDic.Add(index, define);
                }
            }

            // One query computes every condition column at once for the unit, task and data area.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                // When the unit has no stored row yet, an empty inserted row is added through an
                // updator so that the expressions can still be computed. Its values are then read.
                if (null != dataTable && dataTable.Count < 1)
                {
                    using (IDataUpdator updator = dataQuery.OpenForUpdate(context))
                    {
                        IDataRow insertRow = updator.AddInsertedRow();
                        // Walks every column of the updator and looks each index up in indexDic,
                        // so the condition columns are expected at indices 0 and up, in the order
                        // they were added.
                        for (int i = 0; i < updator.FieldsInfo.FieldCount; i++)
                        {
                            // Any exception while reading a value or converting it to bool is
                            // replaced by one that names the form title and its condition text, so
                            // the faulty configuration is reported.
                            try
                            {
                                bool visible = insertRow.GetValue(i).AsBool;
                                if (!visible)
                                {
                                    // A false result hides the form. Add throws if two columns map
                                    // to the same form ID.
                                    hiddenForms.Add(indexDic[i].ID.ToString(), true);
                                }
                            }
                            catch
                            {
                                throw new Exception("表单:" + indexDic[i].Title + "条件'" + indexDic[i].ActiveCondition + "'设置错误。");
                            }
                        }
                    }
                    // Returns here, so the stored-data branch below runs only when rows exist.
                    return hiddenForms;
                }
                // With stored data, only the first row is read.
                if (dataTable != null && dataTable.Count > 0)
                {
                    for (int j = 0; j < dataTable.FieldsInfo.FieldCount; j++)
                    {
                        try
                        {
                            bool visible = dataTable[0].GetValue(j).AsBool;
                            if (!visible)
                            {
                                hiddenForms.Add(indexDic[j].ID.ToString(), true);
                            }
                        }
                        catch
                        {
                            throw new Exception("表单:" + indexDic[j].Title + "条件'" + indexDic[j].ActiveCondition + "'设置错误。");
                        }
                    }
                }
            }
            // Also reached when ExecuteQuery returns null. In that case no form is hidden.
            return hiddenForms;
        }

        /// <summary>
        /// 获取当前任务维度的所有维度关联指标
        /// </summary>
        /// <remarks>
        ///     比如：任务为地区，主控实体关联的指标是省&地市，固定数据汇总表是市县编码
        ///     那么这个任务经过此方法所有得到的集合是包括市县编码和市，去掉省
        /// </remarks>
        /// <param name="rolContext">rol上下文</param>
        /// <param name="masterKeys">当前任务中上下文中保存的维度集</param>
        /// <param name="tableCode">数据表代码</param>
        /// <returns>主控实体关联的指标</returns>
        public static Dictionary<string, FieldDefine> DimensionFieldDefine(IContext rolContext,
            INameValueProvider masterKeys, string tableCode)
        {
            //前台控制器
            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            // Convenience overload that takes the data-definition runtime controller from the
            // factory.
            return DimensionFieldDefine(dataDefinitionsRuntimeController,rolContext,masterKeys, tableCode);

        }

        /// <summary>
        /// 获取当前任务维度的所有维度关联指标
        /// </summary>
        /// <remarks>
        ///     比如：任务为地区，主控实体关联的指标是省&地市，固定数据汇总表是市县编码
        ///     那么这个任务经过此方法所有得到的集合是包括市县编码和市，去掉省
        /// </remarks>
        /// <param name="dataDefinitionsRuntimeController">数据定义控制器</param>
        /// <param name="rolContext">rol上下文</param>
        /// <param name="masterKeys">当前任务中上下文中保存的维度集</param>
        /// <param name="tableCode">数据表代码</param>
        /// <returns>主控实体关联的指标</returns>
        public static Dictionary<string, FieldDefine> DimensionFieldDefine(IDataDefinitionsRuntimeController dataDefinitionsRuntimeController, IContext rolContext,
            INameValueProvider masterKeys, string tableCode)
        {
            // Any missing input returns null instead of throwing, so callers must check for null.
            if (null == dataDefinitionsRuntimeController || null == rolContext || null == masterKeys || string.IsNullOrEmpty(tableCode))
            {
                return null;
            }
            //简单操作
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            if (null == simpleAccess)
            {
                return null;
            }

            // An unknown table code also gives null.
            TableDefine tableDefine = dataDefinitionsRuntimeController.QueryTableDefineByCode(tableCode);

            if (null == tableDefine)
            {
                return null;
            }
            // Only the business-key fields of the storage table are candidates.
            int[] bizKeys = tableDefine.BizKeyFieldsID;
            Dictionary<string, FieldDefine> dimensionFieldDefines = new Dictionary<string, FieldDefine>();
            foreach (int keyId in bizKeys)
            {
                FieldDefine bizFieldDefine = dataDefinitionsRuntimeController.QueryFieldDefine(keyId);

                //获取主控实体关联的指标
                string dimName = simpleAccess.GetFieldDimensionName(bizFieldDefine);

                // Marks whether this key's dimension is already among the task's master keys.
                bool isFind = false;
                // A linear search over the master-key names, compared by exact string equality.
                for (int i = 0; i < masterKeys.Count; i++)
                {
                    if (dimName == masterKeys.GetName(i))
                    {
                        isFind = true;
                        break;
                    }
                }
                // Keeps business keys whose dimension is not a master key, so the result holds the
                // extra dimensions of the table. The dictionary is keyed by dimension name.
                // Example: master keys hold the unit and period dimensions, and the table keys are
                // unit, period and a region code; only the region-code dimension remains.
                if (!isFind && !dimensionFieldDefines.ContainsKey(bizFieldDefine.Code))
                {
                    dimensionFieldDefines.Add(dimName, bizFieldDefine);
                }
            }
            // Returns an empty dictionary when every business key is covered by the master keys.
            return dimensionFieldDefines;

        }

        /// <summary>
        /// 获取录入数据
        /// </summary>
        /// <param name="dataInputCondition">录入条件</param>
        /// <param name="dataRegionDefine">数据区域定义</param>
        /// <returns></returns>
        public static IReadonlyTable GetData(DataInputCondition dataInputCondition, DataRegionDefine dataRegionDefine)
        {
            // Same as GetDataTable, exposed through the read-only interface.
            IReadonlyTable rTable = GetDataTable(dataInputCondition, dataRegionDefine);
            return rTable;
        }

        /// <summary>
        /// 获取录入数据表
        /// </summary>
        /// <param name="dataInputCondition">录入条件</param>
        /// <param name="dataRegionDefine">数据区域定义</param>
        /// <returns>录入数据表</returns>
        public static IDataTable GetDataTable(DataInputCondition dataInputCondition,DataRegionDefine dataRegionDefine)
        {
            // The query already carries the area, task, master keys and one column per data link
            // of the region.
            IDataQuery dataQuery = GetDataQuery(dataInputCondition, dataRegionDefine);
            string filterSQL;
            // Per-region filter text, keyed by region ID. TryGetValue leaves filterSQL null when
            // the region has no entry.
            dataInputCondition.FloatRegionFilter.TryGetValue(dataRegionDefine.ID, out filterSQL);
            if (!string.IsNullOrEmpty(filterSQL))
            {
                // The filter is applied only when present; otherwise every row for the master keys
                // is returned.
                dataQuery.RowFilter = filterSQL;
            }
            // Runs with the context held by the input condition.
            return dataQuery.ExecuteQuery(dataInputCondition.Context);
        }

        /// <summary>
        /// 打开浮动区域更改数据
        /// </summary>
        /// <param name="dataInputCondition">录入条件</param>
        /// <param name="dataRegionDefine">BS端的数据区域定义</param>
        /// <returns>保留原数据进行改变的数据</returns>
        public static IDataUpdator GetDataUpdator(DataInputCondition dataInputCondition,DataRegionDefine dataRegionDefine)
        {
            // Passing true matches the deleteAllExistingData = true case of the overload below.
            IDataQuery dataQuery = GetDataQuery(dataInputCondition, dataRegionDefine);
            return dataQuery.OpenForUpdate(dataInputCondition.Context, true);
        }

        /// <summary>
        /// 打开浮动区域更改数据
        /// </summary>
        /// <param name="dataInputCondition">录入条件</param>
        /// <param name="dataRegionDefine">BS端的数据区域定义</param>
        /// <param name="deleteAllExistingData">是否删除已有数据，如果此参数为真，则所有现有数据都被删除</param>
        /// <returns>保留原数据进行改变的数据</returns>
        public static IDataUpdator GetDataUpdator(DataInputCondition dataInputCondition, DataRegionDefine dataRegionDefine, bool deleteAllExistingData)
        {
            // The flag is forwarded unchanged to OpenForUpdate.
            IDataQuery dataQuery = GetDataQuery(dataInputCondition, dataRegionDefine);
            return dataQuery.OpenForUpdate(dataInputCondition.Context, deleteAllExistingData);
        }

        /// <summary>
        /// 获取查询规则
        /// </summary>
        /// <param name="dataInputCondition">录入条件</param>
        /// <param name="dataRegionDefine">区域定义</param>
        /// <returns>查询规则</returns>
        private static IDataQuery GetDataQuery(DataInputCondition dataInputCondition, DataRegionDefine dataRegionDefine)
        {
            // Shared query builder for the region helpers. It copies area, task and master keys
            // from the input condition.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(dataInputCondition.Context);
            dataQuery.DataAreaCode = dataInputCondition.DataAreaCode;
            dataQuery.DefaultTaskId = dataInputCondition.TaskId;
            dataQuery.MasterKeys = dataInputCondition.EntityKeys;
            //添加数据链接指标
            IList<DataLinkDefine> dataLinkDefList = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllLinksInRegion(dataRegionDefine.ID);
            // Columns are added in the order the controller returns the region's links, so column
            // indices follow that order. A region without links gives a query with no link
            // columns.
            if (null != dataLinkDefList && dataLinkDefList.Count > 0)
            {
                foreach (DataLinkDefine dataLinkDefine in dataLinkDefList)
                {
                    dataQuery.AddColumn(dataLinkDefine);
                }
            }
            return dataQuery;
        }

        /// <summary>
        /// 获取查询规则
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">是否数据分区编码</param>
        /// <param name="entityKey">实体主键</param>
        /// <param name="dataLinkDefines">数据链接列表</param>
        /// <param name="dataLinkIndexs">数据链接IDMap 考虑到上浮区域的情况 取map</param>
        /// <param name="captionColumnIndexs">字段带出ColumnLibrary表ID MAP</param>
        /// <returns>查询规则</returns>
        public static IDataQuery GetDataQuery(IContext context, int taskId, string period, string areaCode,
                                                string entityKey, IList<DataLinkDefine> dataLinkDefines,
                                                ref Dictionary<int, int> dataLinkIndexs,
                                                ref Dictionary<int, int> captionColumnIndexs)
        {
            // Argument checks. areaCode is not validated and may be null or empty.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId <= 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }
            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }

            // Fresh query. The caller owns it and may add filters before running it.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DefaultTaskId = taskId;
            dataQuery.DataAreaCode = areaCode;
            // Master keys are built from the unit key and period through CreateMasterKeys.
            INameValueProvider masterKeys = CreateMasterKeys(context,taskId, entityKey, period);
            // The cast works because CreateMasterKeys returns a NameValueSet behind the interface.
            dataQuery.MasterKeys = (NameValueSet)masterKeys;

            // Both ref maps are cleared, so afterwards they describe only this query. They must be
            // non-null.
            dataLinkIndexs.Clear();
            captionColumnIndexs.Clear();

            // Without links the query has master keys but no columns. The existing comments above
            // say what this is used for.
            if (dataLinkDefines == null || dataLinkDefines.Count == 0)
            {   //返回空的数据查询器.查询结果不含任何列.
                //对于单双表模式下,也能获取到报表中固定数据区域描述列汇总信息.
                return dataQuery;
            }

            foreach (DataLinkDefine dataLinkDefine in dataLinkDefines)
            {
                //将gridcell.tag与select.value关联
                int columnId = dataQuery.AddColumn(dataLinkDefine);
                // Link ID to value-column index. Add throws if the same link appears twice in the
                // list.
                dataLinkIndexs.Add(dataLinkDefine.ID, columnId);

                // Links bound to a selector view also get a caption lookup column, and its index
                // is recorded in the second map under the same link ID.
                if (dataLinkDefine.SelectorViewID > 0)
                {
                    //对于带出字段，捕获它真正的含义
                    int captionColumnId =
                        dataQuery.AddCaptionLookupColumn(dataLinkDefine, dataLinkDefine.SelectorViewID);
                    // Callers then read the code from dataLinkIndexs and its caption from
                    // captionColumnIndexs for the same link ID.
                    captionColumnIndexs.Add(dataLinkDefine.ID, captionColumnId);
                }
            }

            return dataQuery;
        }


        /// <summary>
        /// 根据主键值查找指定值
        /// </summary>
        /// <param name="rowKeyData">主键</param>
        /// <param name="context">上下文</param>
        /// <param name="dataQuery">查询规则</param>
        /// <param name="tableCode">存储表代码</param>
        /// <returns>找到的行数据</returns>
        public static IDataRow QueryRowDataByKey(DimValueSet rowKeyData, IContext context, IDataQuery dataQuery, string tableCode)
        {
            // Argument checks. rowKeyData may be null, in which case the filter built below is
            // null.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (dataQuery == null)
            {
                throw new ArgumentNullException("dataQuery");
            }
            if (string.IsNullOrEmpty(tableCode))
            {
                throw new ArgumentOutOfRangeException("tableCode");
            }
            // Stays null when nothing matches.
            IDataRow resultRow = null;

            // Builds a table-qualified filter over the key dimensions that the table's business
            // keys cover.
            string filter = DimValueSetToExp(rowKeyData, context,tableCode);
            // This overwrites any RowFilter already on the caller's query, and the change stays on
            // that query object.
            dataQuery.RowFilter = filter;

            // Read through a reader, and only the first row is taken.
            IReadonlyTable queryResult = dataQuery.ExecuteReader(context);
            if (queryResult != null && queryResult.Count > 0)
            {
                //因为是主键查询,最多只有一个值.
                resultRow = queryResult[0];
            }
            return resultRow;
        }


        /// <summary>
        /// 获取主控实体的数据定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时间段</param>
        /// <param name="areaCode">数据分区编码</param>
        /// <param name="entityKey">实体主键</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <returns>实体定义</returns>
        public static IDataRow GetEntityRow(int taskId, string period, string areaCode, string entityKey, IContext rolContext)
        {
            // Resolves the task's first non-period master entity view; GetEntityViewDefine throws
            // when there is none.
            EntityViewDefine entityViewDefine = GetEntityViewDefine(taskId, rolContext);
            // Loads every column of that entity, with rows filtered by the user's authority.
            IEntityTable entityTable = GetEntityTable(rolContext, entityViewDefine, true);
            if (null == entityTable)
            {
                return null;
            }
            IList<IDataRow> rows = entityTable.GetAllRows();
            // Linear scan comparing each row's entity key text with entityKey. entityKey must be
            // non-null because Equals is called on it.
            foreach (IDataRow dataRow in rows)
            {
                if (entityKey.Equals(dataRow.EntityKey.ToString()))
                {
                    // The first row whose key text matches exactly is returned.
                    return dataRow;
                }
            }
            // Null when no row carries that key or the user cannot see it.
            return null;
        }


        /// <summary>
        /// 获取主控实体的数据定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">运行时的上下文</param>
        /// <returns>主控实体定义</returns>
        public static EntityViewDefine GetEntityViewDefine(int taskId,IContext rolContext)
        {
            //前台控制器
            IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            //任务定义
            TaskDefine taskDefine = runtimeController.QueryTaskDefine(taskId);
            // Looks up the task definition, then delegates to the TaskDefine overload.
            return GetEntityViewDefine(taskDefine, rolContext);
        }


        /// <summary>
        /// 获取主控实体的数据定义
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        /// <param name="rolContext">运行时的上下文</param>
        /// <returns>主控实体定义</returns>
        public static EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            //简单操作
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            //任务主控实体组数组
            int[] masterEntitiesIds = taskDefine.MasterEntitiesID;

            //非时间主控实体id
            int entityViewId = 0;

            //数据定义管理器
            IDataDefinitionsManager dataDefManager = DataDefinitionsManagerFactory.NewInstance();

            //实体控制器
            IEntityViewRuntimeController entityViewController = dataDefManager.GetEntityViewRuntimeController();

            // Holds the last view queried, which after the loop is the chosen non-period view.
            EntityViewDefine entityViewDefine = null;

            // Master entities are checked in the task's order, and the first one whose table is
            // not a period entity wins.
            for (int i = 0; i < masterEntitiesIds.Length; i++)
            {
                //实体定义
                entityViewDefine = entityViewController.QueryEntityView(masterEntitiesIds[i]);

                // Every view is assumed to exist, since TableID is read without a null check.
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    entityViewId = masterEntitiesIds[i];
                    break;
                }
            }

            //没有实体主键维度
            if (entityViewId == 0)
            {
                // Thrown when the task has no master entities or all of them are period entities.
                // A view ID of 0 is also treated as not found.
                throw new ApplicationException("没有查找到EntityViewId");
            }
            // Returns the view that matched, not just its ID.
            return entityViewDefine;
        }

        /// <summary>
        /// 查找时期实体视图
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskDefine">任务定义</param>
        /// <returns>时期实体视图，如果没有时期实体视图则返回null</returns>
        private static EntityViewDefine FindPeriodViewDefine(IContext context, TaskDefine taskDefine)
        {
            // Mirror of GetEntityViewDefine: it looks for the period master entity instead of the
            // non-period one.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            // Walks master entities in the task's order.
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewID = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = GetEntityViewDefine(entityViewID);
                // Returns the first view whose table is a period entity.
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    return entityViewDefine;
                }
            }
            // Null when the task has no period master entity.
            return null;
        }

        /// <summary>
        /// 覆盖字典中同名值
        /// </summary>
        /// <typeparam name="TK">参数类型1</typeparam>
        /// <typeparam name="TV">参数类型2</typeparam>
        /// <param name="dictionary">字典</param>
        /// <returns>反转后的字典</returns>
        public static Dictionary<TK, TK> Dictionary<TK, TV>(Dictionary<TK, TK> dictionary)
        {
            // Swaps keys and values. TV appears nowhere in the parameters, so it cannot be
            // inferred and must be given explicitly at each call.
            var resultDic = new Dictionary<TK, TK>();
            if (dictionary == null)
            {
                // A null input gives an empty dictionary, not null.
                return resultDic;
            }
            foreach (var kvp in dictionary)
            {
                // Example: {a→x, b→y} becomes {x→a, y→b}. Add throws ArgumentException when two
                // keys share a value or when a value is null.
                resultDic.Add(kvp.Value, kvp.Key);
            }
            return resultDic;
        }

        /// <summary>
        /// 获取单位主代码所对应的指标
        /// </summary>
        /// <param name="tableCode">存储表代码</param>
        /// <returns>指标定义</returns>
        public static FieldDefine GetDwzdmFieldInBizkey(string tableCode)
        {
            // Null or empty codes are rejected before any lookup.
            if (string.IsNullOrEmpty(tableCode))
            {
                throw new ArgumentException("tableCode字符串为Null或者空", "tableCode");
            }
            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //存储表定义
            TableDefine tableDefine = dataDefinitionsRuntimeController.QueryTableDefineByCode(tableCode);
            // An unknown table code raises ROLDataException rather than returning null.
            if (null == tableDefine)
            {
                throw new ROLDataException(string.Format("无法查询到存储表{0}", tableCode));
            }
            // The search itself lives in the TableDefine overload.
            return GetDwzdmFieldInBizkey(tableDefine);
        }

        /// <summary>
        /// 获取单位主代码所对应的存储表指标
        /// </summary>
        /// <param name="tableDefine">存储表定义</param>
        /// <returns>存储表指标定义</returns>
        public static FieldDefine GetDwzdmFieldInBizkey(TableDefine tableDefine)
        {
            if ((null == tableDefine))
            {
                throw new ArgumentNullException("tableDefine");
            }
            // Business keys are scanned in declaration order, and the first one that qualifies is
            // returned.
            foreach (int bizKeyId in tableDefine.BizKeyFieldsID)
            {
                // The period key is always skipped, so a period field is never returned even if it
                // points to an entity table.
                if (bizKeyId == tableDefine.PeriodFieldID)  //主键中去掉真主键
                {
                    continue;
                }

                // A key qualifies when it, or the field it references, belongs to an entity-kind
                // table.
                if (IsDwzdmField(bizKeyId))
                {
                    //指标定义
                    FieldDefine fieldDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(bizKeyId);
                    // IsDwzdmField already loaded this field, so a null here means the definition
                    // disappeared between the two lookups.
                    if (null == fieldDefine)
                    {
                        throw new ArgumentException(string.Format("存储表【{0}】的主键【{1}】指标不存在。",tableDefine.Code, bizKeyId));
                    }
                    return fieldDefine;
                }
            }
            // Thrown when no non-period business key is tied to an entity table.
            throw new ArgumentException(string.Format("存储表【{0}】中不存在非时期的单位主代码。",tableDefine.Code));
        }

        /// <summary>
        /// 判断当前指标是否是单位主代码对应的指标
        /// </summary>
        /// <param name="fieldId">指标定义ID</param>
        /// <returns>是单位主代码为true,非单位主代码为false</returns>
        private static bool IsDwzdmField(int fieldId)
        {
            // Tests whether a field belongs to an entity table, either directly or through the
            // field it references.
            IDataDefinitionsRuntimeController dataDefinitionsRuntime = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine fieldDefine = dataDefinitionsRuntime.QueryFieldDefine(fieldId);
            if (null != fieldDefine)
            {
                // OwnerTableID 0 skips the direct check; the referenced field is still tried.
                if (fieldDefine.OwnerTableID != 0)
                {
                    TableDefine tbDefine = dataDefinitionsRuntime.QueryTableDefine(fieldDefine.OwnerTableID);
                    if (tbDefine != null && tbDefine.Kind == TableKind.TABLE_KIND_ENTITY)
                    {
                        //源存储表
                        return true;
                    }
                }
                // The reference is checked even when the field's own table exists but is not an
                // entity table.
                FieldDefine referedFieldDefine = dataDefinitionsRuntime.QueryFieldDefine(fieldDefine.ReferField);
                if (null != referedFieldDefine)
                {
                    TableDefine referedTbDefine = dataDefinitionsRuntime.QueryTableDefine(referedFieldDefine.OwnerTableID);
                    // A referenced field owned by an entity table also counts.
                    if (referedTbDefine != null && referedTbDefine.Kind == TableKind.TABLE_KIND_ENTITY)
                    {
                        //引用的存储表
                        return true;
                    }
                }

            }
            // False also when the field ID is unknown.
            return false;
        }

        /// <summary>
        /// 获取单位存储表定义
        /// </summary>
        /// <returns>单位存储表定义</returns>
        public static TableDefine GetDwTableDefine()
        {
            // The unit storage table is found by the fixed code DW.
            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCode("DW");
            if (null == tableDefine)
            {
                // A missing DW table is reported as ROLDataException.
                throw new ROLDataException("存储表【DW】不存在。");
            }
            return tableDefine;
        }

        /// <summary>
        /// 获取实体数据表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityViewDefine">实体视图定义</param>
        /// <param name="allColumns">是否加载所有列</param>
        /// <returns>实体数据表</returns>
        public static IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, bool allColumns)
        {
            //实体查询
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            // With allColumns, every field of the view's table is added as a column. Otherwise no
            // columns are added here.
            if (allColumns)
            {
                IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                ICollection<FieldDefine> fieldDefines = controller.GetAllFieldsInTable(entityViewDefine.TableID);
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    // Columns follow the order returned by GetAllFieldsInTable.
                    entityQuery.AddColumn(fieldDefine);
                }
            }
            // Empty master keys select every entity row. DateVersionForAll covers all versions,
            // enum captions are not looked up, and rows are filtered by the user's authority.
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
            entityQuery.LoadMode = EntityLoadMode.WithoutEnumLookup;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = entityViewDefine;
            // The caller owns the returned table.
            return entityQuery.ExecuteQuery(context);
        }

        /// <summary>
        /// 获取实体视图的数据定义
        /// </summary>
        /// <param name="viewId">视图ID</param>
        /// <returns>实体视图定义</returns>
        public static EntityViewDefine GetEntityViewDefine(int viewId)
        {
            //数据定义管理器
            IDataDefinitionsManager dataDefManager = DataDefinitionsManagerFactory.NewInstance();

            //实体控制器
            IEntityViewRuntimeController entityViewController = dataDefManager.GetEntityViewRuntimeController();

            // Returns null when the view does not exist; nothing is checked here.
            EntityViewDefine entityViewDefine = entityViewController.QueryEntityView(viewId);
            return entityViewDefine;
        }


        /// <summary>
        /// 时期比较
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="periodKeyData">时期比较</param>
        /// <returns>返回时期的上个时期</returns>
        public static string GetPerPeriod(int taskId, IContext rolContext, string periodKeyData)
        {
            // Delegates to PeriodHelper, which computes the previous period for the task.
            return PeriodHelper.GetPerPeriod(taskId, rolContext, periodKeyData);
        }

        /// <summary>
        /// 获取固定区数据
        /// </summary>
        /// <param name="entityKeys">实体键</param>
        /// <param name="areaCode">分区代码</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        /// <param name="captionLookupColumn">描述eg表中附加数据</param>
        /// <returns>固定区数据</returns>
        public static IDataTable GetFixData(NameValueSet entityKeys, string areaCode, int taskId, IContext rolContext, IList<DataLinkDefine> dataLinkDefList, ref Dictionary<int, int> captionLookupColumn)
        {
            // Sets up a fresh query for the area and task. Master keys are set inside
            // GetDataIncludeEnum.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(rolContext);
            dataQuery.DataAreaCode = areaCode;
            dataQuery.DefaultTaskId = taskId;
            // Clears the caller's caption map before filling it again.
            return GetDataIncludeEnum(dataQuery, entityKeys, rolContext, dataLinkDefList,
                                      ref captionLookupColumn);
        }

        /// <summary>
        /// 获取浮动区数据集
        /// </summary>
        /// <param name="entityKeys">实体键</param>
        /// <param name="areaCode">分区代码</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        /// <param name="captionLookupColumn">描述eg表中附加数据</param>
        /// <param name="rowKey">行主键</param>
        /// <returns>浮动区数据集</returns>
        public static IDataTable GetFloadData(NameValueSet entityKeys, string areaCode, int taskId, IContext rolContext, IList<DataLinkDefine> dataLinkDefList, ref Dictionary<int, int> captionLookupColumn, DimValueSet rowKey)
        {
            // Same as GetFixData plus a row filter taken from the floating row's keys.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(rolContext);
            dataQuery.DataAreaCode = areaCode;
            dataQuery.DefaultTaskId = taskId;
            // This overload builds an unqualified "[name]=value" filter. It returns null for a
            // null rowKey, and then no filter is set.
            string query = DimValueSetToExp(rowKey);
            if (!string.IsNullOrEmpty(query))
            {
                dataQuery.RowFilter = query;
            }
            return GetDataIncludeEnum(dataQuery, entityKeys, rolContext, dataLinkDefList,
                                      ref captionLookupColumn);
        }

        /// <summary>
        /// 主键格式化字符串
        /// </summary>
        /// <param name="dimValueSet">主键值</param>
        /// <returns>[Field1]='value1' and [Field2]='value2'</returns>
        public static string DimValueSetToExp(DimValueSet dimValueSet)
        {
            // Null input gives null.
            if (null == dimValueSet)
            {
                return null;
            }
            StringBuilder filter = new StringBuilder();
            // Each pair becomes "[name]=value and ". Values go in through ToString with no
            // quoting. Example: {DM:1001, LX:2} gives "[DM]=1001 and [LX]=2".
            for (int i = 0; i < dimValueSet.Count; i++)
            {
                filter.AppendFormat("[{0}]={1}", dimValueSet.GetName(i), dimValueSet[i]).Append(" and ");
            }
            // Removes the trailing " and ", which is 5 characters. With an empty set the builder
            // is empty and Remove gets a negative start and throws ArgumentOutOfRangeException, so
            // the set must hold at least one pair.
            filter.Remove(filter.Length - 5, 5);

            return filter.ToString();
        }

        /// <summary>
        /// 主键格式化字符串
        /// </summary>
        /// <param name="dimValueSet">主键值</param>
        /// <param name="context">上下文</param>
        /// <param name="tableCode">字段所在的表（用SimpleAccess.GetFieldDimensionName接口获取结果的第一个字段）</param>
        /// <returns>[Field1]='value1' and [Field2]='value2'</returns>
        public static string DimValueSetToExp(DimValueSet dimValueSet, IContext context, string tableCode)
        {
            // Argument checks. An empty dimension set is not an error and yields null.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (string.IsNullOrEmpty(tableCode))
            {
                throw new ArgumentOutOfRangeException("tableCode");
            }

            // Null or empty key sets give null, meaning no filter.
            if (null == dimValueSet || dimValueSet.Count <= 0)
            {
                return null;
            }

            // Created lazily, so when every dimension is skipped the method returns null instead
            // of an empty string.
            StringBuilder filter = null;
            // Dimensions are visited in the set's order, and that order carries into the filter.
            for (int i = 0; i < dimValueSet.Count; i++)
            {
                string dimName = dimValueSet.GetName(i);
                // Unnamed entries are ignored.
                if (string.IsNullOrEmpty(dimName))
                {
                    continue;
                }
                // Finds the business key of tableCode whose dimension name matches. Dimensions the
                // table does not carry are left out of the filter.
                FieldDefine dimRelatedField = GetDimRelatedFieldInTable(dimName, context, tableCode);
                if (null == dimRelatedField)
                {
                    continue;
                }
                // Null values are skipped rather than compared with null.
                object obj = dimValueSet[dimName];
                if (obj == null)
                {
                    continue;
                }
                if (filter == null)
                {
                    filter = new StringBuilder();
                }
                // " and " goes only between terms, so no trailing separator needs removing.
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }
                // Numbers go in bare, dates and times in single quotes, and strings, enums and
                // any other field type in double quotes.
                if (dimRelatedField.Type == FieldType.FIELDTYPE_DECIMAL || dimRelatedField.Type == FieldType.FIELDTYPE_FLOAT || dimRelatedField.Type == FieldType.FIELDTYPE_INTEGER)
                {
                    // Example: table T1, integer field HS, value 3 gives T1[HS]=3.
                    filter.AppendFormat("{0}[{1}]={2}", tableCode, dimRelatedField.Code, obj);
                }
                else if (dimRelatedField.Type == FieldType.FIELDTYPE_STRING || dimRelatedField.Type == FieldType.FIELDTYPE_ENUM)
                {
                    // Example: table T1, string field DM, value 1001 gives T1[DM]="1001".
                    filter.AppendFormat("{0}[{1}]=\"{2}\"", tableCode, dimRelatedField.Code, obj);
                }
                else if (dimRelatedField.Type == FieldType.FIELDTYPE_DATE || dimRelatedField.Type == FieldType.FIELDTYPE_TIME || dimRelatedField.Type == FieldType.FIELDTYPE_DATETIME)
                {
                    // Example: a date value is written as T1[RQ]='value' using the value's
                    // ToString.
                    filter.AppendFormat("{0}[{1}]='{2}'", tableCode, dimRelatedField.Code, obj);
                }
                else
                {
                    // Any other field type falls back to double quotes, like strings.
                    filter.AppendFormat("{0}[{1}]=\"{2}\"", tableCode, dimRelatedField.Code, obj);
                }
            }
            // Null when every dimension was skipped.
            if (filter == null)
            {
                return null;
            }
            return filter.ToString();
        }

        /// <summary>
        /// 将Dictionary类型存储的Key-Value键值对转换为表达式
        /// </summary>
        /// <param name="keyValueSet">Key-Value键值对</param>
        /// <param name="tableCode">维度所在的表代码</param>
        /// <returns>
        /// 表达式形如：[Field1]='value1' and [Field2]='value2'
        /// </returns>
        public static string KeyValueSetToExp(Dictionary<string, string> keyValueSet, string tableCode)
        {
            // Null or empty input gives null.
            if (keyValueSet == null || keyValueSet.Count < 1)
            {
                return null;
            }
            // Without a table code nothing is built and null is returned.
            if (string.IsNullOrEmpty(tableCode))
            {
                return null;
            }
            StringBuilder filter = null;
            // Pairs follow the dictionary's enumeration order.
            foreach (var kvp in keyValueSet)
            {
                if (filter == null)
                {
                    filter = new StringBuilder();
                }
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }
                // Values are inserted verbatim, so any quoting must already be part of the value.
                // Example: {A:"1", B:"'x'"} with table T gives T[A]=1 and T[B]='x'.
                filter.AppendFormat("{0}[{1}]={2}", tableCode, kvp.Key, kvp.Value);
            }
            if (filter == null)
            {
                return null;
            }
            // Never null once at least one pair exists.
            return filter.ToString();
        }

        /// <summary>
        /// 获取录入数据--枚举型增强
        /// </summary>
        /// <param name="dataQuery">查询规则</param>
        /// <param name="entityKeys">维度集</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="dataLinkDefList">数据链接定义列表</param>
        /// <param name="captionLookupColumn">描述字段带出</param>
        /// <returns>数据表</returns>
        public static IDataTable GetDataIncludeEnum(IDataQuery dataQuery, NameValueSet entityKeys, IContext rolContext, IList<DataLinkDefine> dataLinkDefList,
                                                     ref Dictionary<int, int> captionLookupColumn)
        {
            // The caller's caption map is cleared, so after the call it holds only the lookups
            // added here. It must be non-null.
            captionLookupColumn.Clear();

            //数据定义
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            // Every link becomes a value column, in list order.
            foreach (DataLinkDefine dataLinkDefine in dataLinkDefList)
            {
                dataQuery.AddColumn(dataLinkDefine);

                //关联指标
                int fieldId;
                // A caption lookup is added only for selector-bound links whose LinkExpression is
                // a plain field ID. Expression-based links get no caption column.
                if (dataLinkDefine.SelectorViewID > 0 && int.TryParse(dataLinkDefine.LinkExpression, out fieldId))
                {
                    FieldDefine fieldDefine = controller.QueryFieldDefine(fieldId);
                    if (fieldDefine != null)
                    {
                        int linkDataIndex = dataQuery.AddComplexCaptionLookupColumn(fieldDefine, dataLinkDefine.SelectorViewID);
                        // Link ID to caption-column index. Add throws on a repeated link ID.
                        captionLookupColumn.Add(dataLinkDefine.ID, linkDataIndex);
                    }
                }
            }
            // Master keys are set after the columns, just before execution.
            dataQuery.MasterKeys = entityKeys;

            // The caller owns the returned table.
            return dataQuery.ExecuteQuery(rolContext);
        }

        /// <summary>
        /// 添加固定数据和浮动区列排序
        /// </summary>
        /// <param name="dataRegionDefine">数据区域定义</param>
        /// <param name="dataQuery">查询器</param>
        /// <param name="context">上下文</param>
        public static void AddFloatKeysToOrderColumn(DataRegionDefine dataRegionDefine, ICommonQuery dataQuery, IContext context)
        {
            // Only regions backed by a single storage table get an ordering. For other regions the
            // query is left unchanged.
            if (dataRegionDefine != null && dataRegionDefine.SingleTableID > 0)
            {
                //数据定义
                IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

                //存储表定义
                TableDefine tableDefine = controller.QueryTableDefine(dataRegionDefine.SingleTableID);
                // An unknown table also leaves the query untouched.
                if (null == tableDefine)
                {
                    return;
                }
                // Orders by every business key of the table, in key declaration order, so rows
                // come back in a stable key order.
                for (int i = 0; i < tableDefine.BizKeyFieldsID.Length; i++)
                {
                    int fieldId = tableDefine.BizKeyFieldsID[i];
                    //指标定义
                    FieldDefine fieldDefine = controller.QueryFieldDefine(fieldId);
                    // The field definition is passed as looked up, without a null check.
                    dataQuery.AddOrderByItem(fieldDefine, false);
                }
            }
        }

        /// <summary>
        /// 获取录入数据--枚举型数据增强
        /// </summary>
        /// <param name="dataQuery">查询规则</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="dataLinkDefList">数据链接定义列表</param>
        /// <param name="captionLookupColumn">描述字段带出</param>
        /// <param name="aRuntimeController">数据定义接口</param>
        /// <returns>数据表</returns>
        public static IDataTable GetDataIncludeEnum(IDataQuery dataQuery, IContext rolContext, IList<DataLinkDefine> dataLinkDefList,
                                                     ref Dictionary<int, int> captionLookupColumn, IDataDefinitionsRuntimeController aRuntimeController)
        {
            // Unlike the other overload, this one sets no master keys, so the caller must set them
            // on dataQuery beforehand. It also uses the controller it is given.
            captionLookupColumn.Clear();

            foreach (DataLinkDefine dataLinkDefine in dataLinkDefList)
            {
                dataQuery.AddColumn(dataLinkDefine);

                //关联指标
                int fieldId;
                // Any link whose expression is a plain field ID is looked up, whether or not it
                // has a selector view.
                if (int.TryParse(dataLinkDefine.LinkExpression, out fieldId))
                {
                    FieldDefine fieldDefine = aRuntimeController.QueryFieldDefine(fieldId);
                    // CLOB fields never get a caption lookup column here, even when
                    // selector-bound.
                    if (fieldDefine != null && fieldDefine.Type != FieldType.FIELDTYPE_CLOB && dataLinkDefine.SelectorViewID > 0)
                    {
                        int linkDataIndex = dataQuery.AddComplexCaptionLookupColumn(fieldDefine, dataLinkDefine.SelectorViewID);
                        captionLookupColumn.Add(dataLinkDefine.ID, linkDataIndex);
                    }
                }
            }

            // Runs the query as configured by the caller plus the columns added here.
            return dataQuery.ExecuteQuery(rolContext);
        }

        /// <summary>
        /// 获取空数据表--枚举型增强
        /// </summary>
        /// <param name="dataQuery">查询规则</param>
        /// <param name="entityKeys">维度集</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="dataLinkDefList">数据链接定义列表</param>
        /// <param name="dataLinkIndex">数据链接列</param>
        /// <param name="captionLookupColumn">描述字段带出</param>
        /// <returns>数据表</returns>
        public static IDataTable GetEmptyDataIncludeEnum(IDataQuery dataQuery, NameValueSet entityKeys, IContext rolContext, IList<DataLinkDefine> dataLinkDefList,
                                                          ref Dictionary<int, int> dataLinkIndex,
                                                          ref Dictionary<int, int> captionLookupColumn)
        {
            // Only the caption map is cleared. dataLinkIndex is not, so it must arrive empty or
            // without these link IDs, or Add throws.
            captionLookupColumn.Clear();

            //数据定义
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            int columnIndex;
            foreach (DataLinkDefine dataLinkDefine in dataLinkDefList)
            {
                columnIndex = dataQuery.AddColumn(dataLinkDefine);
                // Link ID to value-column index, in list order.
                dataLinkIndex.Add(dataLinkDefine.ID, columnIndex);

                //关联指标
                int fieldId;
                // Same caption rule as the first GetDataIncludeEnum overload: selector-bound links
                // with a numeric field ID.
                if (dataLinkDefine.SelectorViewID > 0 && int.TryParse(dataLinkDefine.LinkExpression, out fieldId))
                {
                    FieldDefine fieldDefine = controller.QueryFieldDefine(fieldId);
                    if (fieldDefine != null)
                    {
                        int linkDataIndex = dataQuery.AddComplexCaptionLookupColumn(fieldDefine, dataLinkDefine.SelectorViewID);
                        captionLookupColumn.Add(dataLinkDefine.ID, linkDataIndex);
                    }
                }
            }
            // Master keys are still set, so the column metadata reflects the unit context.
            dataQuery.MasterKeys = entityKeys;
            // "1=0" never matches, so the result has the full column layout and no rows.
            dataQuery.RowFilter = "1=0";
            return dataQuery.ExecuteQuery(rolContext);
        }

        /// <summary>
        /// 获取时期信息
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <returns>实体和实体下面的子实体</returns>
        private static ICollection<IDataRow> GetPeriodList(int taskId, IContext rolContext)
        {
            //单位实体
            EntityViewDefine entityDefine = GetEntityViewDefine(taskId, rolContext);
            //实体查询
            IEntityQuery entityReadAccess = DefaultDataAccessProvider.NewEntityQuery(rolContext);

            // The rows come from the task's non-period master entity view loaded through
            // GetEntityTable, without all columns and with authority filtering. The settings made
            // on entityReadAccess just above do not affect that load.
            using (IEntityTable entityTable = GetEntityTable(rolContext, entityDefine, false))
            {
                entityReadAccess.QueryVersionDate = TableDefine.DateVersionForAll;
                entityReadAccess.FilterRowByAuthority = false;

                // Returns the rows of the using-scoped table, or null when it is missing or empty.
                if (null != entityTable && entityTable.Count > 0)
                {
                    ICollection<IDataRow> dataRows = entityTable.GetAllRows();
                    return dataRows;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取固定数据递增定义
        /// </summary>
        /// <param name="fromId">表单ID</param>
        /// <param name="dataRegId">数据区域ID</param>
        /// <param name="masterKeys">维度集</param>
        /// <param name="rTable">表</param>
        /// <param name="dataLinkdef">数据链接定义</param>
        /// <param name="ver">版本</param>
        /// <param name="cellValue">单元格值</param>
        /// <param name="captionLookupColumn">描述字段XXX关联表列索引</param>
        /// <returns>固定数据递增定义</returns>
        public static FixedDataIncrmtDefine GetFixDataIncrmtDefine(int fromId, int dataRegId, NameValueSet masterKeys, IDataTable rTable, DataLinkDefine dataLinkdef,
            int ver, string cellValue, Dictionary<int, int> captionLookupColumn)
        {
            // The record captures form, region, unit keys as text, link and version.
            FixedDataIncrmtDefine fixedDataIncrmtDefine = new FixedDataIncrmtDefine()
                                                            {
                                                                FormId = fromId,
                                                                DataRegionId = dataRegId,
                                                                DimensionData = masterKeys.ToString(),
                                                                DataLinkId = dataLinkdef.ID,
                                                                VersionId = ver,
                                                            };
            // For selector-bound links the caption is also stored.
            if (dataLinkdef.SelectorViewID > 0)
            {
                int captionColumn;
                // When the map has no entry for the link, captionColumn stays 0 and column 0 is
                // read.
                captionLookupColumn.TryGetValue(dataLinkdef.ID, out captionColumn);
                // Reads from the first row, so rTable must contain at least one row.
                string descData = rTable[0].GetAsString(captionColumn);

                fixedDataIncrmtDefine.DescData = descData;
            }

            return fixedDataIncrmtDefine;
        }

        /// <summary>
        /// 获取浮动数据递增定义
        /// </summary>
        /// <param name="entityKeys">实体键</param>
        /// <param name="dataAreaCode">分区</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="fromId">区域ID</param>
        /// <param name="dataRegId">数据定义ID</param>
        /// <param name="ver">版本</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="rowKeys">维度集</param>
        /// <param name="operateType">操作类型</param>
        /// <returns>浮动数据递增定义</returns>
        public static FloatDataIncrmtDefine GetFloatDataIncrmtDefine(NameValueSet entityKeys,
                                                        string dataAreaCode, int taskId, int fromId, int dataRegId,
                                                        int ver, IContext rolContext, DimValueSet rowKeys,OperateType operateType)
        {
            // Snapshots the current stored values of one floating row before it changes.
            FloatDataIncrmtDefine floatDataIncrmtDefine = new FloatDataIncrmtDefine();
            // The query returns the link columns of the region.
            IList<DataLinkDefine> regionLinks = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllLinksInRegion(dataRegId);
            // Copies the region's links, or uses an empty list when the controller returns null.
            List<DataLinkDefine> regionInputLinksBs = regionLinks == null ? new List<DataLinkDefine>() : new List<DataLinkDefine>(regionLinks);
            Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();
            //获取规则
            IDataTable dataTable = GetFloadData(entityKeys, dataAreaCode, taskId, rolContext, regionInputLinksBs, ref captionLookupColumn, rowKeys);

            FloadDataDesc floadDataDesc = null;
            // When no stored row exists, floadDataDesc stays null and null is what gets
            // serialized.
            if (null != dataTable && dataTable.Count > 0)
            {
                Dictionary<string, object> floadData = new Dictionary<string, object>();
                IDataRow dataRow = dataTable[0];
                // Columns with no data link are skipped. Each remaining column is stored as link
                // ID text to string value.
                for (int i = 0; i < dataRow.FieldsInfo.FieldCount; i++)
                {
                    DataLinkDefine dataLink = dataRow.FieldsInfo.GetDataLink(i);
                    if (null == dataLink)
                    {
                        continue;
                    }
                    // Add throws if two columns report the same link ID.
                    floadData.Add(dataLink.ID.ToString(), dataRow.GetAsString(i));
                }
                floadDataDesc = new FloadDataDesc { FloadData = floadData };
            }
            floatDataIncrmtDefine.FormId = fromId;
            floatDataIncrmtDefine.DataRegionId = dataRegId;
            floatDataIncrmtDefine.OperateType = operateType;
            floatDataIncrmtDefine.OriginalData = DataSerializer.Serialize(floadDataDesc);
            // rowKeys must be non-null here, since ToString is called on it.
            floatDataIncrmtDefine.RowKeys = rowKeys.ToString();
            floatDataIncrmtDefine.VersionId = ver;
            return floatDataIncrmtDefine;
        }

        /// <summary>
        /// 获取浮动数据递增定义
        /// </summary>
        /// <param name="dataRow">数据行</param>
        /// <param name="dataAreaCode">分区</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="fromId">区域ID</param>
        /// <param name="dataRegId">数据定义ID</param>
        /// <param name="ver">版本</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="rowKeys">维度集</param>
        /// <param name="operateType">操作类型</param>
        /// <param name="captionLookupColumns">关联表列ID映射表</param>
        /// <returns>浮动数据递增定义</returns>
        public static FloatDataIncrmtDefine GetFloatDataIncrmtDefine(IDataRow dataRow,
                                                                string dataAreaCode, int taskId, int fromId, int dataRegId,
                                                                int ver, IContext rolContext, DimValueSet rowKeys, OperateType operateType, Dictionary<int, int> captionLookupColumns)
        {
            // Builds the same record from a row the caller already holds, so no query is run.
            FloatDataIncrmtDefine floatDataIncrmtDefine = new FloatDataIncrmtDefine();
            if (null == dataRow)
            {
                // A null row gives an empty record with default field values.
                return floatDataIncrmtDefine;
            }

            if (null == dataRow.FieldsInfo)
            {
                return floatDataIncrmtDefine;
            }

            FloadDataDesc floadDataDesc = null;
            Dictionary<string, object> floadData = new Dictionary<string, object>();
            // Keeps only columns that have both a data link and a field definition. Values are
            // read by link rather than by index.
            for (int i = 0; i < dataRow.FieldsInfo.FieldCount; i++)
            {
                DataLinkDefine dataLinkDefine = dataRow.FieldsInfo.GetDataLink(i);
                if(null != dataLinkDefine && null!=dataRow.FieldsInfo.GetFieldDefine(i))
                {
                    floadData.Add(dataLinkDefine.ID.ToString(), dataRow.GetAsString(dataLinkDefine));
                }
            }
            // Unlike the query-based overload, the description is always non-null, even when it
            // holds no values.
            floadDataDesc = new FloadDataDesc { FloadData = floadData };

            floatDataIncrmtDefine.FormId = fromId;
            floatDataIncrmtDefine.DataRegionId = dataRegId;
            floatDataIncrmtDefine.OperateType = operateType;
            floatDataIncrmtDefine.OriginalData = DataSerializer.Serialize(floadDataDesc);
            // As above, rowKeys must be non-null.
            floatDataIncrmtDefine.RowKeys = rowKeys.ToString();
            floatDataIncrmtDefine.VersionId = ver;
            return floatDataIncrmtDefine;
        }

        /// <summary>
        /// 获取实体表列定义中的枚举项映射表
        /// </summary>
        /// <param name="totalFields">数据表数据</param>
        /// <param name="levels">实体视图ID</param>
        /// <returns>枚举项映射表</returns>
        private static Dictionary<string, Dictionary<int, string>> GetEnumLevels(string totalFields, string levels)
        {
            // Null is returned when either input is empty.
            Dictionary<string, Dictionary<int, string>> resultDictionary = null;

            if (!string.IsNullOrEmpty(totalFields) && !string.IsNullOrEmpty(levels))
            {
                // Count() on a string counts characters, so this is only a capacity hint.
                resultDictionary = new Dictionary<string, Dictionary<int, string>>(totalFields.Count());

                // Total fields are separated by ';' and levels by ','.
                string[] strFileds = totalFields.Split(';');

                string[] strLevels = levels.Split(',');

                if (strFileds.Length > 0)
                {
                    //每层的标题 值= 当前层
                    int index = 1;

                    IDataDefinitionsRuntimeController drController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

                    for (int i = 0; i < strFileds.Length; i++)
                    {
                        // Level field IDs configured for the enum field expression.
                        IList<int> fieldIds = EnumLevelProvider.GetEnumLevelFieldidsByField(strFileds[i]);


                        //枚举项
                        if (fieldIds != null && fieldIds.Count > 0)
                            if (!string.IsNullOrEmpty(levels))
                            {

                                Dictionary<int, string> field2Desc = new Dictionary<int, string>();

                                for (int j = 0; j < strLevels.Length; j++)
                                {

                                    // Matches only when the next requested level equals the
                                    // counter and a field exists at that position. Example: levels
                                    // "1,2" and fieldIds [10,11,12] take 10 then 11, leaving the
                                    // counter at 3 for the next total field. int.Parse throws on a
                                    // non-numeric level.
                                    if (fieldIds.Count > index && int.Parse(strLevels[j]) == index)
                                    {

                                        #region 每个树结构维度

                                        //字段定义Id
                                        int fieldId = fieldIds[index - 1];

                                        FieldDefine fieldDefine = drController.QueryFieldDefine(fieldId);

                                        // The expression is the field code, qualified as
                                        // Table[Code] when the field has a table name.
                                        string tableName = fieldDefine.TableName;

                                        string expr = fieldDefine.Code;

                                        if (!string.IsNullOrEmpty(tableName))
                                        {
                                            expr = tableName + "[" + fieldDefine.Code + "]";
                                        }

                                        field2Desc.Add(fieldId, expr);

                                        #endregion

                                        // Advances only after a match, so the levels must be
                                        // listed in ascending order.
                                        index++;

                                    }
                                }

                                // Fields that produced no level are left out.
                                if (field2Desc.Count > 0)
                                {
                                    resultDictionary.Add(strFileds[i], field2Desc);
                                }
                            }
                    }
                }

            }
            // May be null (empty inputs) or an empty dictionary.
            return resultDictionary;
        }

        /// <summary>
        ///  获取实体表列定义中的枚举项映射表
        /// </summary>
        /// <param name="totalingInfo">分类汇总配置</param>
        /// <returns>枚举项映射表</returns>
        private static Dictionary<string, Dictionary<int, string>> GetEnumLevels(TotalingInfo totalingInfo)
        {
            // Null when either the total fields or the levels are missing. totalingInfo itself
            // must be non-null.
            if (string.IsNullOrEmpty(totalingInfo.Total) || string.IsNullOrEmpty(totalingInfo.Level))
            {
                return null;
            }

            // Total codes separated by ';', each in table[field] form, parsed by EnumLevelProvider
            // below.
            List<string> totalCodes = totalingInfo.Total.Split(';').ToList();
            //层级
            List<string> totalLevels = totalingInfo.Level.Split(',').ToList();

            // The selected levels arrive as "dimFieldId_levelFieldId" tokens separated by ','.
            if (totalCodes.Count() < 1 || totalLevels.Count() < 1)
            {
                return null;
            }
            // One entry per total code that has at least one selected level.
            Dictionary<string, Dictionary<int, string>> resultDictionary = new Dictionary<string, Dictionary<int, string>>(totalCodes.Count());
            IDataDefinitionsRuntimeController drController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (string totalCode in totalCodes)
            {
                //层级对应的指标ID
                IList<int> levelFieldIds = EnumLevelProvider.GetEnumLevelFieldidsByField(totalCode);
                // Total codes without configured level fields are skipped.
                if (null == levelFieldIds)
                {
                    continue;
                }
                if (levelFieldIds.Count == 1 && levelFieldIds[0] == 1)
                {
                    //只需要在保持代码下显示就代表没有层级
                    continue;
                }
                string tableCode;
                string fieldCode;
                // Splits the total code into table code and field code.
                EnumLevelProvider.ParseTotalCodeExp(totalCode, out tableCode, out fieldCode);

                //维度所在的表定义
                TableDefine tableDefine = drController.QueryTableDefineByCode(tableCode);
                //所属维度的视图，实际上是tableCode的关联视图
                FieldDefine dimFieldDefine = drController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);

                // Skipped when the field is not found in that table.
                if (null == dimFieldDefine)
                {
                    continue;
                }
                Dictionary<int, string> field2Desc = new Dictionary<int, string>();
                // Level fields are visited in their configured order.
                foreach (int levelFieldId in levelFieldIds)
                {
                    FieldDefine fieldDefine = drController.QueryFieldDefine(levelFieldId);
                    if (null == fieldDefine)
                    {
                        continue;
                    }
                    //表代码[字段代码]
                    string tableAndFieldCode = string.Empty;
                    // Without a table name the expression stays empty.
                    if (!string.IsNullOrEmpty(fieldDefine.TableName))
                    {
                        tableAndFieldCode = fieldDefine.TableName + "[" + fieldDefine.Code + "]";
                    }

                    //在层级设置中找到匹配的指标且不相等
                    if (totalLevels.Contains(dimFieldDefine.ID + "_" + levelFieldId) && !totalCode.Equals(tableAndFieldCode))
                    {
                        // A level is kept when "dimFieldId_levelFieldId" is among the selected
                        // levels and its expression differs from the total code itself. Example:
                        // dimension field 501, level field 602, levels "501_602,501_603" include
                        // 602.
                        field2Desc.Add(levelFieldId, tableAndFieldCode);
                    }
                }
                if (field2Desc.Count > 0)
                {
                    // Only total codes that kept at least one level are returned.
                    resultDictionary.Add(totalCode, field2Desc);
                }
            }
            // Never null past the checks at the top, though it may be empty.
            return resultDictionary;
        }

        /// <summary>
        /// 获取带有枚举型字段的数据
        /// </summary>
        /// <param name="fieldDefines">指标集合</param>
        /// <param name="rolContext">上下文</param>
        /// <param name="formId">表单ID</param>
        /// <param name="entityKeys">维度集合</param>
        /// <param name="dataQuery">数据查询规则</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        /// <param name="totalDataLinkDefList"> </param>
        /// <param name="captionLookupColumn">创建枚举字段列映射表</param>
        /// <param name="totalingInfo">分类汇总配置</param>
        /// <returns>数据</returns>
        public static IReadonlyTable AddGroupingFields(Dictionary<string, FieldDefine> fieldDefines, IContext rolContext, int formId,
                                        NameValueSet entityKeys, IGroupingQuery dataQuery,
                                        IList<DataLinkDefine> dataLinkDefList,
                                        ref IList<DataLinkDefine> totalDataLinkDefList,
                                        ref Dictionary<int, int> captionLookupColumn,
                                        TotalingInfo totalingInfo)
        {
            // Without a totaling configuration no query is run and null is returned.
            if (null == totalingInfo)
            {
                return null;
            }
            try
            {
                // Maps each total code to its selected level fields.
                Dictionary<string, Dictionary<int, string>> enumLevel = GetEnumLevels(totalingInfo);
                if (enumLevel != null)
                {
                    // The raw total codes, in configured order, which later drives the grouping
                    // column order.
                    string totalingset = totalingInfo.Total;
                    string[] total = totalingset.Split(';');
                    List<string> validTotalFields = new List<string>();

                    IDataDefinitionsRuntimeController drController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

                    // Every link is appended to totalDataLinkDefList and added as a value column,
                    // even when no grouping applies to it.
                    foreach (DataLinkDefine dataLinkDefine in dataLinkDefList)
                    {
                        totalDataLinkDefList.Add(dataLinkDefine);

                        //将gridcell.tag与select.value关联
                        dataQuery.AddColumn(dataLinkDefine);

                        int fieldId;
                        // Caption and grouping rules apply only to links whose expression is a
                        // plain field ID.
                        if (int.TryParse(dataLinkDefine.LinkExpression, out fieldId))
                        {
                            FieldDefine fieldDefine = drController.QueryFieldDefine(fieldId);
                            if (null != fieldDefine)
                            {
                                // CLOB fields keep their value column but get no caption lookup
                                // and cannot enable grouping.
                                if (fieldDefine.Type == FieldType.FIELDTYPE_CLOB)
                                {
                                    continue;
                                }
                                if (dataLinkDefine.SelectorViewID > 0)
                                {
                                    //对于带出字段，捕获它真正的含义
                                    int columnId = dataQuery.AddComplexCaptionLookupColumn(fieldDefine, dataLinkDefine.SelectorViewID);
                                    // Link ID to caption-column index. Add throws if the same link
                                    // comes twice.
                                    captionLookupColumn.Add(dataLinkDefine.ID, columnId);
                                }

                                FieldDefine find;
                                // fieldDefines is keyed by "regionId_linkId". A link found there
                                // enables every total code whose field code equals its field's
                                // code, compared without regard to case.
                                if (fieldDefines.TryGetValue(dataLinkDefine.DataRegionID + "_" + dataLinkDefine.ID, out find))
                                {
                                    foreach (string t in total)
                                    {
                                        string tableCode;
                                        string fieldCode;
                                        EnumLevelProvider.ParseTotalCodeExp(t, out tableCode, out fieldCode);
                                        if (string.Compare(fieldCode, find.Code, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            // The same total code can be added more than once if
                                            // several links match it; later code only checks
                                            // membership.
                                            validTotalFields.Add(t);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Adds the lookup and group-by columns, driven by the configured total order.
                    AddGradeFieldsByOrder(dataQuery, enumLevel, total, validTotalFields);
                }
                // Set whether or not any grouping columns were added.
                dataQuery.SortGroupingAndDetailRows = true;
                return dataQuery.ExecuteQuery(rolContext);
            }
            catch (Exception exc)
            {
                // On any failure the user's saved total profile for this form and the first link's
                // region is deleted, so a broken setting is not reused.
                if (null != dataLinkDefList && dataLinkDefList.Count > 0)
                {
                    TotalSetProfileProvider.DeleteProfile(Context.GetRolContext(rolContext).UserID, formId,
                                                          dataLinkDefList[0].DataRegionID);
                }
                // Only the original message is kept in the new exception, behind a fixed prefix.
                throw new Exception("分级合计数据查询出错！<br />" + exc.Message);
            }
        }

        /// <summary>
        /// 添加分级合计字段
        /// </summary>
        /// <param name="grpQuery">查询组</param>
        /// <param name="totalCode">分级合计代码</param>
        /// <param name="totalFields">分级合计字段</param>
        /// <param name="validTotalFields">汇总字段</param>
        private static void AddGradeFieldsByOrder(IGroupingQuery grpQuery,
            IDictionary<string, Dictionary<int, string>> totalCode, IEnumerable<string> totalFields, IList<string> validTotalFields)
        {
            // Nothing to add when no levels were resolved.
            if (totalCode == null || totalCode.Count <= 0)
            {
                return;
            }

            // Follows the configured total order rather than dictionary order, which decides the
            // order of the group-by columns.
            foreach (string tf in totalFields)
            {
                Dictionary<int, string> lv;
                // A total code is skipped unless a link enabled it and it has at least one level.
                if (!validTotalFields.Contains(tf) || !totalCode.TryGetValue(tf, out lv) || lv.Count <= 0)
                {
                    continue;
                }
                //表代码与列代码
                string tableCode;
                string fieldCode;
                EnumLevelProvider.ParseTotalCodeExp(tf, out tableCode, out fieldCode);

                // For each level field, a lookup column joins the dimension field with the level
                // field. Its index becomes a group-by column.
                foreach (var kvp in totalCode[tf])
                {
                    IDataDefinitionsRuntimeController drController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                    FieldDefine levelField = drController.QueryFieldDefine(kvp.Key);

                    IDataDefinitionsRuntimeController adrController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                    TableDefine tableDefine = adrController.QueryTableDefineByCode(tableCode);

                    //查找lookup列
                    FieldDefine dimsField = adrController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
                    // tableDefine must exist, because its ID is read without a check.
                    int columnIndex = grpQuery.AddLookupColumn(dimsField, levelField);

                    // The summarizing group is created lazily with sum as the method, on the first
                    // column only.
                    if (grpQuery.GrpByColumns == null)
                    {
                        grpQuery.GrpByColumns = new GrpBySummarizingGroup(SummarizingMethod.SUMMARIZING_SUM);
                    }
                    grpQuery.GrpByColumns.Add(columnIndex);
                }
            }

        }



        /// <summary>
        /// 将分级合计设置转换为分级合计定义
        /// </summary>
        /// <param name="totalSetDef">分类汇总配置</param>
        /// <returns>分级合计定义</returns>
        public static DataRegTotalInfo GetDataRegTotalInfo(TotalSetDef totalSetDef)
        {
            // Null when there is no setting or either part of it is empty.
            if (null == totalSetDef)
            {
                return null;
            }
            if (string.IsNullOrEmpty(totalSetDef.FloadTotalCode) || string.IsNullOrEmpty(totalSetDef.FloadGrade))
            {
                return null;
            }

            //分级合计字段
            List<string> totalFieldsKey = new List<string>();

            //索引值和分级合计字段映射表
            Dictionary<string, int> totalFieldsKeyMapIndex = new Dictionary<string, int>();

            //索引值和合计字段的关联指标映射表
            Dictionary<int, string> totalFieldsKeyMapLinkField = new Dictionary<int, string>();

            //索引值和分级长度映射表
            Dictionary<string, int> totalFieldsKeyMapLen = new Dictionary<string, int>();

            //grpflag和索引值映射表
            Dictionary<int, int> grpflagMapTotalIndex = new Dictionary<int, int>();

            //分级合计所在的树型结构在指标列表中的索引映射表
            Dictionary<string, int> totalTreeFieldsMapIndex = new Dictionary<string, int>();

            // Leading and trailing separators are trimmed so that Split does not yield empty edge
            // items.
            string totalfield = totalSetDef.FloadTotalCode.Trim(';');

            //分类汇总字段
            List<string> totalFileds = totalfield.Split(';').ToList();

            string totalgradeTemp = totalSetDef.FloadGrade.Trim(',');
            //分类汇总层级
            List<string> totalgrades = totalgradeTemp.Split(',').ToList();

            //数据定义
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //字段在数据源中的索引
            int sourceIndex = 1;

            // Each total code is expanded into its configured level fields.
            foreach (string totalFiled in totalFileds)
            {
                //各级字段ID
                IList<int> fieldIds = EnumLevelProvider.GetEnumLevelFieldidsByField(totalFiled);

                // Codes with no level fields are skipped.
                if (null == fieldIds || fieldIds.Count < 1)
                {
                    continue;
                }
                //表代码与列代码
                string tableCode;
                string fieldCode;
                // Splits the total code into table code and field code.
                EnumLevelProvider.ParseTotalCodeExp(totalFiled, out tableCode, out fieldCode);

                //存储表
                TableDefine tableDefine = controller.QueryTableDefineByCode(tableCode);
                //指标，实际上是存储表中定义的枚举型指标
                FieldDefine keyField = controller.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);

                // Level fields are visited in configured order. Missing definitions are skipped
                // before a position is used.
                foreach (int levelFieldId in fieldIds)
                {
                    FieldDefine levelField = controller.QueryFieldDefine(levelFieldId);
                    if (null == levelField)
                    {
                        continue;
                    }

                    // 组合层级指标ID与数据源索引
                    string tableAndFieldCode = levelFieldId + "_" + sourceIndex;
                    // The key embeds the current position, which advances on every insertion, so
                    // each level field gets a fresh key. Example: level fields 602 and 603 become
                    // "602_1" and "603_2".
                    if (!totalTreeFieldsMapIndex.ContainsKey(tableAndFieldCode))
                    {
                        totalTreeFieldsMapIndex.Add(tableAndFieldCode, sourceIndex++);
                    }

                    //接受前台指定的分级合计字段的层级并在树型结构定义中该层级的指标还保持一致
                    if (null != totalgrades && totalgrades.Contains(keyField.ID + "_" + levelFieldId) == false)
                    {
                        // Levels the user did not select are dropped here, but they have already
                        // used up a position.
                        continue;
                    }


                    // Keys of the selected levels, in order.
                    totalFieldsKey.Add(tableAndFieldCode);

                    // Maps each selected key to the enum key field's ID, not to a position.
                    if (!totalFieldsKeyMapIndex.ContainsKey(tableAndFieldCode))
                    {
                        totalFieldsKeyMapIndex.Add(tableAndFieldCode, keyField.ID);
                    }

                    //层级枚举关联ID和表代码+列代码
                    if (!totalFieldsKeyMapLinkField.ContainsKey(keyField.ID))
                    {
                        // Filled only with empty strings here. It just records which key fields
                        // take part.
                        totalFieldsKeyMapLinkField.Add(keyField.ID, string.Empty);
                    }

                    // When the level field's Calculation has no GetLevelCode call
                    // (case-insensitive), the length comes from the field's Size, but only for
                    // fields whose Title equals the fixed caption compared here.
                    if (string.IsNullOrEmpty(levelField.Calculation) || levelField.Calculation.ToUpper().IndexOf("GetLevelCode".ToUpper(), StringComparison.Ordinal) <=-1)
                    {
                        //树型结构部署的代码指标长度和索引值映射表，用于数据构建的时候，截取数据
                        if (levelField.Title.Equals("代码") && !totalFieldsKeyMapLen.ContainsKey(tableAndFieldCode))
                        {
                            totalFieldsKeyMapLen.Add(tableAndFieldCode, levelField.Size);
                        }
                    }
                    else
                    {

                        // Otherwise the text between the first and last double quote is split on
                        // ',' into segment lengths.
                        int si = levelField.Calculation.IndexOf('\"') + 1;

                        int len = levelField.Calculation.LastIndexOf('\"') - si;

                        // 树型部署的各层级构建
                        string[] levelStrs = levelField.Calculation.Substring(si, len).Split(',');

                        // The single character just before the last comma is read as the 1-based
                        // level. Example: GetLevelCode("2,2,3",2,DM) gives segments [2,2,3] and
                        // level 2. Only one digit is read.
                        int ind = levelField.Calculation.LastIndexOf(',') - 1;

                        // 层级指标代表的位置索引+1
                        int lvInd = int.Parse(levelField.Calculation.Substring(ind, 1));

                        // 计算层级长度
                        int leg = 0;
                        // The level length is the sum of the first lvInd segments. In the example
                        // it is 2+2 = 4.
                        for (int k = 0; k < lvInd; k++)
                        {
                            leg += int.Parse(levelStrs[k]);
                        }
                        // Only positive lengths are stored, and the first one stored for a key
                        // wins.
                        if (leg > 0 && !totalFieldsKeyMapLen.ContainsKey(tableAndFieldCode))
                        {
                            totalFieldsKeyMapLen.Add(tableAndFieldCode, leg);
                        }

                    }
                }
            }

            // Flags are assigned in insertion order as 2^index−1, counting down. Example: three
            // keys get flags 3, 1 and 0, each mapped to its key field ID.
            int index = totalFieldsKeyMapIndex.Count - 1;
            //将索引和总合字段映射表中存储的key和其层级映射表
            int grpflag;
            foreach (var kvp in totalFieldsKeyMapIndex)
            {
                grpflag = (int)Math.Pow(2, index) - 1;
                grpflagMapTotalIndex.Add(grpflag, kvp.Value);
                index--;
            }
            // The constructor takes the maps in this exact order.
            return new DataRegTotalInfo(totalFieldsKey, totalFieldsKeyMapIndex, totalFieldsKeyMapLinkField, totalFieldsKeyMapLen, grpflagMapTotalIndex, totalTreeFieldsMapIndex);
        }

        /// <summary>
        /// 获取区域分级数据
        /// </summary>
        /// <param name="rTable">只读表</param>
        /// <param name="totalSetDef">分类汇总配置</param>
        /// <param name="fieldToDataLink">指标到数据链接</param>
        /// <param name="dataRegTotalInfo">数据区域树结构定义</param>
        /// <param name="notExistCodes">代码和行号映射表</param>
        /// <returns>区域分级数据</returns>
        [Obsolete("由于数据访问提供新的分级合计方式，本方法已失效。", false)]
        public static List<IDataRow> GetRegionTotalData(IReadonlyTable rTable, TotalSetDef totalSetDef,
            Dictionary<int, DataLinkDefine> fieldToDataLink, ref DataRegTotalInfo dataRegTotalInfo, ref Dictionary<string, int> notExistCodes)
        {
            // The ref argument is overwritten with a freshly computed structure.
            dataRegTotalInfo = GetDataRegTotalInfo(totalSetDef);
            if (null == dataRegTotalInfo)
            {
                // Empty list when the setting gives no structure; otherwise null.
                return new List<IDataRow>();
            }
            return null;
        }

        /// <summary>
        /// 根据分页信息获取当前页数据
        /// </summary>
        /// <param name="totalTable">只读表</param>
        /// <param name="pageSetInfo">分页信息</param>
        /// <returns>当前页数据</returns>
        [Obsolete("由于数据访问提供新的分级合计方式，本方法已失效。", false)]
        public static List<IDataRow> GetCurPageTotalData(List<IDataRow> totalTable, ref PageSetDef pageSetInfo)
        {
            // A null or empty table, or no paging info, returns the input unchanged.
            if (totalTable == null || totalTable.Count < 1 || pageSetInfo == null)
            {
                return totalTable;
            }
            //未开启汇总和分级,那么不进行分级数据分页
            if (!DataOptions.PageWhenGradeTotal || pageSetInfo.PageSize <= 0)
            {
                // Paging applies only when the option is on and the page size is positive.
                return totalTable;
            }
            //进行分级分页
            pageSetInfo.DataCount = totalTable.Count - 1;
            // Row 0 is a header and is not counted. The page count rounds up. Example: 26 rows
            // give DataCount 25, and page size 10 gives 3 pages.
            pageSetInfo.PageCount = (pageSetInfo.DataCount % pageSetInfo.PageSize) > 0 ? pageSetInfo.DataCount / pageSetInfo.PageSize + 1 : pageSetInfo.DataCount / pageSetInfo.PageSize;
            // PageIndex is zero-based. Example: PageIndex 2 starts at data row 20.
            int startIndex = pageSetInfo.PageSize * pageSetInfo.PageIndex;
            // Stops at DataCount on the last partial page. Example: start 20 leaves 5 rows, which
            // is less than 10, so the end is 25.
            int endIndex = pageSetInfo.PageSize > (pageSetInfo.DataCount - startIndex) ? pageSetInfo.DataCount : (startIndex + pageSetInfo.PageSize);
            List<IDataRow> curPageDatas = new List<IDataRow>();
            //加入表头
            curPageDatas.Add(totalTable[0]);
            //加入分页数据
            for (int k = startIndex; k < endIndex; k++)
            {
                // k+1 skips the header in the source list.
                curPageDatas.Add(totalTable[k + 1]);
            }
            return curPageDatas;
        }

        /// <summary>
        /// 判断本行数据中是否存在枚举代码在字典表中不存在
        /// </summary>
        /// <param name="context">上下文对象</param>
        /// <param name="dataRow">行数据</param>
        /// <param name="fieldToDataLink">字段与数据链接映射表</param>
        /// <param name="dataRegTotalInfo">数据区域树结构定义</param>
        /// <returns>是否存在枚举代码在字典表中不存在</returns>
        public bool IsEnumCodeExist(IContext context, IDataRow dataRow, Dictionary<int, DataLinkDefine> fieldToDataLink,
                                                    DataRegTotalInfo dataRegTotalInfo)
        {
            // An instance method because it reads the enum caches. It may rewrite the row's key
            // for dimensions whose code is not an enum key.
            int grpFlag = dataRow.GroupingFlag;
            bool existed = true;
            int fieldId = 0;
            // GradeTotalFields maps each level key to its dimension field ID.
            foreach (var kvp in dataRegTotalInfo.GradeTotalFields)
            {
                // Keys of the same dimension field that follow one another are handled once.
                // Starting from 0 means the first entry is always processed.
                if (kvp.Value.Equals(fieldId))
                {
                    continue;
                }
                fieldId = dataRegTotalInfo.GradeTotalFields[kvp.Key];
                DataLinkDefine currdataLink;
                // A dimension with no data link ends the check at once with false.
                if (!fieldToDataLink.TryGetValue(fieldId, out currdataLink) || currdataLink == null)
                {
                    return false;
                }

                // May fill the cache for the selector view.
                Dictionary<string, string> enumKeyValueSet = GetEnumKeyValueSet(context, currdataLink.SelectorViewID);
                //合计前的值
                string originalValue = dataRow.GetAsString(currdataLink);
                // A code missing from the enum keys is treated as a total row value. The row key
                // for that dimension is then replaced by the prefix form of the code for the row's
                // grouping level.
                if (null == enumKeyValueSet || !enumKeyValueSet.ContainsKey(originalValue))
                {
                    existed = false;
                    //数据定义
                    IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                    //简单操作
                    ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
                    FieldDefine currfieldDefine = controller.QueryFieldDefine(fieldId);
                    string keyName = simpleAccess.GetFieldDimensionName(currfieldDefine);
                    // The dimension name comes from the field definition so that it matches the
                    // row's key naming.
                    dataRow.RowKeys[keyName] = GetTotalFieldKey(originalValue, grpFlag, dataRegTotalInfo);
                }
            }
            // False once any code was missing; keys rewritten before that point stay changed.
            return existed;
        }

        /// <summary>
        /// 根据层级获取总合字段的键值
        /// </summary>
        /// <param name="originalValue">原始字段值</param>
        /// <param name="grpFlag">层级</param>
        /// <param name="dataRegTotalInfo">数据区域树结构定义</param>
        /// <returns>截取之后的字段值</returns>
        private static string GetTotalFieldKey(string originalValue, int grpFlag, DataRegTotalInfo dataRegTotalInfo)
        {
            // Flag −1 leaves the value as it is.
            if (grpFlag.Equals(-1))
            {
                return originalValue;
            }
            string totalFieldsKey = string.Empty;
            // Mirrors the flag scheme of GetDataRegTotalInfo: the first key gets 2^(n−1)−1, and
            // later keys count down.
            int i = dataRegTotalInfo.GradeLevel - 1;
            // The key at the row's level gives the prefix length. Example: "110105" with length 2
            // becomes "110000", the prefix padded with '0' back to the original length.
            foreach (var kvp in dataRegTotalInfo.GradeTotalFields)
            {
                //Math.Pow(2, i) - 1即grpFlag计算公式
                if (((int)Math.Pow(2, i--) - 1).Equals(grpFlag))
                {
                    int keyFieldLen;
                    if (!dataRegTotalInfo.GradeFieldsLen.TryGetValue(kvp.Key, out keyFieldLen))
                    {
                        // A key with no stored length stops the search. The value is then empty,
                        // or whatever an earlier match produced.
                        break;
                    }
                    int keyLen = originalValue.Length - keyFieldLen;
                    if (keyLen <= 0)
                    {
                        // Stops when the prefix would not be shorter than the value.
                        break;
                    }
                    totalFieldsKey = originalValue.Substring(0, keyFieldLen);
                    for (int j = 0; j < keyLen; j++)
                    {
                        totalFieldsKey += "0";
                    }
                }
            }
            // Empty string when no level matched.
            return totalFieldsKey;
        }



        /// <summary>
        /// 设置总合数据值及显示值
        /// </summary>
        /// <param name="dataRow">当前处理的数据行</param>
        /// <param name="realValue">数据值</param>
        /// <param name="showTitle">显示文本</param>
        /// <param name="grpFlag">分组值</param>
        /// <param name="dataLinkDefine">数据链接</param>
        /// <param name="linkField">关联指标</param>
        /// <param name="dataRegTotalInfo">数据区域树结构定义</param>
        public static void SetTotalCellData(IDataRow dataRow, ref string realValue, ref string showTitle, int grpFlag, DataLinkDefine dataLinkDefine, FieldDefine linkField, DataRegTotalInfo dataRegTotalInfo)
        {
            // Null parts of the structure are replaced with empty dictionaries, so the lookups
            // below never see null.
            Dictionary<string, int> gradeTotalFields;
            Dictionary<string, int> gradeFieldsLen;
            if (null == dataRegTotalInfo.GradeTotalFields)
            {
                gradeTotalFields = new Dictionary<string, int>();
            }
            else
            {
                gradeTotalFields = dataRegTotalInfo.GradeTotalFields;
            }
            if (null == dataRegTotalInfo.GradeFieldsLen)
            {
                gradeFieldsLen = new Dictionary<string, int>();
            }
            else
            {
                gradeFieldsLen = dataRegTotalInfo.GradeFieldsLen;
            }

            Dictionary<int, int> grpFlags;
            if (null == dataRegTotalInfo.GrpFlagTotalFields)
            {
                grpFlags = new Dictionary<int, int>();
            }
            else
            {
                grpFlags = dataRegTotalInfo.GrpFlagTotalFields;
            }

            int totalId;
            // The row is a total row for this link's own field.
            if (grpFlags.TryGetValue(grpFlag, out totalId) && linkField.ID == totalId)
            {
                // Only links showing the bare value are trimmed; other display styles keep their
                // text.
                if (!dataLinkDefine.EnumStyle.Equals(DataLinkEnumStyle.ONLY_VALUE))
                {
                    return;
                }
                // Walks the levels with the same countdown flags used elsewhere, to find this
                // row's level length.
                int grade = dataRegTotalInfo.GradeLevel - 1;
                foreach (var kvp in gradeTotalFields)
                {
                    int keyLen;
                    gradeFieldsLen.TryGetValue(kvp.Key, out keyLen);
                    int checkGrpflag = (int)Math.Pow(2, grade) - 1;
                    if (checkGrpflag == grpFlag && keyLen > 0)
                    {
                        // Leaves the text untouched when it is not longer than the level length.
                        int rowLen = showTitle.Length - keyLen;
                        if (rowLen <= 0)
                        {
                            return;
                        }
                        // Only the shown text is cut, and realValue is kept. Example: "110105"
                        // with length 4 shows "1101".
                        showTitle = showTitle.Substring(0, keyLen);
                        return;
                    }
                    grade--;
                }
                return;
            }

            // For other fields, the row is compared with the grouped field's position.
            bool isParentRow = false;
            foreach (var kvp in grpFlags)
            {
                int key = kvp.Value;
                int val = kvp.Key;
                if (!val.Equals(grpFlag))
                {
                    continue;
                }
                // Reached only if the flag maps to this link's own field, which the branch above
                // already handled.
                if (key.Equals(linkField.ID))
                {
                    break;
                }

                int start = 0;
                int end = 0;
                int thisOne = 0;
                // Finds the positions of the grouped field and of this link's field in
                // TotalFieldsUpVal order.
                foreach (var keyVal in dataRegTotalInfo.TotalFieldsUpVal)
                {
                    if (keyVal.Key.Equals(key))
                    {
                        end = start;
                    }
                    if (keyVal.Key.Equals(linkField.ID))
                    {
                        thisOne = start;
                    }
                    start++;
                }
                // A field placed before the grouped field is a parent level of the total row, so
                // its value stays.
                isParentRow = thisOne < end;
                break;
            }

            if (isParentRow)
            {
                return;
            }
            // Otherwise the cell is blanked. This also happens when the row's flag is not in the
            // map.
            realValue = showTitle = null;
        }

        /// <summary>
        /// 判断是否是rownum类型的数据列
        /// </summary>
        /// <param name="dataLinkDefine"></param>
        /// <returns></returns>
        public static bool IsOrderDataLink(DataLinkDefine dataLinkDefine)
        {
            if (dataLinkDefine == null || string.IsNullOrEmpty(dataLinkDefine.LinkExpression))
            {
                return false;
            }
            // Case-insensitive prefix test on the link expression.
            if (dataLinkDefine.LinkExpression.ToUpper().StartsWith("GETROWNUM"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 当前区域分级是否发生改变：分级区域定义发生改变，或者原有定义发生改变
        /// </summary>
        /// <param name="dataRegion">数据区域定义</param>
        /// <param name="totalSetDef">分级合计设置</param>
        /// <returns>变化分级区域为true,无变化为false</returns>
        public static bool IsRegTotalInfoChange(DataRegionDefine dataRegion, TotalSetDef totalSetDef)
        {
            if (null == dataRegion)
            {
                throw new ArgumentNullException("dataRegion");
            }
            // Without a saved grade setting nothing has changed.
            if (null == totalSetDef || string.IsNullOrEmpty(totalSetDef.FloadGrade))
            {
                return false;
            }
            if (string.IsNullOrEmpty(dataRegion.GatherFields))
            {
                // A saved setting with grades on a region that has no gather fields counts as
                // changed.
                return true;
            }
            // The region's gather fields, separated by ';'.
            List<string> regGatherFields = dataRegion.GatherFields.Split(';').ToList();

            //层级
            List<string> totalgrades = totalSetDef.FloadGrade.Split(',').ToList();
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // Each gather field's possible "dimId_levelId" tokens are struck from the saved
            // grades.
            foreach (string gatherField in regGatherFields)
            {
                //层级对应的指标ID
                IList<int> fieldIds = EnumLevelProvider.GetEnumLevelFieldidsByField(gatherField);
                if (null == fieldIds)
                {
                    continue;
                }
                // A single entry equal to 1 means the field has no real levels.
                if (fieldIds.Count == 1 && fieldIds[0] == 1)
                {
                    //只需要在保持代码下显示就代表没有层级
                    continue;
                }
                //表代码与列代码
                string tableCode;
                string fieldCode;
                EnumLevelProvider.ParseTotalCodeExp(gatherField, out tableCode, out fieldCode);

                //存储表
                TableDefine tableDefine = controller.QueryTableDefineByCode(tableCode);
                //指标，实际上是存储表中定义的枚举型指标
                FieldDefine keyField = controller.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);

                // tableDefine must exist, because its ID is read without a check.
                if (null == keyField)
                {
                    continue;
                }
                foreach (int levelFieldId in fieldIds)
                {

                    if (totalgrades.Contains(keyField.ID + "_" + levelFieldId))
                    {
                        // Remove drops only the first matching token, so a duplicated token stays
                        // and counts as a change.
                        totalgrades.Remove(keyField.ID + "_" + levelFieldId);
                    }
                }
            }

            // Any leftover token was not derived from the region's definition, so the setting
            // changed. Example: grades "501_602,501_999" with only 602 defined leave one token and
            // return true.
            return totalgrades.Count > 0;

        }

        /// <summary>
        /// 当前分级是否发生改变：分级区域定义发生改变，或者原有定义发生改变
        /// </summary>
        /// <param name="dataRegion">需要获取分级默认定义的数据区域</param>
        /// <param name="defaultTotalInfo">默认的分级合计设置</param>
        /// <returns>是否有默认的分级合计</returns>
        public static bool GetRegDefaultTotalInfo(DataRegionDefine dataRegion, out TotalSetDef defaultTotalInfo)
        {
            if (null == dataRegion)
            {
                throw new ArgumentNullException("dataRegion");
            }
            // Set before any return, so the out value is null on every false path.
            defaultTotalInfo = null;
            // Both the gather fields and the level lengths are needed to build a default.
            if (string.IsNullOrEmpty(dataRegion.GatherFields) || string.IsNullOrEmpty(dataRegion.GetherSetting))
            {
                return false;
            }

            //分级合计字段
            List<string> regGatherFields = dataRegion.GatherFields.Split(';').ToList();
            //分级层级
            List<string> totalgrades = dataRegion.GetherSetting.Split(',').ToList();
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            string totalFieldsKey = string.Empty;
            // Both counters are shared across all gather fields. currLevel adds up code lengths
            // and gradeInex points at the next requested length.
            int gradeInex = 0;
            int currLevel = 0;
            foreach (string gatherField in regGatherFields)
            {
                //层级对应的指标ID
                IList<int> fieldIds = EnumLevelProvider.GetEnumLevelFieldidsByField(gatherField);
                if (null == fieldIds || fieldIds.Count < 1)
                {
                    continue;
                }
                //表代码与列代码
                string tableCode;
                string fieldCode;
                EnumLevelProvider.ParseTotalCodeExp(gatherField, out tableCode, out fieldCode);

                //存储表
                TableDefine tableDefine = controller.QueryTableDefineByCode(tableCode);
                //指标，实际上是存储表中定义的枚举型指标
                FieldDefine keyField = controller.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);

                if (null != keyField)
                {
                    int levelIndex = 0;
                    // levelIndex is advanced by GetFieldGrade only when it reads DictTreeStruct.
                    foreach (int levelFieldId in fieldIds)
                    {
                        // Stops once every requested length has been matched.
                        if (gradeInex >= totalgrades.Count())
                        {
                            break;
                        }
                        int currGrade = GetFieldGrade(levelFieldId, ref levelIndex);
                        // A level with no known length is skipped without advancing currLevel.
                        if (currGrade == 0)
                        {
                            continue;
                        }
                        currLevel = currLevel + currGrade;
                        // A level is selected when the cumulative length equals the next requested
                        // one. Example: DictTreeStruct "2,2,2" and setting "2,4" select the first
                        // two levels. int.Parse throws on a non-numeric entry.
                        if (currLevel == int.Parse(totalgrades[gradeInex]))
                        {
                            string itemvalue = keyField.ID + "_" + levelFieldId;
                            // Tokens are joined with ',' in the same "dimId_levelId" form the
                            // saved settings use.
                            totalFieldsKey += string.IsNullOrEmpty(totalFieldsKey) ? itemvalue : "," + itemvalue;
                            gradeInex++;
                        }
                    }
                }
            }
            // Some requested length was never reached, so no default is produced.
            if (gradeInex < totalgrades.Count)
            {
                return false;
            }
            // The default shows detail and totals rather than totals only.
            defaultTotalInfo = new TotalSetDef();
            defaultTotalInfo.FloadTotalCode = dataRegion.GatherFields;
            defaultTotalInfo.FloadGrade = totalFieldsKey;
            defaultTotalInfo.IsOnlySum = false;
            defaultTotalInfo.IsTotal = true;
            return true;
        }

        /// <summary>
        /// 根据达到该层级所需要的位数
        /// </summary>
        /// <param name="fieldId">指标ID</param>
        /// <param name="level">第几个位数标记</param>
        /// <returns>截取的长度</returns>
        private static int GetFieldGrade(int fieldId, ref int level)
        {
            // Returns the code length of one level, or 0 when it cannot tell.
            List<string> definedGrades = new List<string>();
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine currfieldDefine = controller.QueryFieldDefine(fieldId);
            if (currfieldDefine == null)
            {
                return 0;
            }
            TableDefine tableDefine = controller.QueryTableDefine(currfieldDefine.OwnerTableID);
            if (null == tableDefine)
            {
                return 0;
            }
            // The owner table's DictTreeStruct lists per-level lengths separated by ','. The level
            // argument picks the entry and is then incremented.
            if (!string.IsNullOrEmpty(tableDefine.DictTreeStruct))
            {
                //层级和数据源索引映射表
                definedGrades = tableDefine.DictTreeStruct.Split(',').ToList();
                if (definedGrades.Count > level)
                {
                    // The current index is read, then advanced for the next call.
                    return int.Parse(definedGrades[level++]);
                }
            }
            else if (currfieldDefine.FixedSize)
            {
                // Without a tree structure, a fixed-size field's Size is used and level is not
                // advanced.
                return currfieldDefine.Size;
            }
            // Zero makes the caller skip this level.
            return 0;
        }

        /// <summary>
        /// 获取主控实体的Key值
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="isPeriodEntity">是否为时期实体</param>
        /// <returns>主控实体的Key值</returns>
        public static string GetEntityFieldKey(IContext context, int taskId, bool isPeriodEntity = false)
        {
            // Empty when nothing matches.
            string keyName = "";

            IRunTimeViewController runtimeController =
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            //简单操作
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            //任务定义
            TaskDefine taskDefine = runtimeController.QueryTaskDefine(taskId);
            // Every master entity is visited. A later match overwrites an earlier one, so the last
            // matching entity decides.
            int entitiesNum = taskDefine.MasterEntitiesID.Length;

            for (int i = 0; i < entitiesNum; i++)
            {
                EntityViewDefine entityViewDefine =
                    DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(taskDefine.MasterEntitiesID[i]);
                // Non-period entities are used only when the period flag is off.
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID) && !isPeriodEntity)
                {
                    keyName = simpleAccess.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
                }

                // Period entities are used only when the flag is on.
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    if (isPeriodEntity)
                        keyName = simpleAccess.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
                }
            }

            // Dimension name of the last matching master entity.
            return keyName;
        }


        /// <summary>
        /// 填充Excel格式定义
        /// </summary>
        private static void CreateCellToExcelFormatDic()
        {
            // Locks on the dictionary itself. Readers in GetExcelFormat take the same lock.
            lock (CellToExcelFormatDic)
            {
                // Another thread may have filled it while this one waited for the lock.
                if (CellToExcelFormatDic.Count != 0)
                    return;
                // The same instance is filled while the lock is held, so later callers lock the
                // same object.
                CellToExcelFormatDic.Clear();

                //通用
                CellToExcelFormatDic.Add(General, GeneralFormat);

                //日期20
                CellToExcelFormatDic.Add(DateTimeType + 0, "yyyy-m-d");
                // Date and time formats take codes 1 to 4, varying the fractional seconds.
                CellToExcelFormatDic.Add(DateTimeType + 1, "yyyy-m-d hh:mm:ss");
                CellToExcelFormatDic.Add(DateTimeType + 2, "yyyy-m-d hh:mm:ss.0");
                CellToExcelFormatDic.Add(DateTimeType + 3, "yyyy-m-d hh:mm:ss.00");
                CellToExcelFormatDic.Add(DateTimeType + 4, "yyyy-m-d hh:mm:ss.000");
                // The other date codes up to 19 share the plain timestamp format.
                for (int i = DateTimeType + 5; i < DateTimeTypeEnd; i++)
                {
                    CellToExcelFormatDic.Add(i, "yyyy-m-d hh:mm:ss");
                }

                //无分组20不带小数0-20
                CellToExcelFormatDic.Add(NumberTypeStartWithoutGroup + 0, Integer);
                // Codes 21 to 39 hold "0." padded with zeros to the code's offset in decimals.
                // Example: code 22 gives "0.00".
                for (int i = NumberTypeStartWithoutGroup + 1; i < NumberTypeStartWithoutGroupEnd; i++)
                {
                    CellToExcelFormatDic.Add(i, Fraction.PadRight(i - NumberTypeStartWithoutGroup + Fraction.Length, '0'));
                }
                //有分组20
                CellToExcelFormatDic.Add(NumberTypeStartWithGroup + 0, Thousands);
                for (int i = NumberTypeStartWithGroup + 1; i < NumberTypeStartWithGroupEnd; i++)
                {
                    // Grouped variants. Example: code 42 gives "#,##0.00".
                    CellToExcelFormatDic.Add(i, ThousandsFraction.PadRight(i - NumberTypeStartWithGroup + ThousandsFraction.Length, '0'));
                }

                //有货币符40
                CellToExcelFormatDic.Add(NumberTypeWithCurrency + 0, CurrencyInteger);
                for (int i = NumberTypeWithCurrency + 1; i < NumberTypeWithCurrencyEnd; i++)
                {
                    // Currency variants. Example: code 62 gives the currency sign followed by
                    // "0.00".
                    CellToExcelFormatDic.Add(i, CurrencyFraction.PadRight(i - NumberTypeWithCurrency + CurrencyFraction.Length, '0'));
                }
                //有分组和货币符40
                CellToExcelFormatDic.Add(NumberTypeWithCurrencyAndGroup + 0, CurrencyThousands);
                for (int i = NumberTypeWithCurrencyAndGroup + 1; i < NumberTypeWithCurrencyAndGroupEnd; i++)
                {
                    // Grouped currency variants on codes 81 to 99.
                    CellToExcelFormatDic.Add(i, CurrencyThousandsFraction.PadRight(i - NumberTypeWithCurrencyAndGroup + CurrencyThousandsFraction.Length, '0'));
                }

                //带百分比10
                CellToExcelFormatDic.Add(NumberTypeWithPercent + 0, PercentInteger);
                for (int i = NumberTypeWithPercent + 1; i < NumberTypeWithPercentEnd; i++)
                {
                    // Codes 101 to 109 all use two decimals.
                    CellToExcelFormatDic.Add(i, PercentFraction);
                }


                //科学计数法10
                CellToExcelFormatDic.Add(NumberTypeWithScientist + 0, Scientific);
                for (int i = NumberTypeWithScientist + 1; i < NumberTypeWithScientistEnd; i++)
                {
                    // Codes 111 to 119 all use the engineering-style pattern. Keys 0 to 119 are
                    // filled, 120 in all.
                    CellToExcelFormatDic.Add(i, Scientific2);
                }

            
            }
        }

        /// <summary>
        /// 获取EXCEL单元格格式
        /// </summary>
        /// <param name="gridCellDataFormat">单元格格式ID</param>
        /// <param name="cellValue">单元格的数据值</param>
        /// <param name="cellType">单元格类型</param>
        /// <param name="isContainFloatGroup">是否包含千分符</param>
        /// <param name="isContainIntGroup">是否包含分组</param>
        /// <returns>EXCEL代表方言</returns>
        public static string GetExcelFormat(int gridCellDataFormat, string cellValue, int cellType, bool isContainFloatGroup, bool isContainIntGroup)
        {
            //字典表没有初始化
            if (CellToExcelFormatDic == null || CellToExcelFormatDic.Count == 0)
            {
                // Filled on first use. The unlocked count test can race, which the lock and
                // re-check inside handle.
                CreateCellToExcelFormatDic();
            }

            // Reads happen under the same lock as the fill.
            lock (CellToExcelFormatDic)
            {
                // Cell type codes are literal numbers here.
                switch (cellType)
                {
                    //GridCellType.CELLTYPE_FLOAT==3
                    case 3:
                        // Format 0 means the decimals are inferred from the text, so cellValue
                        // must be non-null. Example: "12.345" gives 3, which maps to code 23,
                        // "0.000", or to code 43, "#,##0.000", when grouped.
                        if (gridCellDataFormat == 0)
                        {
                            var pointIndex = cellValue.IndexOf(".");
                            if (pointIndex == -1)
                            {
                                gridCellDataFormat = 0;
                            }
                            else
                            {
                                gridCellDataFormat = cellValue.Length - pointIndex - 1;
                            }
                        }
                        else
                        {
                            // Non-zero formats hold decimals+1, as GetDataType encodes them.
                            // Example: 3 means 2 decimals.
                            gridCellDataFormat--;
                        }

                        int formatType = isContainFloatGroup ? NumberTypeStartWithGroup + gridCellDataFormat : NumberTypeStartWithoutGroup + gridCellDataFormat;

                        // Codes outside the table fall back to General.
                        return CellToExcelFormatDic.ContainsKey(formatType) ? CellToExcelFormatDic[formatType] : GeneralFormat;
                    //GridCellType.CELLTYPE_STRING==2
                    case 2:
                        // Numbers stored as text have their decimals counted the same way.
                        if (gridCellDataFormat == 0)
                        {
                            var pointIndex = cellValue.IndexOf(".");
                            //如果没有小数位，小数位就为0
                            if (pointIndex == -1)
                            {
                                gridCellDataFormat = 0;
                            }
                            else
                            {
                                gridCellDataFormat = cellValue.Length - pointIndex - 1;
                            }

                            // Values with decimals use the float grouping flag.
                            if (gridCellDataFormat != 0)
                            {
                                //有小数的情况下
                                int formatTypeWithGroup = isContainFloatGroup ? NumberTypeStartWithGroup + gridCellDataFormat : NumberTypeStartWithoutGroup + gridCellDataFormat;
                                return CellToExcelFormatDic.ContainsKey(formatTypeWithGroup) ? CellToExcelFormatDic[formatTypeWithGroup] : GeneralFormat;
                            }
                        }

                        // Whole numbers, and string cells with a non-zero format, use the integer
                        // grouping flag and no decimals.
                        var noFloatPointFormatType = isContainIntGroup ? NumberTypeStartWithGroup : NumberTypeStartWithoutGroup;

                        return CellToExcelFormatDic.ContainsKey(noFloatPointFormatType) ? CellToExcelFormatDic[noFloatPointFormatType] : GeneralFormat;

                    case 5:
                        if (gridCellDataFormat == 0)
                        {
                            // Code 0 is General.
                            return CellToExcelFormatDic[gridCellDataFormat];
                        }
                          
                        // Other codes are looked up as they are, for example the date codes 1 to
                        // 19.
                        return CellToExcelFormatDic.ContainsKey(gridCellDataFormat) ? CellToExcelFormatDic[gridCellDataFormat] : GeneralFormat;
                     default:
                        // Any other cell type is exported as General.
                        return GeneralFormat;

                }
            }
        }

        /// <summary>
        /// 获取数据类型
        /// </summary>
        /// <param name="fieldDefine">指标</param>
        /// <param name="isContainFloatGroup">是否分组</param>
        /// <param name="isContainIntGroup">int型是否分组</param>
        /// <returns>数据类型</returns>
        private static int GetDataType(FieldDefine fieldDefine, bool isContainFloatGroup, bool isContainIntGroup)
        {
            // Maps a field type to the cell DataFormat code that GetExcelFormat later reads.
            switch (fieldDefine.Type)
            {
                    //STRING型
                case FieldType.FIELDTYPE_STRING:
                case FieldType.FIELDTYPE_CLOB:
                case FieldType.FIELDTYPE_BLOB:
                case FieldType.FIELDTYPE_BYTES:
                case FieldType.FIELDTYPE_GUID:
                case FieldType.FIELDTYPE_ENUM:
                case FieldType.FIELDTYPE_TIMESTAMP:
                    // Text-like types get 0, so their format is inferred from the value.
                    return 0;

                    //日期型
                case FieldType.FIELDTYPE_DATE:
                    return 1;

                    //时间型
                case FieldType.FIELDTYPE_TIME:
                case FieldType.FIELDTYPE_DATETIME:
                    return 2;

                    //浮点型
                case FieldType.FIELDTYPE_FLOAT:
                case FieldType.FIELDTYPE_DECIMAL:
                    // Example: a decimal field with 2 fraction digits gives 3, which
                    // GetExcelFormat turns back into 2 decimals.
                    return fieldDefine.FractionDigits + 1;

                    //整形
                case FieldType.FIELDTYPE_INTEGER:
                    return 0;
            }
            // Types not listed also get 0.
            return 0;

        }

        /// <summary>
        /// 设置单元格的数据类型
        /// </summary>
        /// <param name="cell">单元格对象</param>
        /// <param name="define">指标</param>
        /// <param name="isFloatGroup">是否分组</param>
        /// <param name="isIntGroup">是否分组</param>
        public static void SetCellDataType(GridCell cell, FieldDefine define, bool isFloatGroup, bool isIntGroup)
        {
            // The grouping flags are passed along, but the code depends only on the field's type
            // and digits.
            cell.DataFormat = GetDataType(define, isFloatGroup, isIntGroup);
        }

        /// <summary>
        ///删除数据集中的数据
        /// </summary>
        /// <param name="aROLContext">数据访问上下文</param>
        /// <param name="aQuery">数据查询器</param>
        /// <param name="aLink">数据链接定义列表</param>
        /// <param name="aIndex">数据链接索引</param>
        /// <returns>是否成功</returns>
        public static bool DeleteData(IContext aROLContext, IDataQuery aQuery, IList<DataLinkDefine> aLink,
                                      Dictionary<int, int> aIndex)
        {
            // The table is disposed when the method returns, after the commit.
            using (IDataTable vData = aQuery.ExecuteQuery(aROLContext))
            {
                if (null == vData || vData.Count == 0)
                {
                    // False when nothing matched the query.
                    return false;
                }

                int value = 0;
                bool value2 = false;

                IDataDefinitionsRuntimeController vRuntimeController =
                    DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                //遍历每行数据
                for (int vRowIndex = 0; vRowIndex < vData.Count; vRowIndex++)
                {
                    // Every row the query returned is processed.
                    IDataRow vDataRow = vData[vRowIndex];

                    //遍历浮动区域中需要输入的每个数据链接
                    foreach (DataLinkDefine vLink in aLink)
                    {
                        //只有数据值不为null的域
                        if (vDataRow.GetAsString(vLink) == null)
                        {
                            // Cells that are already null are left alone.
                            continue;
                        }
                        //寻找单元格与字段的映射关系
                        int vBondedIndex = 0;
                        // aIndex is searched by value for the link ID and its key taken as the
                        // column index. When no entry matches, 0 is used.
                        foreach (var kvp in aIndex)
                        {
                            if (kvp.Value == vLink.ID)
                            {
                                vBondedIndex = kvp.Key;
                                break;
                            }
                        }
                        // Checks whether that column may be written.
                        bool vCanWrite = vData.FieldsInfo.GetCanWrite(vBondedIndex, true);
                        // Only links whose expression is a field ID can be cleared. Expression
                        // links are kept.
                        if (int.TryParse(vLink.LinkExpression, out value))
                        {
                            FieldDefine vFieldDefine = vRuntimeController.QueryFieldDefine(value);
                            value2 = vFieldDefine.Nullable;
                        }
                        else
                        {
                            value2 = false;
                        }
                        if (vCanWrite == true)
                        {
                            if (value2 == true)
                            {
                                // A cell is blanked only when it is writable and its field allows
                                // null.
                                vDataRow.SetAsString(vLink, String.Empty);
                            }
                        }
                    }
                }

                // Commits every change to the table at once and returns the commit result.
                return vData.CommitChanges(true);
            }
        }

        /// <summary>
        /// 判断表单是否是只读的
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="rolContext">数据访问上下文</param>
        /// <param name="entityTableId">实体表定义ID</param>
        /// <param name="entityKeyData">实体对应的主键指标集序列化的字符串</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">是否数据分区代码</param>
        /// <returns>是否是只读的 true:只读;false:非只读</returns>
        public static bool IsFormReadOnly(int formId, IContext rolContext, int entityTableId, String entityKeyData,
            int taskId, string period, string dataAreaCode)
        {
            //前台控制器
            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //实体定义
            TableDefine entityTableDefine = dataDefinitionsRuntimeController.QueryTableDefine(entityTableId);

            // The unit check runs only when the entity table exists.
            if (null != entityTableDefine)
            {
                NameValueSet entitys = new NameValueSet();
                // The unit keys arrive as serialized text and are parsed here.
                entitys.ParseString(entityKeyData);
                //没有实体权限
                if (!DataAuthority.CanWriteEntitys(rolContext, dataAreaCode, entitys, taskId))
                {
                    //不是特殊的表单
                    if (!HasFormAuthorityPriority(formId))
                    {
                        // No unit permission makes the form read-only unless the form is listed in
                        // the priority setting.
                        return true;
                    }
                }
            }

            //没有表单权限
            if (!DataAuthority.CanWriteForm(rolContext, formId))
            {
                // Checks run in order, and the first failing one returns true.
                return true;
            }

            //没有数据分区权限
            if (!DataAuthority.CanWriteDataArea(rolContext, dataAreaCode))
            {
                return true;
            }


            IRunTimeViewController runTimeViewController =
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //时期是否过期
            if (!runTimeViewController.IsCurrentPeriodCanWrite(taskId, period))
            {
                // An expired period also makes the form read-only.
                return true;
            }
            //不是只读
            return false;
        }

        /// <summary>
        /// 判断表单是否是只读的
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="rolContext">数据访问上下文</param>
        /// <param name="entityKeys">实体对应的主键指标集</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">是否数据分区代码</param>
        /// <returns>是否是只读的 true:只读;false:非只读</returns>
        public static bool IsFormReadOnly(int formId, IContext rolContext, NameValueSet entityKeys, int taskId, string dataAreaCode)
        {
            // Same checks as above, but the period comes from the unit keys rather than a
            // parameter.
            if (!DataAuthority.CanWriteEntitys(rolContext, dataAreaCode, entityKeys, taskId))
            {
                //不是特殊的表单
                if (!HasFormAuthorityPriority(formId))
                {
                    return true;
                }
            }

            //没有表单权限
            if (!DataAuthority.CanWriteForm(rolContext, formId))
            {
                return true;
            }

            //没有数据分区权限
            if (!DataAuthority.CanWriteDataArea(rolContext, dataAreaCode))
            {
                return true;
            }
            //前台控制器
            IRunTimeViewController runtimeController =
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //数据定义管理器
            IDataDefinitionsManager dataDefManager = DataDefinitionsManagerFactory.NewInstance();
            //实体控制器
            IEntityViewRuntimeController entityViewController = dataDefManager.GetEntityViewRuntimeController();
            //简单操作
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            //任务定义
            TaskDefine taskDefine = runtimeController.QueryTaskDefine(taskId);
            string period = string.Empty;
            // Finds the period dimension's value in entityKeys from the first period master
            // entity.
            foreach (int item in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine itemViewDefine = entityViewController.QueryEntityView(item);

                string itemDimName = simpleAccess.GetMasterDimensionName(itemViewDefine.ID);

                bool isPeriodEntity = simpleAccess.IsPeriodEntity(itemViewDefine.TableID);

                if (isPeriodEntity)
                {
                    period = entityKeys[itemDimName].ToString();
                    break;
                }
            }
            if (string.IsNullOrEmpty(period))
            {
                // Without a period value the form is treated as editable.
                return false;
            }
            //时期是否过期
            if (!runtimeController.IsCurrentPeriodCanWrite(taskId, period))
            {
                // The period check comes last.
                return true;
            }
            //不是只读
            return false;
        }

        /// <summary>
        /// 根据工作流状态判断表单是否可编辑
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">报表时期</param>
        /// <param name="areaCode">数据分区代码</param>
        /// <param name="entityKey">实体主键数据</param>
        /// <param name="isEntityBindingWorkFlow">当前单位是否绑定在流程上</param>
        /// <param name="reasonsInfo">原因描述字典</param>
        /// <returns>是否可编辑</returns>
        public static bool JudgeFormReadOnlyByWorkFlow(int formId, IContext context, int taskId, string period, string areaCode, string entityKey, out bool isEntityBindingWorkFlow, ref IDictionary<string, string> reasonsInfo)
        {
            // Argument checks. areaCode is not validated.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId == 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }

            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }

            if (reasonsInfo == null)
            {
                // Because the parameter is ref, the caller sees the dictionary created here.
                reasonsInfo = new Dictionary<string, string>();
            }
            IFormAuthorityHelper formAuthorizer = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(taskId, period, areaCode, context);
            // The helper also reports whether the unit is bound to a workflow.
            BoolResult readOnlyResult = formAuthorizer.IsFormReadOnly(formId, taskId, period, areaCode, entityKey, out isEntityBindingWorkFlow);
            if (!string.IsNullOrEmpty(readOnlyResult.Message))
            {
                // A message is recorded under "InWorkFlow". Add throws if that key is already
                // present.
                reasonsInfo.Add("InWorkFlow", readOnlyResult.Message);
            }
            // Uses the explicit conversion of BoolResult to bool.
            return ((bool)readOnlyResult);
        }

        /// <summary>
        /// 根据是否有实体、表单数据分区的权限设置判断表单是否可编辑
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">报表时期</param>
        /// <param name="areaCode">数据分区代码</param>
        /// <param name="entityKey">实体主键数据</param>
        /// <param name="reasonsInfo">原因描述字典</param>
        /// <returns>是否可编辑</returns>
        public static bool JudgeFormReadOnlyByAuthority(int formId, IContext context, int taskId, string period, string areaCode, string entityKey, ref IDictionary<string, string> reasonsInfo)
        {
            // Argument checks.
            if (formId == 0)
            {
                throw new ArgumentOutOfRangeException("formId");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (taskId == 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentNullException("period");
            }

            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentNullException("entityKey");
            }

            if (reasonsInfo == null)
            {
                reasonsInfo = new Dictionary<string, string>();
            }
            INameValueProvider masterKeys = CreateMasterKeys(context, taskId, entityKey, period);
            // Every check runs and adds its own reason, so several reasons can be reported
            // together.
            bool result = false;
            if (!DataAuthority.CanWriteEntitys(context, areaCode, masterKeys, taskId))
            {
                //不是特殊的表单
                if (!HasFormAuthorityPriority(formId))
                {
                    result = true;
                    // Each reason uses its own key. Add throws if the key is already present.
                    reasonsInfo.Add("EntityAuthority", "没有单位编辑权限。");
                }
            }

            if (!DataAuthority.CanWriteForm(context, formId))
            {
                result = true;
                // Form permission is checked even when the unit check already failed.
                reasonsInfo.Add("FormAuthority", "没有表单编辑权限。");
            }

            if (!DataAuthority.CanWriteDataArea(context, areaCode))
            {
                result = true;
                // The data-area permission is checked last.
                reasonsInfo.Add("DataAreaAuthority", "没有数据分区编辑权限。");
            }
            return result;
        }

        /// <summary>
        /// 根据数据上传状态等状态判断表单是否是可编辑
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">报表时期</param>
        /// <param name="areaCode">数据分区代码</param>
        /// <param name="entityKey">实体主键数据</param>
        /// <param name="isEntityBindingWorkFlow">当前单位的流程状态</param>
        /// <param name="reasonsInfo">原因描述字典</param>
        /// <returns>是否可编辑</returns>
        public static bool JudgeFormReadOnlyByDataState(int formId, int taskId, string period, string areaCode, string entityKey, bool isEntityBindingWorkFlow, ref IDictionary<string, string> reasonsInfo)
        {
            if (formId == 0)
            {
                throw new ArgumentOutOfRangeException("formId");
            }

            if (taskId == 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentNullException("period");
            }

            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentNullException("entityKey");
            }

            if (reasonsInfo == null)
            {
                reasonsInfo = new Dictionary<string, string>();
            }
            bool result = false;

            IFinalAccounts finalAccounts = FinalAccountsFactory.GetServiceForFinalAccounts();
            // Reply-type tasks with a workflow-bound unit use approval status; every other case
            // uses upload status.
            bool rescriptumTask = finalAccounts.IsRescriptumTask(taskId);

            if (isEntityBindingWorkFlow && rescriptumTask)
            {
                ApprovalStatus approvalState = DataStatusManager.FinalAccountsStatusManager.GetApprovalStatusForEntity(entityKey, taskId, period, areaCode);
                if (approvalState == ApprovalStatus.Completion)
                {
                    // Completion and confirmation both make the form read-only, with different
                    // reasons under the same key.
                    result = true;
                    reasonsInfo.Add("DataState", "当前表单已批复完成。");
                }

                if (approvalState == ApprovalStatus.Confirmation)
                {
                    result = true;
                    reasonsInfo.Add("DataState", "当前表单已批复确认。");
                }
            }
            else
            {
                // Upload state is read for this single form.
                List<RolDataState> states = DataUploadManager.Instance.GetFormsState(taskId, period, areaCode, entityKey,
                                                                                    new int[] { formId });
                if (states == null || states.Count == 0)
                {
                    //状态表没找到数据记录
                    IRunTimeViewController rc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    FormDefine fd = rc.QueryFormById(formId);
                    // A missing state record is treated as an error and reported with the form's
                    // ID and title.
                    throw new DataStateException(
                        string.Format("获取表单【{0}|{1}】的" + StaticName.Upload + "状态时出错！", formId,
                                      (fd == null) ? string.Empty : fd.Title));
                }

                // Only the first state is considered.
                RolDataState state = states[0];
                if (state == RolDataState.Uploaded)
                {
                    result = true;
                    // Uploaded or confirmed forms are read-only.
                    reasonsInfo.Add("DataState", DataInputConst.FormReadOnly_FormUploaded);
                }

                if (state == RolDataState.Confirmed)
                {
                    result = true;
                    reasonsInfo.Add("DataState", DataInputConst.FormReadOnly_FormConfirmed);
                }
            }
            // False when the state allows editing.
            return result;
        }

        /// <summary>
        /// 判断表单是否是只读的
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="context">数据访问上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">报表时期</param>
        /// <param name="areaCode">数据分区代码</param>
        /// <param name="entityKey">实体主键数据</param>
        /// <param name="judgeGatherEntity">是否判断表单是否是汇总过滤</param>
        /// <param name="reasonsInfo">厨师表单可编辑的原因</param>
        /// <returns>是否是只读</returns>
        public static bool IsFormReadOnly(int formId, IContext context, int taskId, string period, string areaCode,
            string entityKey, bool judgeGatherEntity, ref IDictionary<string, string> reasonsInfo)
        {
            // Argument checks. taskId must be at least 1.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentNullException("period");
            }

            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentNullException("entityKey");
            }

            if (reasonsInfo == null)
            {
                reasonsInfo = new Dictionary<string, string>();
            }
            IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //时期是否过期
            if (!runtimeViewController.IsCurrentPeriodCanWrite(taskId, period))
            {
                // An expired period decides alone and returns at once.
                reasonsInfo.Add("CurPeriodExpired", "已过了填报时期。");
                return true;
            }


            // The gather-unit check runs only when requested and for a real form.
            if (judgeGatherEntity && formId != 0)
            {
                //获取当前主键的维度
                INameValueProvider entityKeys = CreateMasterKeys(context, taskId, entityKey, period);
                //当前任务下为H表，且当前表单不是指定表单，且表单类型为录入表单时，都为只读
                bool is7orHTable = Is7orHTable(context, taskId, entityKeys.ToString(), areaCode);

                // The form must exist, or ArgumentException is thrown.
                FormDefine formDefine = runtimeViewController.QueryFormById(formId);
                if (null == formDefine)
                {
                    throw new ArgumentException(string.Format("无法获取ID为【{0}】的表单！", formId));
                }

                //兼容附表
                if (is7orHTable && !IsFormFilteredInGatherUnit(taskId, formDefine) && formDefine.FormType != FormType.FormTypeNote)
                {
                    // The task's cover form stays editable for gather units, but only when it is a
                    // report-type form.
                    FormDefine coverFormDefine = GetCoverFormInTask(taskId);
                    bool isCoverForm = (coverFormDefine != null && formId == coverFormDefine.ID && formDefine.FormType == FormType.FormTypeReport);
                    if (!isCoverForm)
                    {
                        // Other data-entry forms of a gather unit are read-only.
                        reasonsInfo.Add("GatherEntity", "汇总单位不允许修改数据。");
                        return true;
                    }

                }
            }


            //根据工作流状态判断表单是否可编辑
            bool isEntityBindingWorkFlow;
            // Workflow comes first. When the unit is bound to a workflow, or the workflow already
            // says read-only, that result is final.
            bool workFlowCheck = JudgeFormReadOnlyByWorkFlow(formId, context, taskId, period, areaCode, entityKey, out isEntityBindingWorkFlow, ref reasonsInfo);
            if (isEntityBindingWorkFlow || workFlowCheck)
                return workFlowCheck;
            //根据是否有实体、表单数据分区的权限设置判断表单是否可编辑
            bool authorityCheck = JudgeFormReadOnlyByAuthority(formId, context, taskId, period, areaCode, entityKey, ref reasonsInfo);
            //根据数据上传状态等状态判断表单是否是可编辑
            bool dataStateCheck = JudgeFormReadOnlyByDataState(formId, taskId, period, areaCode, entityKey, isEntityBindingWorkFlow, ref reasonsInfo);
            // Read-only when authority fails; otherwise data state decides. Both are evaluated, so
            // the reasons from both are collected.
            bool readOnly = authorityCheck ? true : dataStateCheck;
            return readOnly;
        }

        /// <summary>
        /// 某个表单是不是即是指定表单（需要汇总过滤）。
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="formDefine">要检查的表单</param>
        /// <returns>某个表单是不是即是指定表单（需要汇总过滤）</returns>
        public static bool IsFormFilteredInGatherUnit(int taskId, FormDefine formDefine)
        {
            // Argument checks.
            if (taskId <= 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (formDefine == null)
            {
                throw new ArgumentNullException("formDefine");
            }
            // Reads the task-level options.
            var dataOptions = new DataOptions(taskId);
            string gatherUnitReadOnlyExcept = dataOptions.GatherUnitReadOnlyExcept;
            if (string.IsNullOrEmpty(gatherUnitReadOnlyExcept))
            {
                return false;
            }

            char[] split = new[] { ',' };
            // Form codes separated by ',' with empty entries dropped.
            var codelist = gatherUnitReadOnlyExcept.Split(split, StringSplitOptions.RemoveEmptyEntries);
            // An exact, case-sensitive match on the form code.
            return codelist.Contains(formDefine.Code);
        }

        /// <summary>
        /// 判断当前任务下是否为H表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="masterKeys">主键</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <returns>是否为H表</returns>
        public static bool Is7orHTable(IContext context, int taskId, string masterKeys, string dataAreaCode)
        {
            //检查单位类型是不是7或H表，如果配置文件，中设置不检查则返回无只读
            if (!DataOptions.Check7orHTable)
            {
                // When the configuration turns the check off, no unit counts as a gather unit.
                return false;
            }
            NameValueSet mast = new NameValueSet();
            mast.ParseString(masterKeys);
            try
            {
                // Reads the unit-type value for the unit.
                string bblx = GetBblx(context, taskId, mast, dataAreaCode);
                // The accepted unit-type values are compared literally.
                if (bblx == "H" || bblx == "h" || bblx == "7")
                {
                    return true;
                }
                return false;
            }
            catch
            {
                // Any failure while reading the type means not a gather unit.
                return false;
            }
        }

        /// <summary>
        /// 判断当前任务下是否为H表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体主键</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <returns>是否为h表</returns>
        public static bool Is7orHTable(IContext context, int taskId, string entityKey, string period, string dataAreaCode)
        {
            //检查单位类型是不是7或H表，如果配置文件，中设置不检查则返回无只读
            if (!DataOptions.Check7orHTable)
            {
                return false;
            }
            // Keys are built from the unit key and period instead of parsed text.
            INameValueProvider masterKeys = CreateMasterKeys(context, taskId, entityKey, period);
            try
            {
                // The cast works because CreateMasterKeys returns a NameValueSet.
                string bblx = GetBblx(context, taskId, (NameValueSet)masterKeys, dataAreaCode);
                if (bblx == "H" || bblx == "h" || bblx == "7")
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判断该表单是否为附表
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <returns>是否为附表</returns>
        public static bool IsAttachedForm(int formId)
        {
            IRunTimeViewController rtc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormDefine formDefine = rtc.QueryFormById(formId);
            // The form must exist, since its type is read without a check.
            if (formDefine.FormType == FormType.FormTypeNote)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取此单位对应的数据报表类型
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="masterKeys">维度集</param>
        /// <param name="dataAreaCode">数据分区</param>
        /// <returns>此单位对应的数据报表类型</returns>
        public static string GetBblx(IContext context, int taskId,
                                  NameValueSet masterKeys, string dataAreaCode)
        {
            // Resolves the unit-type field first.
            FieldDefine dwLxFieldDefine = GetBblxField(context, taskId);
            //单位视图页面定义
            EntityViewDefine entityViewDefine = GetEntityViewDefine(taskId, context);

            IEntityQuery dataAccess = DefaultDataAccessProvider.NewEntityQuery(context);
            if (null == dwLxFieldDefine)
            {
                // Null when there is no unit-type field.
                return null;
            }
            dataAccess.AddColumn(dwLxFieldDefine);

            dataAccess.MasterKeys = masterKeys;
            dataAccess.LoadMode = EntityLoadMode.WithoutEnumLookup;
            dataAccess.EntityView = entityViewDefine;
            // Reads the current version of the unit, ignoring row authority.
            dataAccess.QueryVersionDate = DateTime.Now;
            dataAccess.FilterRowByAuthority = false;
            dataAccess.DataAreaCode = dataAreaCode;
            dataAccess.DefaultTaskId = taskId;
            string dwlx = string.Empty;
            using (IEntityTable entityTable = dataAccess.ExecuteReader(context))
            {
                IList<IDataRow> rows = entityTable.GetAllRows();
                // Only the first returned row is read.
                dwlx = rows[0].GetAsString(dwLxFieldDefine);
            }

            return dwlx;
        }

        /// <summary>
        /// 获取单位类型指标数据
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>单位类型的指标</returns>
        public static FieldDefine GetBblxField(IContext context, int taskId)
        {
            // Looks for DW[DWLX], either directly or through the field it references.
            string tableCode = "DW";
            string codeName = "DWLX";
            string calculations = tableCode + "[" + codeName + "]";
            IDataDefinitionsRuntimeController runtimeController =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            //单位定义
            TableDefine bbTableDefine = runtimeController.QueryTableDefineByCode(tableCode);
            FieldDefine dwLxFieldDefine = runtimeController.QueryFieldByCodeInTable(codeName, bbTableDefine.ID);

            FieldDefine dwLxFieldDefine2 = null;
            // When the field references another table, that table's first business key is also
            // accepted as a match.
            if (dwLxFieldDefine.ReferField > 0)
            {
                FieldDefine referFieldDefine = runtimeController.QueryFieldDefine(dwLxFieldDefine.ReferField);
                TableDefine referTableDefine = runtimeController.QueryTableDefine(referFieldDefine.OwnerTableID);
                dwLxFieldDefine2 = runtimeController.QueryFieldDefine(referTableDefine.BizKeyFieldsID[0]);
            }

            //简单操作
            EntityViewDefine dwEntity = GetEntityViewDefine(taskId, context);

            //指标定义
            ICollection<FieldDefine> fieldDefines = runtimeController.GetAllFieldsInTable(dwEntity.TableID);
            // Starts as an empty definition, so the method returns that empty object rather than
            // null when nothing matches.
            FieldDefine dwLxFieldDefine3 = new FieldDefine();
            // Scans the task's unit entity table and stops at the first matching field.
            foreach (FieldDefine fd in fieldDefines)
            {
                //DW[DWLX]
                if (!string.IsNullOrEmpty(fd.Calculation) && calculations.Equals(fd.Calculation.ToUpper()))
                {
                    dwLxFieldDefine3 = fd;
                    break;
                }
                // A field referencing the business key found above also matches.
                if (dwLxFieldDefine2 != null && fd.ReferField == dwLxFieldDefine2.ID)
                {
                    dwLxFieldDefine3 = fd;
                    break;
                }
            }
            return dwLxFieldDefine3;
        }

        /// <summary>
        /// 判断表单时需要排除，放开表单原有的数据分区、实体、表单权限
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <returns>是否会有优先权限的表单</returns>
        public static bool HasFormAuthorityPriority(int formId)
        {
            //首次
            if (string.IsNullOrEmpty(_authorityPriorityFormIds))
            {
                // The setting is cached in a static field. While it is missing or empty it is read
                // again on every call.
                _authorityPriorityFormIds = ConfigurationManager.AppSettings["FormAuthorityPriority"];
            }
            if (_authorityPriorityFormIds == null || (String.IsNullOrEmpty(_authorityPriorityFormIds)))
            {
                return false;
            }

            // Comma-separated IDs. Spaces around an entry prevent a match.
            IList<string> formIds = _authorityPriorityFormIds.Split(',');
            // Compares each entry with the ID's text exactly.
            return formIds.Any(item => formId.ToString().Equals(item));
        }

        #endregion

        #region 枚举型增强相关

        /// <summary>
        /// 获取实体定义链接的表代码和指标代码相关枚举数据
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityViewId">实体视图ID</param>
        private void CacheEnumData(IContext context, int entityViewId)
        {
            // Drops every cached entry for the view, so the rebuild below replaces them rather
            // than colliding.
            if (_enumKeyValueCache.ContainsKey(entityViewId))
            {
                _enumKeyValueCache.Remove(entityViewId);
            }
            if (_enumValueKeyCache.ContainsKey(entityViewId))
            {
                _enumValueKeyCache.Remove(entityViewId);
            }
            if (_enumIsLeafNodeCache.ContainsKey(entityViewId))
            {
                _enumIsLeafNodeCache.Remove(entityViewId);
            }
            if (_enumDuplicateValueCache.ContainsKey(entityViewId))
            {
                _enumDuplicateValueCache.Remove(entityViewId);
            }

            //数据定义
            IEntityViewRuntimeController adrController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            EntityViewDefine entityDefine = adrController.QueryEntityView(entityViewId);
            // For an unknown view nothing is cached again, so no entry exists for it afterwards.
            if (null == entityDefine)
            {
                return;
            }
            //实体查询
            IEntityQuery entityReadAccess = DefaultDataAccessProvider.NewEntityQuery(context);
            // All rows of the current version, with no authority filter and no enum captions.
            entityReadAccess.MasterKeys = new NameValueSet();
            entityReadAccess.LoadMode = EntityLoadMode.WithoutEnumLookup;
            entityReadAccess.EntityView = entityDefine;
            entityReadAccess.QueryVersionDate = DateTime.Now;
            entityReadAccess.FilterRowByAuthority = false;

            Dictionary<string, string> keyValueSet = new Dictionary<string, string>();
            Dictionary<string, string> valueKeySet = new Dictionary<string, string>();
            Dictionary<string, bool> isLeafNodeSet = new Dictionary<string, bool>();
            List<string> duplicateValues = new List<string>();

            using (IEntityTable entityTable = entityReadAccess.ExecuteReader(context))
            {
                if (null == entityTable)
                {
                    return;
                }
                //建树
                entityTable.BuildFullTree();
                // The tree is built before this point so that GetChildRows works.
                ICollection<IDataRow> dataRows = entityTable.GetAllRows();
                foreach (IDataRow row in dataRows)
                {
                    string enumKeyData = null;
                    // Keys are trimmed of spaces. Rows with an empty key are ignored.
                    if (!string.IsNullOrEmpty(row.EntityKeyData))
                    {
                        enumKeyData = row.EntityKeyData.Trim(' ');
                    }
                    if (!string.IsNullOrEmpty(enumKeyData))
                    {
                        // Add throws if two rows share a trimmed key.
                        keyValueSet.Add(enumKeyData, row.RowCaption);

                        IList<IDataRow> childRows = entityTable.GetChildRows(enumKeyData);
                        // A row without children is a leaf.
                        bool isLeafNode = (childRows == null || childRows.Count == 0);
                        isLeafNodeSet.Add(enumKeyData, isLeafNode);

                        string enumRowCaption = null;
                        if (!string.IsNullOrEmpty(row.RowCaption))
                        {
                            enumRowCaption = row.RowCaption.Trim(' ');
                        }
                        if (!string.IsNullOrEmpty(enumRowCaption))
                        {
                            // The first row wins each caption. Later rows with that caption mark
                            // it as a duplicate. The stored key is the untrimmed one.
                            if (!valueKeySet.ContainsKey(enumRowCaption))
                            {
                                valueKeySet.Add(enumRowCaption, row.EntityKeyData);
                            }
                            else if (!duplicateValues.Contains(enumRowCaption))
                            {
                                duplicateValues.Add(enumRowCaption);
                            }
                        }
                    }
                }
            }
            // The four caches are always replaced together.
            _enumKeyValueCache.Add(entityViewId, keyValueSet);
            _enumValueKeyCache.Add(entityViewId, valueKeySet);
            _enumIsLeafNodeCache.Add(entityViewId, isLeafNodeSet);
            _enumDuplicateValueCache.Add(entityViewId, duplicateValues);
        }

        /// <summary>
        /// 获取列对象中异常的枚举项数据
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="entityViewId">实体视图ID</param>
        /// <returns>实体表列定义的枚举项映射表</returns>
        public Dictionary<string, string> GetEnumKeyValueSet(IContext context, int entityViewId)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            Dictionary<string, string> keyValueSet;
            // Rebuilds when the view is missing or holds null.
            if (!_enumKeyValueCache.TryGetValue(entityViewId, out keyValueSet) ||
                (keyValueSet == null))
            {
                CacheEnumData(context, entityViewId);
            }

            // Throws KeyNotFoundException if the rebuild cached nothing.
            return _enumKeyValueCache[entityViewId];
        }

        /// <summary>
        /// 获取枚举代码对应的枚举描述
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="dataLinkDefine">数据链接定义</param>
        /// <param name="inputValue">实体表列定义的枚举项</param>
        /// <returns>枚举代码对应的枚举描述</returns>
        public string GetEnumValue(IContext context, DataLinkDefine dataLinkDefine, string inputValue)
        {
            // Converts codes, captions or "code | caption" text into ';'-joined codes, checking
            // them against the linked field's rules.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Links without a selector, and empty input, return the input unchanged.
            if ((dataLinkDefine.SelectorViewID <= 0) || string.IsNullOrEmpty(inputValue))
            {
                return inputValue;
            }

            int viewId = dataLinkDefine.SelectorViewID;
            // Rebuilds when any of the three caches is missing the view.
            if ((_enumKeyValueCache.ContainsKey(viewId) == false)
                || (_enumValueKeyCache.ContainsKey(viewId) == false)
                || (_enumIsLeafNodeCache.ContainsKey(viewId) == false)
                )
            {
                CacheEnumData(context, viewId);
            }

            Dictionary<string, string> enumKeyValueSet = _enumKeyValueCache[viewId];
            Dictionary<string, string> enumValueKeySet = _enumValueKeyCache[viewId];
            Dictionary<string, bool> enumIsLeafNodeSet = _enumIsLeafNodeCache[viewId];
            List<string> duplicateValues = _enumDuplicateValueCache[viewId];
            string dataValueSet = string.Empty;

            // &nbsp; becomes a space, and outer ';' are trimmed. Example: "A01 | Alpha;Beta" gives
            // two items.
            string inputValues = inputValue.Replace("&nbsp;", " ").Trim(';');
            List<string> inputValuesArray = inputValues.Split(';').ToList();
            foreach (string value in inputValuesArray)
            {
                // Outer '|' are trimmed, and text before an inner '|' is kept. Example: "A01 |
                // Alpha" gives "A01", then trimmed.
                string val = value.Trim('|');
                if (val.Split('|').Count() > 1)
                {
                    //枚举和描述分开显示
                    val = val.Split('|')[0];
                }

                // Empty items are skipped.
                if (string.IsNullOrEmpty(val))
                {
                    //空白
                    continue;
                }

                val = val.Trim(' ');

                // The link field is looked up for every item, from its cache.
                FieldDefine linkField = GetEnumLinkField(dataLinkDefine);
                if (null == linkField)
                {
                    throw new Exception(
                        String.Format(
                            "<br />获取数据链接【{0} | {1}】的关联指标出错！", dataLinkDefine.ID,
                            dataLinkDefine.Title));
                }

                //是否允许多选
                if (inputValuesArray.Count > 1 && !linkField.AllowMultSelect)
                {
                    // Multiple items are rejected unless the field allows multiple selection.
                    throw new Exception(String.Format("<br />指标【{0} | {1}】不允许枚举多选！", linkField.ID, linkField.Title));
                }

                //寻找枚举代码
                bool alertDimCode = true;
                // An exact code match is tried first.
                if (enumKeyValueSet.ContainsKey(val))
                {
                    //是否允许选择非叶子节点
                    if (!linkField.AllowNotLeafNodeRefer && enumIsLeafNodeSet.ContainsKey(val) && enumIsLeafNodeSet[val] == false)
                    {
                        // Non-leaf codes are rejected unless the field allows them.
                        throw new Exception(String.Format("<br />指标【{0} | {1}】不允许选择非叶子节点！", linkField.ID, linkField.Title));
                    }
                    dataValueSet += val + ";";
                    alertDimCode = false;
                }
                else
                {
                    // A caption shared by several rows cannot be converted and is rejected.
                    if (duplicateValues.Contains(val))
                    {
                        IEntityViewRuntimeController adrController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                        EntityViewDefine entityDefine = adrController.QueryEntityView(dataLinkDefine.SelectorViewID);
                        throw new Exception(String.Format("<br />指标【{0} | {1}】的值【{2}】在实体【{3} | {4}】中存在多个对应的键值！", linkField.ID, linkField.Title, val, entityDefine.ID, entityDefine.Title));
                    }

                    // A caption is converted to its code. Example: "Beta" of row B02 gives B02.
                    if (enumValueKeySet.ContainsKey(val))
                    {
                        dataValueSet += enumValueKeySet[val] + ";";
                        alertDimCode = false;
                    }
                }
                if (alertDimCode)
                {
                    //是否允许自定义编码
                    if (!linkField.AllowUndDeineCode)
                    {
                        // Unknown text is rejected unless the field allows undefined codes.
                        throw new Exception(String.Format("<br />指标【{0} | {1}】不允许自定义编码，当前值为【{2}】！", linkField.ID, linkField.Title, val));
                    }
                    // Otherwise it is kept as typed.
                    dataValueSet += val + ";";
                }
            }
            // Example: "A01 | Alpha;Beta" gives "A01;B02".
            return dataValueSet.TrimEnd(';');
        }

        /// <summary>
        /// 获取数据链接关联的枚举字段
        /// </summary>
        /// <param name="dataLinkDefine">数据链接定义</param>
        /// <returns>数据链接关联的枚举字段</returns>
        private FieldDefine GetEnumLinkField(DataLinkDefine dataLinkDefine)
        {
            // Cached per link ID.
            FieldDefine defineRef;
            if (_enumLinkFieldDic.TryGetValue(dataLinkDefine.ID, out defineRef))
            {
                return defineRef;
            }

            //ID
            IDataDefinitionsRuntimeController adrController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            int value;
            // A non-field expression gives null and is not cached, so it is looked up again on
            // each call.
            if (!int.TryParse(dataLinkDefine.LinkExpression, out value))
            {
                return null;
            }
            //指标定义
            defineRef = adrController.QueryFieldDefine(value);
            if (null == defineRef)
            {
                return null;
            }
            // Only found fields are cached.
            _enumLinkFieldDic.Add(dataLinkDefine.ID, defineRef);
            return defineRef;
        }

        /// <summary>
        /// 转换枚举名称
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="dataLinkDefine">数据链接定义</param>
        /// <param name="enumCode">枚举代码</param>
        /// <param name="showTitle">枚举显示名称</param>
        /// <returns>
        /// 将枚举代码转换为枚举描述
        /// </returns>
        public string GetEnumTitle(IContext context, DataLinkDefine dataLinkDefine, string enumCode, string showTitle)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Null for links without a selector or for empty codes.
            if ((dataLinkDefine.SelectorViewID <= 0)
                || string.IsNullOrEmpty(enumCode))
            {
                return null;
            }

            int viewId = dataLinkDefine.SelectorViewID;
            // Only the code-to-caption cache is checked here.
            if (_enumKeyValueCache.ContainsKey(viewId) == false)
            {
                CacheEnumData(context, viewId);
            }

            Dictionary<string, string> enumKeyValueSet = _enumKeyValueCache[viewId];

            if (enumKeyValueSet.ContainsKey(enumCode))
            {
                // A known code returns its caption.
                return enumKeyValueSet[enumCode];
            }
            int fieldId;
            if (int.TryParse(dataLinkDefine.LinkExpression, out fieldId) && fieldId > 0)
            {
                //指标定义
                IDataDefinitionsRuntimeController adrController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                FieldDefine fieldDefine = adrController.QueryFieldDefine(fieldId);
                //是否开启了自定义编码
                if (null != fieldDefine && fieldDefine.AllowUndDeineCode)
                {
                    // Unknown codes show the given title when the field allows undefined codes.
                    return showTitle;
                }
            }
            // Otherwise null.
            return null;
        }

        /// <summary>
        /// 获取枚举字段显示字符串，格式：代码 | 含义
        /// </summary>
        /// <param name="enumCode">枚举代码</param>
        /// <param name="enumTitle">枚举描述</param>
        /// <returns>枚举代码和枚举描述的连接字符串</returns>
        public static string GetEnumShowStr(string enumCode, string enumTitle)
        {
            // Example: "A01" and "Alpha" give "A01 | Alpha".
            string retuntStr = enumCode + " " + EnumSplit + " " + enumTitle;
            return retuntStr;
        }

        /// <summary>
        /// 通过帮助提示数据链接定义，得到该数据链接定义依据所要描述的枚举字段定义
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="dataLinkDefine">枚举字符串</param>
        /// <param name="regionDataLinks">枚举型数据集</param>
        /// <returns>
        /// 对应的枚举字段的数据链接
        /// </returns>
        public static DataLinkDefine GetTitleExpLink(int formId, DataLinkDefine dataLinkDefine, IList<DataLinkDefine> regionDataLinks)
        {
            //不是枚举型
            if (0 == dataLinkDefine.SelectorViewID)
            {
                // A link without a selector has no caption link.
                return null;
            }
            // Only field-ID links are handled.
            int linkfieldId;
            if (!int.TryParse(dataLinkDefine.LinkExpression, out linkfieldId))
            {
                return null;
            }

            //前台控制器
            IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //表单
            FormDefine formDefine = runtimeController.QueryFormById(formId);
            //数据控制器
            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //指标
            FieldDefine dataLinkField = dataDefinitionsRuntimeController.QueryFieldDefine(linkfieldId);
            if (null == dataLinkField)
            {
                return null;
            }
            // Builds the table-qualified and form-qualified caption expressions, each with the
            // fixed caption suffix.
            string tableName_fieldCode = dataLinkField.TableName + "[" + dataLinkField.Code + "][含义]";

            string formCode_fieldCode = formDefine.Code + "[" + dataLinkField.Code + "][含义]";
            // The first link that matches wins.
            foreach (DataLinkDefine linkItem in regionDataLinks)
            {
                // A link whose expression is exactly the table form matches.
                if (linkItem.LinkExpression != null && linkItem.LinkExpression.Equals(tableName_fieldCode))
                {
                    return linkItem;
                }
                // Other links must be field IDs. linkfieldId is reused for this.
                if (!int.TryParse(linkItem.LinkExpression, out linkfieldId))
                {
                    continue;
                }
                //指标定义
                dataLinkField = dataDefinitionsRuntimeController.QueryFieldDefine(linkfieldId);
                if (null == dataLinkField)
                {
                    continue;
                }
                if (dataLinkField.Calculation != null)
                {
                    // A calculated field ending in either expression matches.
                    if (dataLinkField.Calculation.EndsWith(tableName_fieldCode))
                    {
                        return linkItem;
                    }
                    if (dataLinkField.Calculation.EndsWith(formCode_fieldCode))
                    {
                        return linkItem;
                    }
                }
            }
            // Null when no link matches.
            return null;
        }

        /// <summary>
        /// 根据数据区域ID，获取该数据区域中的枚举类型的缩进字段
        /// </summary>
        /// <param name="dataRegId">数据区域ID</param>
        /// <param name="regionDataLinks">数据区域中数据链接集合</param>
        /// <returns>
        /// 枚举极性指标
        /// </returns>
        public static DataLinkDefine GetIndentDataLink(int dataRegId, IList<DataLinkDefine> regionDataLinks)
        {
            // Falls back to the region's links when none are given.
            if (regionDataLinks == null || regionDataLinks.Count == 0)
            {
                //前台控制器
                IRunTimeViewController adrController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                regionDataLinks = adrController.GetAllLinksInRegion(dataRegId);
            }
            //数据定义
            IDataDefinitionsRuntimeController runtimeController =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            // The first string field longer than 50 is returned.
            foreach (DataLinkDefine regionDataLink in regionDataLinks)
            {
                int fieldId;
                if (!int.TryParse(regionDataLink.LinkExpression, out fieldId))
                {
                    continue;
                }
                FieldDefine fieldDefine = runtimeController.QueryFieldDefine(fieldId);
                if (fieldDefine != null
                    && fieldDefine.Type.Equals(FieldType.FIELDTYPE_STRING)
                    && fieldDefine.Size > 50
                    )
                {
                    return regionDataLink;
                }
            }
            // Null when there is none.
            return null;
        }

        /// <summary>
        /// 判断表单下是否有数据链接
        /// </summary>
        /// <param name="formDefineId">表单ID</param> 
        /// <returns>是否有数据链接</returns>
        public static bool HasDataLinksInForms(int formDefineId)
        {
            //前台控制器
            IRunTimeViewController adrController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // True when the form has at least one link.
            IList<DataLinkDefine> list = adrController.GetAllLinksInForm(formDefineId);
            if (list == null || list.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取当前任务下的所有时期
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>指定任务下的所有时期</returns>
        public static Dictionary<string, string> GetPeriodsByTask(IContext context, int taskId)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            IRunTimeViewCtlWithAuthority authorHelper = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);

            // The task is read through the authority-aware controller.
            TaskDefine taskDefine = authorHelper.QueryTaskDefine(taskId);

            IEntityViewRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            EntityViewDefine periodEntityDefine = null;
            // Stops at the first period master entity.
            foreach (int entityViewID in taskDefine.MasterEntitiesID)
            {
                periodEntityDefine = controller.QueryEntityView(entityViewID);
                if (simpleAccess.IsPeriodEntity(periodEntityDefine.TableID))
                {
                    break;
                }
            }
            if (periodEntityDefine != null)
            {
                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
                entityQuery.EntityView = periodEntityDefine;
                IEntityTable entityTable = entityQuery.ExecuteReader(context);
                ICollection<IDataRow> rows = entityTable.GetAllRows();
                foreach (IDataRow row in rows)
                {
                    // Duplicate period keys throw.
                    if (result.ContainsKey(row.EntityKeyData))
                    {
                        throw new Exception(string.Format("任务【{0}|{1}】的主控实体【{2}|{3}】主键重复！", taskDefine.ID,
                                                          taskDefine.Title, periodEntityDefine.ID,
                                                          periodEntityDefine.Title));
                    }
                    // Period key to caption.
                    result.Add(row.EntityKeyData, row.RowCaption);
                }
            }
            return result;
        }

        /// <summary>
        /// 根据任务ID获取主控实体的ID
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="getPeriodDimName">是否获取时期维度名</param>
        /// <returns>主控实体的ID</returns>
        public static string GetEntityDimName(IContext context, int taskId, bool getPeriodDimName = false)
        {
            // Argument checks.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            IRunTimeViewController rtc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // An unknown task throws ArgumentException.
            TaskDefine td = rtc.QueryTaskDefine(taskId);
            if (td == null)
            {
                throw new ArgumentException(string.Format("无法获取ID为【{0}】的任务！", taskId));
            }
            string timeItemKey = null;
            IEntityViewRuntimeController evrc =
                DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess sa = DefaultDataAccessProvider.NewSimpleAccess(context);
            foreach (int entityViewId in td.MasterEntitiesID)
            {
                EntityViewDefine fd = evrc.QueryEntityView(entityViewId);
                if (fd != null)
                {
                    bool isTimeItem = sa.IsPeriodEntity(fd.TableID);
                    if (isTimeItem && getPeriodDimName)
                    {
                        // For a period, the first match returns at once.
                        return sa.GetMasterDimensionName(entityViewId);
                    }
                    if (!isTimeItem && !getPeriodDimName)
                    {
                        // For a unit, a later match overwrites, so the last one wins.
                        timeItemKey = sa.GetMasterDimensionName(entityViewId);
                    }
                }
            }
            // Null when nothing matches.
            return timeItemKey;
        }

        /// <summary>
        /// 根据实体的维度名称获取存储表的指标(从存储表的主键指标轮询)
        /// </summary>
        /// <param name="dimName">维度主键名称</param>
        /// <param name="context">上下文</param>
        /// <param name="tableCode">存储表代码</param>
        /// <returns>该维度主键关联的存储表指标定义</returns>
        public static FieldDefine GetDimRelatedFieldInTable(string dimName, IContext context, string tableCode)
        {
            // Argument checks.
            if (string.IsNullOrEmpty(dimName))
            {
                throw new ArgumentOutOfRangeException("dimName");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (string.IsNullOrEmpty(tableCode))
            {
                throw new ArgumentOutOfRangeException("tableCode");
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //得到表定义
            TableDefine currTable = dataDefinitionsRuntimeController.QueryTableDefineByCode(tableCode);
            // An unknown table gives null.
            if (null == currTable)
            {
                return null;
            }
            int[] bizKeyFileds = currTable.BizKeyFieldsID;
            // Returns the first business key whose dimension name equals dimName.
            foreach (int fieldId in bizKeyFileds)
            {
                FieldDefine fieldDefine = dataDefinitionsRuntimeController.QueryFieldDefine(fieldId);
                if (null == fieldDefine)
                {
                    continue;
                }
                string dimensionFieldKey = simpleAccess.GetFieldDimensionName(fieldDefine);
                if (dimName.Equals(dimensionFieldKey))
                {
                    return fieldDefine;
                }

            }
            // Null when the table has no such key.
            return null;
        }

        /// <summary>
        ///临时方法，主要是兼容目前NameValueSet无法添加近null值的设计上，毕竟时期可能为null
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体主键</param>
        /// <param name="period">时期</param>
        /// <returns>维度集</returns>
        public static INameValueProvider CreateMasterKeys(IContext context, int taskId, string entityKey, string period)
        {
            // Argument checks.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }

            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }
            NameValueSet masterKeys = new NameValueSet();

            // Adds the unit dimension when the task has one.
            string entityDimName = GetEntityDimName(context, taskId, false);
            if (!string.IsNullOrEmpty(entityDimName))
            {
                masterKeys[entityDimName] = entityKey;
            }

            // The period dimension is resolved with a second task lookup.
            string periodDimName = GetEntityDimName(context, taskId, true);
            if (!string.IsNullOrEmpty(periodDimName))
            {
                masterKeys[periodDimName] = period;
            }

            // A NameValueSet behind the interface, which callers cast.
            return masterKeys;
        }

        #endregion

        #region 分级合计

        /// <summary>
        /// 根据分级合计判断是否可以编辑，分级合计中不能编辑
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">期间</param>
        /// <param name="dataArea">数据分区</param>
        /// <param name="entityKey">单位主键</param>
        /// <param name="formStateDic">表单的数据上报状态</param>
        /// <returns>true:列还是继续执行，false:报表表单打开不再继续（带出分级合计数据，如果分级合计表名和数据录入表单表名一样的话）</returns>
        public static bool CanEditDataByFormState(int taskId, string period, string dataArea, string entityKey, ref Dictionary<int, RolDataState> formStateDic)
        {
            // The configuration can allow editing regardless of state.
            if (DataOptions.EditUnrejectedFormData)
            {
                return true;
            }
            IRunTimeViewController vRc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = vRc.QueryTaskDefine(taskId);
            // Only single-table run modes are checked.
            if (taskDefine.RunOptions == TaskRunOptions.SingleTable
                || taskDefine.RunOptions == TaskRunOptions.SingleTableWithTotal
                || taskDefine.RunOptions == TaskRunOptions.SingleTableWithoutCheckConfirm
                || taskDefine.RunOptions == TaskRunOptions.SingleTableWithTotalWithoutCheckConfirm
                || taskDefine.RunOptions == TaskRunOptions.SingleTableWithTotalOnlySum)
            {
                // Fills the caller's map.
                formStateDic = DataUploadManager.Instance.GetEachFormState(taskId, period, dataArea, entityKey);
                if (null == formStateDic)
                {
                    // No states means editable.
                    return true;
                }
                // Editable only when no form is Uploaded or Confirmed. An empty map gives true.
                return formStateDic.All(formState => formState.Value != RolDataState.Uploaded && !(formState.Value == RolDataState.Confirmed));
            }
            // Other modes are always editable.
            return true;
        }

        /// <summary>
        /// 获取表单对应的所有数据链接和指标映射表
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <returns>表单对应的所有数据链接和指标映射表</returns>
        public static Dictionary<int, DataLinkDefine> GetFieldToDataLinkInForm(int formId)
        {
            //前台控制器
            IRunTimeViewController adrController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Null when the form has no regions.
            IList<DataRegionDefine> regions = adrController.GetAllRegionsInForm(formId);

            if (null == regions || regions.Count == 0)
            {
                return null;
            }
            Dictionary<int, DataLinkDefine> regInputLinksMapIndex = new Dictionary<int, DataLinkDefine>();

            foreach (DataRegionDefine region in regions)
            {
                // Maps link ID to field for each region.
                Dictionary<int, FieldDefine> fieidDic = adrController.GetFieldsDictionaryByLinksInRegion(region.ID);
                foreach (var kvp in fieidDic)
                {
                    // Keyed by field ID. The first link found for a field wins across regions.
                    if (!regInputLinksMapIndex.ContainsKey(kvp.Value.ID))
                    {
                        DataLinkDefine linkDefine = adrController.QueryDataLinkDefine(kvp.Key);
                        regInputLinksMapIndex[kvp.Value.ID] = linkDefine;
                    }
                }
            }

            // Field ID to data link.
            return regInputLinksMapIndex;
        }

        /// <summary>
        /// 分级合计时将配置信息放到导出条件中
        /// </summary>
        /// <param name="exportCondition">导出条件</param>
        /// <param name="context">上下文对象</param>
        /// <param name="formId">表单ID</param>
        /// <param name="expMessage">异常提示</param>
        public static void PrepareTotalInfo(ExportCondition exportCondition, IContext context, int formId,
                                            ref Dictionary<int, string> expMessage)
        {
            // Argument checks.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (formId < 1)
            {
                throw new ArgumentOutOfRangeException("formId");
            }
            if (exportCondition == null)
            {
                exportCondition = new ExportCondition();
            }
            //前台控制器
            IRunTimeViewController adrController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<DataRegionDefine> regions = adrController.GetAllRegionsInForm(formId);
            // Each region is handled independently.
            foreach (DataRegionDefine region in regions)
            {
                // Regions of kind NONE are skipped.
                if (region.RegionKind == DataRegionKind.DATAREGION_KIND_NONE)
                {
                    continue;
                }
                try
                {
                    //分级合计
                    TotalSetDef totalSetDef = TotalSetProfileProvider.QueryProfile(Context.GetRolContext(context).UserID, formId, region.ID);

                    // A saved profile for the user, form and region is used first.
                    bool hasTotalCodeSet = null != totalSetDef;
                    if (!hasTotalCodeSet)
                    {
                        // With no profile, the region's default settings are used when they are
                        // valid.
                        bool isTotalInfoChange = IsRegTotalInfoChange(region, totalSetDef);
                        if (!isTotalInfoChange)
                        {
                            hasTotalCodeSet = GetRegDefaultTotalInfo(region, out totalSetDef);
                        }
                    }
                    if (hasTotalCodeSet && totalSetDef != null)
                    {
                        if (exportCondition.RegTotalSetDic == null)
                        {
                            exportCondition.RegTotalSetDic = new Dictionary<int, TotalSetDef>();
                        }
                        // Grade settings, content mode and field-to-link map are stored per
                        // region.
                        exportCondition.RegTotalSetDic[region.ID] = totalSetDef;
                        exportCondition.RegDataContent[region.ID] = (totalSetDef.IsOnlySum
                                                                         ? DataContent.Total
                                                                         : DataContent.DetaiAndTotal);
                        exportCondition.RegFieldToDataLink[region.ID] = GetFieldToDataLinkInForm(formId);
                    }
                    if (!exportCondition.RegDataContent.ContainsKey(region.ID))
                    {
                        // Regions without totals export detail rows only.
                        exportCondition.RegDataContent.Add(region.ID, DataContent.Detail);
                    }
                }
                catch (Exception exc)
                {
                    // Errors are collected per region instead of stopping the loop. Add throws if
                    // the same region ID comes twice.
                    expMessage.Add(region.ID, exc.Message);
                    continue;
                }

            }
        }

        #endregion

        #region 涉外金融为政

        /// <summary>
        /// 该任务下是否有金融方案
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>该任务下是否有金融方案</returns>
        public static bool HasFinancialSchemeInTask(IContext context, int taskId)
        {
            // Uses the authority-aware formula access.
            IRunTimFormulaWithAuthority formulaAccess = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(context);
            ICollection<FormulaSchemeDefine> schemeDefines = formulaAccess.GetAllSchemeInTask(taskId);
            if (schemeDefines == null)
            {
                return false;
            }
            // True when any scheme in the task uses financial extraction.
            return schemeDefines.Any(formulaSchemeDefine => formulaSchemeDefine.UseFinacialExtract);
        }

        /// <summary>
        /// 获取任务中的覆盖单位表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>覆盖单位表的id</returns>
        public static int GetCoverTableInTask(IContext context, int taskId)
        {
            // Argument check.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            //前台控制器
            IRunTimeViewController runtimeController =
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //任务定义
            TaskDefine taskDefine = runtimeController.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                // 0 when the task is unknown.
                return 0;
            }
            //覆盖单位ID
            int entityViewId = 0;
            //数据定义管理器
            IDataDefinitionsManager dataDefManager = DataDefinitionsManagerFactory.NewInstance();
            //实体控制器
            IEntityViewRuntimeController entityViewController = dataDefManager.GetEntityViewRuntimeController();
            //简单操作
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            // Visits every master entity. The last non-period one wins.
            foreach (int entityViewId2 in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine entityViewDefine = entityViewController.QueryEntityView(entityViewId2);
                if (entityViewDefine != null)
                {
                    bool isPeriodEntity = simpleAccess.IsPeriodEntity(entityViewDefine.TableID);
                    if (!isPeriodEntity)
                    {
                        // The table ID is stored, not the view ID.
                        entityViewId = entityViewDefine.TableID;
                    }
                }
            }
            // 0 when there is none.
            return entityViewId;
        }

        /// <summary>
        /// 获取覆盖表的表单定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>任务中的覆盖表表单定义</returns>
        public static FormDefine GetCoverFormInTask(int taskId)
        {
            //数据控制器
            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            //前台控制器
            IRunTimeViewController runtimeController =
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            //表单定义
            ICollection<FormDefine> formDefines = runtimeController.QueryAllFormDefinesByTask(taskId);
            // The first form bound to exactly one storage table that is an entity table is the
            // cover form.
            foreach (FormDefine formDefine in formDefines)
            {
                //表单关联的存储表
                ICollection<TableDefine> tableDefines = dataDefinitionsRuntimeController.QueryTableDefineByForm(formDefine.ID);


                if (tableDefines.Count == 1 && tableDefines.ElementAt(0).Kind == TableKind.TABLE_KIND_ENTITY)
                {
                    return formDefine;
                }
            }
            // Null when there is none.
            return null;
        }

        #endregion

        #region 脚本相关

        /// <summary>
        /// 调用模型脚本
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="methodName">方法名</param>
        /// <param name="methodParams">方法参数</param>
        /// <returns>调用结果</returns>
        public static object InvokeScriptMethod(IContext context, int taskId, string methodName, object[] methodParams)
        {
            // Argument checks.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId <= 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(methodName))
            {
               throw new ArgumentOutOfRangeException("methodName");
            }
            // The script manager comes from the context's instance cache.
            IScriptManager scriptManager = (IScriptManager)Context.GetRolContext(context).Instance.ScriptCache;
            //获得JS类实例Script
            object scriptObj = scriptManager.GetScriptInstance(context, taskId, methodName);
            // Null when there is no script.
            if (scriptObj == null)
            {
                return null;
            }
            //调用公式调整脚本中的特定函数
            MethodInfo methodInfo = scriptObj.GetType().GetMethod(methodName);
            // A missing method gives null. Several public overloads with this name make GetMethod
            // throw AmbiguousMatchException.
            if (methodInfo == null)
            {
                return null;
            }
            try
            {
                // Reflection wraps a failure inside the script in TargetInvocationException, so
                // the real cause is its InnerException.
                return (methodInfo.Invoke(scriptObj, methodParams));
            }
            catch (Exception exc)
            {
                string msg = "在调用脚本函数[ " + methodName + " ]时出现异常，请检查脚本是否正确！";
                if (exc.InnerException != null)
                {
                    // The inner message is appended after the fixed text.
                    msg += "<br />——" + exc.InnerException.Message;
                }
                // The failure is logged through the context before the typed exception is thrown.
                LogInfo li = LogUtils.NewLogInfo(LogKind.Logkind_Script, exc.Message, msg, Context.GetRolContext(context).UserID, "脚本");
                context.LogOutsideTransaction(li);
                // Carries the method name and task ID.
                throw new ScriptFunInvocationException(msg, exc, methodName, taskId);
            }
        }

        #endregion
    }
}
