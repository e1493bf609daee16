/*
 * Answers the runtime questions of period pick-up for one task: whether the pick-up button shows,
 * which forms take part and which fields and filter formulas apply. The constructor loads the
 * period table configuration and the civil field filter configuration once, and every method reads
 * these two snapshots instead of querying the store again. GetPickUpForms combines the forms named
 * by the civil configuration with the include or exclude list for the given pair of periods.
 * GetSetFields turns the civil configuration into field definitions and per-table filter
 * expressions, keyed by form id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BasicBizServices.CivilConfig
{
    /// <summary>
    /// 往期提取数据帮助类
    /// </summary>
    public class CivilPickUpHelper
    {
        #region 构造函数和变量定义
        /// <summary>
        /// Task whose configurations were loaded; the lookup methods return null when it is zero or
        /// negative.
        /// </summary>
        private int _taskId;

        private PeriodTableFilterConfig _periodConfig;

        private CivilFieldFilterConfig _civilConfig;

        /// <summary>
        /// Either configuration may be null when nothing is stored for the task or its text cannot
        /// be parsed; every method checks for this before use.
        /// </summary>
        public CivilPickUpHelper(int taskId)
        {
            _taskId = taskId;
            PeriodTableFilterHelper periodHelper = new PeriodTableFilterHelper();
            _periodConfig = periodHelper.QueryConfig(taskId);
            CivilFieldFilterHelper civilhelper = new CivilFieldFilterHelper();
            _civilConfig = civilhelper.QueryConfig(taskId);
        }
        #endregion

        /// <summary>
        /// 是否显示往期提取按钮
        /// </summary>
        /// <returns></returns>
        public bool IsShowPickUpButton()
        {
            if (_periodConfig == null && _civilConfig == null)
            {
                return false;
            }

            // The button is hidden only when neither configuration exists or both exist and both
            // are disabled; when only one configuration exists, the button shows whatever that
            // one's flag says.
            if (_civilConfig != null && _periodConfig != null && !_civilConfig.EnableFieldFilter && !_periodConfig.EnablePeriodTableFilter)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取当前报表任务往期提取的数据，只返回动态表
        /// 运行环境执行
        /// </summary>
        /// <param name="sourePeriod">来源周期Code</param>
        /// <param name="targetPeriod">目标周期</param>
        /// <param name="context"></param>
        /// <returns>返回源任务当前往其他表单数据时需要提供的表单表单</returns>
        public IList<string> GetPickUpForms(string sourePeriod, string targetPeriod, IContext context)
        {
            if (_taskId <= 0)
            {
                return null;
            }

            // Form ids are stored as strings in a set, so a form reached through several
            // configured codes appears once in the result.
            HashSet<string> formIds = new HashSet<string>();
            IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            //处理开启民政指标定制的
            if (_civilConfig != null && _civilConfig.EnableFieldFilter)
            {
                // Iterates a copy of the loaded items, so the cached configuration is not
                // enumerated directly.
                Dictionary<string, CivilFieldFilterItem> civilFieldItems = new Dictionary<string, CivilFieldFilterItem>(_civilConfig.CivilFieldFilterItems);
                foreach (var item in civilFieldItems)
                {
                    FormDefine form = runTimeView.QueryFormByCodeInTask(_taskId, item.Key);
                    if (form != null)
                    {
                        if (!formIds.Contains(form.ID.ToString()))
                        {
                            formIds.Add(form.ID.ToString());
                        }
                    }
                }
            }


            //处理开启周期配置的表
            //这里为什么采用这种方式，主要是为了保证与前端代码逻辑统一的情况下，只进行一次查询
            if (_periodConfig != null && _periodConfig.EnablePeriodTableFilter)
            {
                Dictionary<string, List<string>> periodPickupTables = new Dictionary<string, List<string>>(_periodConfig.PeriodTableFilters);
                // Keys are built as target period, separator, source period, separator, then the
                // set or filter constant, and lowercased to match the lowercased keys the period
                // configuration stores.
                string set_key = string.Format("{0}{2}{1}{2}{3}",//转换方向
                        targetPeriod,
                        sourePeriod,
                        PeriodTableFilterIniConst.Const_IdentSplit,
                        PeriodTableFilterIniConst.Const_Set).ToLower();
                string filter_key = string.Format("{0}{2}{1}{2}{3}",//转换方向
                        targetPeriod,
                        sourePeriod,
                        PeriodTableFilterIniConst.Const_IdentSplit,
                        PeriodTableFilterIniConst.Const_Filter).ToLower();
                // An include list for this period pair takes precedence; the exclude list is
                // consulted only when no include list exists.
                if (periodPickupTables.ContainsKey(set_key))
                {
                    List<string> setForms = periodPickupTables[set_key];
                    // When civil forms were collected, the result becomes only those forms whose
                    // codes are both configured for civil filtering and on the include list; the
                    // comparison is by form code, and codes whose form no longer exists are
                    // dropped by the lookup.
                    if (formIds.Count > 0)
                    {
                        List<string> formsList = new List<string>(_civilConfig.CivilFieldFilterItems.Keys);
                        List<string> commitFormsCode = formsList.Intersect(setForms).ToList();
                        formIds.Clear();
                        foreach (var code in commitFormsCode)
                        {
                            FormDefine form = runTimeView.QueryFormByCodeInTask(_taskId, code);
                            if (form != null)
                            {
                                if (!formIds.Contains(form.ID.ToString()))
                                {
                                    formIds.Add(form.ID.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without civil forms, the include list alone decides which forms are
                        // picked up.
                        foreach (var code in setForms)
                        {
                            FormDefine form = runTimeView.QueryFormByCodeInTask(_taskId, code);
                            if (form != null)
                            {
                                if (!formIds.Contains(form.ID.ToString()))
                                {
                                    formIds.Add(form.ID.ToString());
                                }
                            }
                        }
                    }
                }
                else if (periodPickupTables.ContainsKey(filter_key))
                {
                    List<string> filterForms = periodPickupTables[filter_key];
                    // With civil forms collected, the exclude list removes forms from them;
                    // otherwise every form of the task except the excluded ones is picked up.
                    if (formIds.Count > 0)
                    {
                        foreach (string code in filterForms)
                        {
                            FormDefine form = runTimeView.QueryFormByCodeInTask(_taskId, code);
                            if (form != null)
                            {
                                if (formIds.Contains(form.ID.ToString()))
                                {
                                    formIds.Remove(form.ID.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        var forms = runTimeView.GetAllFormByTask(_taskId);
                        foreach (var form in forms)
                        {
                            if (!filterForms.Contains(form.Code))
                            {
                                if (!formIds.Contains(form.ID.ToString()))
                                {
                                    formIds.Add(form.ID.ToString());
                                }
                            }
                        }
                    }
                }
            }
            // Returns the collected ids; the list is empty when neither configuration is enabled
            // or when no configured form exists in the task.
            return formIds.ToList();
        }

        /// <summary>
        /// 获取民政开启指标过滤的表格设定，返回指标定义
        /// 运行环境执行
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fmlItems">key为表单ID，value为存储表代码及其过滤公式</param>
        /// <returns></returns>
        public IList<FieldDefine> GetSetFields(IContext context,out Dictionary<string, Dictionary<string,string>> fmlItems)
        {
            // The out dictionary is created before the task check, so callers always receive a
            // non-null dictionary, even when the method returns null.
            fmlItems = new Dictionary<string, Dictionary<string, string>>();
            if (_taskId <= 0)
            {
                return null;
            }
            IList<FieldDefine> setFields = new List<FieldDefine>();
            // With civil filtering absent or disabled the method returns an empty field list and
            // an empty formula dictionary.
            if (_civilConfig != null && _civilConfig.EnableFieldFilter)
            {
                IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                IDataDefinitionsRuntimeController dataDefinitionCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

                Dictionary<string, CivilFieldFilterItem> civilFieldItems = new Dictionary<string, CivilFieldFilterItem>(_civilConfig.CivilFieldFilterItems);
                foreach (var item in civilFieldItems)
                {
                    FormDefine form = runTimeView.QueryFormByCodeInTask(_taskId, item.Key);
                    if (form != null)
                    {
                        //获取当前节点下所有指标
                        List<FieldDefine> fieldDefines = dataDefinitionCtrl.GetAllFieldsInForm(form.ID);
                        // GetFieldDictionary throws when the form holds two fields with the same
                        // code; the exception is not caught here and reaches the caller.
                        Dictionary<string, FieldDefine> fieldDic = GetFieldDictionary(fieldDefines);
                        //配置的格式中只有code
                        List<string> fieldCode = item.Value.FieldDefines;
                        // A form item with no configured field codes contributes all of its
                        // fields; otherwise only configured codes that still exist in the form are
                        // returned, in configuration order.
                        if (fieldCode.Count == 0)
                        {
                            foreach (FieldDefine fieldDefine in fieldDefines)
                            {
                                setFields.Add(fieldDefine);
                            }
                        }
                        else
                        {
                            foreach (var code in fieldCode)
                            {
                                if (fieldDic.ContainsKey(code))
                                {
                                    setFields.Add(fieldDic[code]);
                                }
                            }
                        }
                        //判断是否有公式定义
                        Dictionary<string, List<string>> fmls = item.Value.FmlItems;
                        // This flag is reset for each storage table, so each group starts without
                        // a leading " and ".
                        bool isHeadConcat = false;//标记前面是否存在过滤公式
                        foreach (var fmlEntry in fmls)
                        {
                            List<string> exs = fmlEntry.Value;
                            StringBuilder sbFml = new StringBuilder();
                            // Each storage table's formulas are joined separately. For ["A>1",
                            // "B<2"] the builder holds " A>1 " after the first item and " A>1  and
                            // B<2 " after the second.
                            isHeadConcat = false;
                            foreach (var ex in exs)
                            {
                                if (isHeadConcat)
                                {
                                    sbFml.Append(" and ");
                                }
                                sbFml.Append(" ");
                                sbFml.Append(ex); //默认使用and关联
                                sbFml.Append(" ");
                                isHeadConcat = true;
                            }
                            // Tables whose formula list is empty produce no entry, so every stored
                            // expression is non-empty.
                            if (sbFml.Length > 0)
                            {
                                Dictionary<string, string> exList;
                                if (fmlItems.TryGetValue(form.ID.ToString(), out exList))
                                {
                                    // If a table code is already present for this form id, the
                                    // first expression is kept and a later one is skipped.
                                    if (!exList.ContainsKey(fmlEntry.Key))
                                    {
                                        exList.Add(fmlEntry.Key, sbFml.ToString());
                                    }
                                }
                                else
                                {
                                    exList = new Dictionary<string, string>();
                                    exList.Add(fmlEntry.Key, sbFml.ToString());
                                    fmlItems.Add(form.ID.ToString(), exList);
                                }
                            }
                        }
                    }
                }
            }
            return setFields;
        }

        /// <summary>
        /// Maps field code to definition for one form; unlike the file check in
        /// CivilFieldFilterHelper, which reports repeated codes, a repeated code here stops
        /// processing with an exception.
        /// </summary>
        private Dictionary<string, FieldDefine> GetFieldDictionary(List<FieldDefine> fieldDefines)
        {
            Dictionary<string, FieldDefine> dic = new Dictionary<string, FieldDefine>();
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                if (!dic.ContainsKey(fieldDefine.Code))
                {
                    dic.Add(fieldDefine.Code, fieldDefine);
                }
                else
                {
                    throw new Exception(@"任务配置参数错误，同一表单包含相同Code的指标。");
                }
            }
            return dic;
        }
    }
}
