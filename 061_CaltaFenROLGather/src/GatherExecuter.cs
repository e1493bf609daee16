/*
 * Runs either data aggregation or a consistency check over the tables of one form, one table at a
 * time. ExecuteGather stores the request in fields and picks a SQL generator by database type and
 * mode. DoExecuteGather then builds one GatherTableInfo per table through InitForms and
 * InitGatherSetting, gets SQL from InitGatherSql, and either executes it or reads it back to
 * compare parent and child totals. BeforeGathered and AfterGathered bracket each table with a
 * shared GatherEventArg, and BeforeGathered can cancel the table. A failure ends the run and goes
 * to the warning list, while mismatches go to the check error list; callers read both through the
 * getters.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library;
using CaltaFen.Library.Globalization;

using CaltaFen.ROL.StaticNames;

using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI;
using CaltaFen.Library.Measures;
using CaltaFen.ROL.SystemOption;
namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 汇总执行过程参数类型
    /// </summary>
    public class GatherEventArg
    {
        /// <summary>
        /// 正在处理的对象的窗体对象
        /// </summary>
        public FormDefine Form;

        /// <summary>
        /// 正在处理的对象的表对象
        /// </summary>
        public TableDefine Table;

        /// <summary>
        /// 汇总中间表对象,只有在数据汇总和体内部件汇总的时候才有意义
        /// </summary>
        public GatherAssistantTable AssTable;

        /// <summary>
        /// 正在处理的类型
        /// </summary>
        public ExecuterType ExeType;

        /// <summary>
        /// 在BeforeGathered事件处理函数中将此属性设为True表示系统要中断当前对象处理过程且不再触发AfterGathered事件
        /// </summary>
        public bool Canceled;

        /// <summary>
        /// 汇总期间,只在数据汇总和体内部件时候有意义 
        /// </summary>
        public string Period;

        /// <summary>
        /// Set by DoExecuteGather to the GatherTableInfo of the table being processed, so handlers
        /// inside this assembly can see its fields and gather type.
        /// </summary>
        internal GatherTableInfo TableCache;
    }

    /// <summary>
    /// 汇总执行器
    /// </summary>
    internal class GatherExecuter
    {
        #region 私有字段

        /// <summary>
        /// 汇总中间表定义
        /// </summary>
        private GatherAssistantTable _AssTable;

        /// <summary>
        /// 汇总执行条件定义
        /// </summary>
        private GatherCondition _Condition;

        /// <summary>
        /// 正在处理的窗体
        /// </summary>
        private FormDefine _Form;

        /// <summary>
        /// 表级关联字段
        /// </summary>
        private FieldDefine _RefBizField;

        /// <summary>
        /// 是否在批量发布的时候触发此事件
        /// </summary>
        private bool _IsBatch;

        /// <summary>
        /// SQL语句生成器
        /// </summary>
        private ISqlGenerater _SqlGenetater;

        /// <summary>
        /// 当前汇总类型是否为校验
        /// </summary>
        private bool _Check;

        /// <summary>
        /// SQL语句执行器
        /// </summary>
        private SqlExecute _SqlExecuter;


        /// <summary>
        /// 校验错误信息
        /// </summary>
        private List<CheckErrorItem> _CheckErrorList;
        /// <summary>
        /// 汇总错误信息
        /// </summary>
        private List<CheckErrorItem> _GatherErrorList;
        private IContext _context;
        #endregion
        /// <summary>
        /// DoExecuteGather reads this as a Dictionary&lt;int, int&gt; of table IDs to skip; any
        /// other value, or null, means no table is skipped.
        /// </summary>
        public object Tag;

        /// <summary>
        /// 每个表处理之前触发
        /// </summary>
        public event GatheredEventHandler BeforeGathered;

        /// <summary>
        /// 每个表处理之后触发
        /// </summary>
        public event GatheredEventHandler AfterGathered;

        /// <summary>
        /// Returns the check mismatches from the last ExecuteGather call. It is null until
        /// ExecuteGather has run, and each call replaces it with a new list.
        /// </summary>
        public List<CheckErrorItem> GetCheckErrors()
        {
            return this._CheckErrorList;
        }
        /// <summary>
        /// Copied into every GatherEventArg so that event handlers can tell which kind of run
        /// raised them.
        /// </summary>
        public ExecuterType ExeType { get; set; }
        /// <summary>
        /// Returns errors recorded when an exception ends DoExecuteGather. The list is reset on
        /// every ExecuteGather call and gets at most one item per run, because the catch that adds
        /// it ends the run.
        /// </summary>
        public List<CheckErrorItem> GetGatherWarnings()
        {
            return this._GatherErrorList;
        }
        /// <summary>
        /// 执行汇总和校验
        /// </summary>
        /// <param name="context"></param>
        /// <param name="refBizField">汇总之间关联字段，一般都会是DataField对象，一张数据表中最多只会有一个这样的字段</param>
        /// <param name="form">需要汇总的页面对象</param>
        /// <param name="condition">公共汇总参数</param>
        /// <param name="assTable">辅助汇总中间表</param>
        /// <param name="isCheck">指示是否校验工作</param>
        /// <param name="isBatch">发布任务时设为True，其他时刻设为False,该字段影响要汇总/校验的对象</param>
        public void ExecuteGather(IContext context, FieldDefine refBizField, FormDefine form, GatherCondition condition, GatherAssistantTable assTable,
            bool isCheck,bool isBatch)
        {
            // Both lists are recreated here, so results from an earlier run are dropped; a caller
            // must read them before calling again.
            _GatherErrorList = new List<CheckErrorItem>();
            _CheckErrorList = new List<CheckErrorItem>();
            _Form = form;
            _Condition = condition;
            _AssTable = assTable;
            _Check = isCheck;
            _RefBizField = refBizField;
            _IsBatch = isBatch;

            _SqlExecuter = new SqlExecute(context);

            // Only SqlServer gets the plain generators, and every other database type gets the
            // Mysql variants. Check mode takes priority, so when isCheck is true the gather
            // direction is never consulted.
            if (context.Dao.DatabaseType == DatabaseType.SqlServer)
            {
                if (_Check)
                    _SqlGenetater = new CheckSqlGenerater();
                else if (_Condition.GatherDirection == GatherDirection.cd_GroupToTable)
                    _SqlGenetater = new GroupGatherSqlGenerater();
                else
                    _SqlGenetater = new MinusGatherSqlGenerater();
            }
            else
            { 
                if (_Check )
                    _SqlGenetater = new CheckSqlGeneraterMysql();
                else if(_Condition.GatherDirection == GatherDirection.cd_GroupToTable )
                    _SqlGenetater = new GroupGatherSqlGeneraterMysql();
                else
                    _SqlGenetater = new MinusGatherSqlGeneraterMysql();
                
            }

            // DoExecuteGather takes all its input from the fields assigned above, so they must be
            // set before this call.
            context.ForStepByStep().DoStep(DoExecuteGather);
        }

        /// <summary>
        /// Runs the per-table loop. Every exception that the retry path does not absorb lands in
        /// the outer catch, so nothing is thrown to the caller.
        /// </summary>
        void DoExecuteGather(IContext context)
        {
            try
            {
                // Starting limit only; it is reset for each table below and lowered on retry.
                _SqlGenetater.MaxsFieldSupport = 450;

                List<GatherTableInfo> tableInfos = InitForms(_Form);

                // In check mode, the check generator splits each table into possibly several
                // GatherTableInfo entries, and the cast matches the generator chosen in
                // ExecuteGather. A database type other than SqlServer or MySql adds nothing here,
                // which leaves the list empty.
                if (_Check)
                {
                    List<GatherTableInfo> newList = new List<GatherTableInfo>();

                    foreach (var item in tableInfos)
                    {
                        if (context.Dao.DatabaseType == DatabaseType.SqlServer)
                        {
                            newList.AddRange(((CheckSqlGenerater)_SqlGenetater).SplitGatherTable(item));
                        }
                        else if (context.Dao.DatabaseType == DatabaseType.MySql)
                        {
                            newList.AddRange(((CheckSqlGeneraterMysql)_SqlGenetater).SplitGatherTable(item));
                        }
                    }
                    tableInfos = newList;
                }

                //递归调用完成后，大幅减少循环次数，每个表只会校验、汇总一次
                Dictionary<int, int> finishs = Tag as Dictionary<int, int>;
                for (int i = 0; i < tableInfos.Count; i++)
                {
                    GatherTableInfo gtInfo = tableInfos[i];
                    // Standard fixed tables start at 450 and every other gather type starts at
                    // 900. The value is reset per table, so a reduction made during one table's
                    // retries does not carry over to the next table.
                    _SqlGenetater.MaxsFieldSupport = gtInfo.GatherType == GatherTypeEnum.fg_Default ? 450 : 900;
                    // Tables listed in Tag were handled by an earlier recursive run and are
                    // skipped without raising either event.
                    if (finishs != null && finishs.ContainsKey(gtInfo.Table.ID))
                        continue;

                    // One new arg per table. The same instance goes to BeforeGathered and
                    // AfterGathered, so a handler can pass state between the two.
                    GatherEventArg arg = new GatherEventArg();
                    arg.TableCache = gtInfo;
                    arg.Form = _Form;
                    arg.AssTable = _AssTable;
                    arg.Canceled = false;
                    arg.Table = gtInfo.Table;
                    arg.ExeType = ExeType;
                    arg.Period = _Condition.PeriodList;
                    if (BeforeGathered != null)
                        BeforeGathered(this, arg);
                    // A canceled table is skipped before the try block, so AfterGathered is not
                    // raised for it.
                    if (arg.Canceled) continue;
                    // This loop exists only to retry one table after MaxsFieldSupport is lowered;
                    // every other path leaves through break, return or an exception.
                    while (true)
                    {
                        bool retry = false;
                        try
                        {
                            try
                            {
                                InitExtFilter(ref gtInfo);
                                // A table with no gather fields ends here, and the finally below
                                // still raises AfterGathered for it.
                                if (gtInfo.GatherFields == null || gtInfo.GatherFields.Count == 0)
                                    break;

                                // PeriodList is separated by semicolons, so for example 'a;b'
                                // gives two values. These are turned into one SQL value string for
                                // the table's period field.
                                string[] periodValues = _Condition.PeriodList.Split(new char[] { ';' });
                                List<string> value = new List<string>();
                                value.AddRange(periodValues);
                                string periodsValueStr = SqlGeneraterBase.GetFieldValueSqlStr(gtInfo.PeriodField, value);

                                List<string> sqlList = InitGatherSql(gtInfo, periodsValueStr);

                                if (!_Check)
                                {
                                    // In gather mode, all statements for the table are handed to
                                    // the executor together, keyed by the table ID.
                                    _SqlExecuter.ExecSql(gtInfo.Table.ID, sqlList.ToArray(), false);
                                }
                                else
                                {
                                    // In check mode, each statement is one layer of the
                                    // comparison. Layers are numbered from 1 and the number is
                                    // stored as RecursiveLevel on each error.
                                    int layerIndex = 1;
                                    Dictionary<string, string> errorRows = new Dictionary<string, string>();
                                    foreach (var s in sqlList)
                                    {
                                        // errorRows collects the distinct entity keys that failed
                                        // in the current layer only.
                                        errorRows.Clear();
                                        using (var checkReader = context.Dao.ExecuteReader(s))
                                        {
                                            while (checkReader.Read())
                                            {
                                                foreach (var item in gtInfo.GatherFields)
                                                {
                                                    // Each row carries the entity key and, for each
                                                    // gather field, a parent column prefixed P_ and a
                                                    // child column prefixed C_. A DBNull value counts as
                                                    // 0.
                                                    string entityKey = checkReader[gtInfo.BizField.FieldName].ToString();
                                                    var p_value = checkReader["P_" + item.FieldName];
                                                    double parentValue =double.Parse( p_value.GetType() == typeof(DBNull) ? "0" : p_value.ToString());

                                                    var c_value = checkReader["C_" + item.FieldName];
                                                    double childValue = double.Parse(c_value.GetType() == typeof(DBNull) ? "0" : c_value.ToString());

                                                    // Both sides are rounded to the field's
                                                    // FractionDigits before comparing. With 2 digits,
                                                    // for example, 1.004 and 1.0 both become 1.00 and
                                                    // match. MinusValue is rounded the same way.
                                                    var digit = item.FractionDigits;
                                                    parentValue = Math.Round(parentValue, digit);
                                                    childValue = Math.Round(childValue, digit);
                                                    if (parentValue != childValue)
                                                    {
                                                        CheckErrorItem errItem = new CheckErrorItem
                                                        {
                                                            EntityRowKey = entityKey,
                                                            TableId = gtInfo.Table.ID,
                                                            FormId = gtInfo.Form.ID,
                                                            FormTitle = gtInfo.Form.Title,
                                                            RecursiveLevel = layerIndex,
                                                            FieldCode = item.Code,
                                                            ParentValue = parentValue,
                                                            ChildValue = childValue,
                                                            MinusValue = Math.Round(parentValue - childValue, digit)
                                                        };
                                                        // The period column is read only when the table has
                                                        // a period field.
                                                        if (gtInfo.PeriodField != null)
                                                            errItem.PeriodString = checkReader[gtInfo.PeriodField.FieldName].ToString();
                                                        // Keys are deduplicated because one row can fail on
                                                        // several fields.
                                                        if (!errorRows.ContainsKey(errItem.EntityRowKey))
                                                            errorRows.Add(errItem.EntityRowKey, errItem.EntityRowKey);
                                                        this._CheckErrorList.Add(errItem);
                                                        // Once more than 500 errors exist, the field loop
                                                        // stops; the row loop and the layer loop below stop
                                                        // on the same test. The test is not made between
                                                        // tables.
                                                        if (this._CheckErrorList.Count > 500) break;
                                                    }
                                                }

                                                if (this._CheckErrorList.Count > 500) break;
                                            }
                                        }
                                        //在本次校验中出现问题的对象不再纳入到下一层级的校验中来
                                        if (errorRows.Count > 0)
                                        {
                                            List<string> rows = new List<string>();
                                            rows.AddRange(errorRows.Keys);
                                            GatherAssistantTableGenerater.RemoveRecByPEntity(context, this._AssTable, rows.ToArray());
                                            //如果中间表中已经没有记录，则没有继续校验下去的必要
                                            if (GatherAssistantTableGenerater.GetEntityCount(context, this._AssTable) == 0)
                                                return;
                                        }
                                        layerIndex++;
                                        //在校验过程中一旦发现超过500条问题行，则立即返回
                                        if (this._CheckErrorList.Count > 500)
                                            break;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                //SQL语句长度优化超过加载条件后导致汇总结果报错后，那么自动修正此值，令下次汇总SQL语句分拆的更细一些。修改SQL分段汇总版本的时候请注意此处一定要和BuildFixTableQueryStr中的硬编码值保持一致
                                if (e.Message.ToUpper().Contains("ORA-01467"))
                                {
                                    // Each retry lowers the limit by 50 so the generator splits
                                    // statements more finely. Starting from 450, retries run at
                                    // 400 down to 100, and the next failure drops it to 50, which
                                    // is below 100 and rethrows. Starting from 900, there are
                                    // sixteen retries.
                                    _SqlGenetater.MaxsFieldSupport -= 50;
                                    if (_SqlGenetater.MaxsFieldSupport < 100)
                                        throw e;

                                    //重新开始执行这个表的汇总
                                    retry = true;
                                    // continue passes through the finally with retry true, so
                                    // AfterGathered is not raised for the failed attempt. retry is
                                    // declared inside the loop and so is false again on the next
                                    // attempt.
                                    continue;
                                }
                                else
                                    throw e;
                            }
                            // This is the normal exit after one attempt, and the finally then
                            // raises AfterGathered once.
                            break;
                        }
                        finally
                        {
                            //尽管执行过程中出错，但仍然触发了处理函数，对应于OnRollback
                            if (!retry && AfterGathered != null)
                                AfterGathered(this, arg);
                        }
                    }
                }

                // Runs once after all tables and only in gather mode. An exception jumps to the
                // catch and skips this call.
                if(!_Check)
                    _SqlExecuter.ForceExec();
            }
            catch (Exception ex)
            {
                // Any error ends the whole run. The exception is marked on the context, and one
                // entry carrying the form's ID and title is added to the warning list.
                context.MarkException(ex);
                CheckErrorItem errItem = new CheckErrorItem();
                errItem.FormId = _Form.ID;
                errItem.FormTitle = _Form.Title;

                // Messages starting with these two prefixes get a Chinese note saying the result
                // exceeds precision; other messages are stored unchanged.
                if(ex.Message.StartsWith("ORA-01438") || ex.Message.StartsWith("ORA-12899"))
                    errItem.ExtInfo = "汇总结果超出精度：" + ex.Message;
                else
                    errItem.ExtInfo = ex.Message;
                _GatherErrorList.Add(errItem);
            }
        }

        /// <summary>
        /// Dispatches on the table's gather type to the matching generator method, passing the
        /// assistant table and the period value string. A type not listed, such as fg_None, returns
        /// an empty list; InitForms keeps no fg_None tables.
        /// </summary>
        private List<string> InitGatherSql(GatherTableInfo gtTable, string periodsValueStr)
        {
            List<string> sqlList = new List<string>();

            switch (gtTable.GatherType)
            {
                //表示列表汇总
                case GatherTypeEnum.fg_List:
                    sqlList.AddRange(_SqlGenetater.BuildFloatListSql(gtTable, _AssTable, periodsValueStr));
                    break;
                //表示计算汇总
                case GatherTypeEnum.fg_Calc:
                    sqlList.AddRange(_SqlGenetater.BuildFloatCalcSql(gtTable, _AssTable, periodsValueStr));
                    break;
                //表示分类汇总
                case GatherTypeEnum.fg_Classify:
                    sqlList.AddRange(_SqlGenetater.BuildFloatClassifySql(gtTable, _AssTable, periodsValueStr));
                    break;
                //表示带层级的分类汇总
                case GatherTypeEnum.fg_LevelClassify:
                    sqlList.AddRange(_SqlGenetater.BuildFloatLevelClassifySql(gtTable, _AssTable, periodsValueStr));
                    break;
                //表示带层级的列表汇总
                case GatherTypeEnum.fg_LevelList:
                    sqlList.AddRange(_SqlGenetater.BuildFloatLevelListSql(gtTable, _AssTable, periodsValueStr));
                    break;
                //表示标准汇总
                case GatherTypeEnum.fg_Default:
                    sqlList.AddRange(_SqlGenetater.BuildFixTableSql(gtTable, _AssTable, periodsValueStr));
                    break;
            }
            return sqlList;
        }

        /// <summary>
        /// 先解析成对应的表格，再解析成对象结构
        /// </summary>
        private List<GatherTableInfo> InitForms(FormDefine formDefine)
        {
            List<GatherTableInfo> gtTables = new List<GatherTableInfo>();

            // True only for the cd_GatherToMinusTable direction, and passed as the last argument
            // of GetTables.
            bool needExConvert = _Condition.GatherDirection == GatherDirection.cd_GatherToMinusTable;

            IList<IList<FieldDefine>> gatherFieldsList;
            IList<IList<FieldDefine>> classifyFieldsList;
            IList<DataRegionDefine> dataRegions;

            // GetTables returns the tables along with lists indexed in parallel to them: the
            // gather fields and data region at index i belong to table i.
            IList<TableDefine> tbs = GatherParamsGetter.GetTables(formDefine, out gatherFieldsList
                , out classifyFieldsList, out dataRegions, needExConvert);

            // A form with no tables gives an empty list, so the table loop in DoExecuteGather does
            // nothing.
            if (tbs.Count <= 0) return gtTables;
            for (int i = 0; i < tbs.Count; i++)
            {
                GatherTableInfo gtTable = new GatherTableInfo();

                gtTable.Form = formDefine;
                gtTable.Table = tbs[i];
                gtTable.DataRegion = dataRegions[i];
                // Must run before the trimming below, because it sets the gather type and the
                // classify fields that the trimming uses.
                InitGatherSetting(gtTable);
                gtTable.PeriodField = GatherParamsGetter.GetPeriodField(tbs[i]);
                gtTable.OrderField = GatherParamsGetter.GetOrderField(tbs[i]);
                // A null field list is replaced by an empty one.
                gtTable.GatherFields = (List<FieldDefine>)gatherFieldsList[i] ?? new List<FieldDefine>();
                gtTable.BizField = GatherParamsGetter.GetBizField(tbs[i], _RefBizField);
                // Source and target names are built from the same table name, using the
                // condition's source and target data areas.
                gtTable.SrcTableName = GatherParamsGetter.GenerateTableName(gtTable.Table.TableName, _Condition.SourceDataArea);
                gtTable.TargetTableName = GatherParamsGetter.GenerateTableName(gtTable.Table.TableName, _Condition.TargetDataArea);
                // Dynamic out-link forms override the type from InitGatherSetting. Tables marked
                // gt_None are dropped, tables with classify fields become classify, and the rest
                // become default.
                if (formDefine.FormType == FormType.ft_DynaOutLink)
                {
                    if (gtTable.Table.GatherType == TableGatherType.gt_None)
                        continue;
                    if (gtTable.ClassifyFields != null && gtTable.ClassifyFields.Count > 0)
                        gtTable.GatherType = GatherTypeEnum.fg_Classify;
                    else
                        gtTable.GatherType = GatherTypeEnum.fg_Default;
                }
                // Only tables with a gather type and a business key field are kept. The key,
                // period and classify fields are then removed from the gather fields, which are
                // the columns passed to the generators and compared in check mode.
                if (gtTable.GatherType != GatherTypeEnum.fg_None && gtTable.BizField != null)
                {
                    gtTable.GatherFields.Remove(gtTable.BizField);
                    if (gtTable.PeriodField != null)
                        gtTable.GatherFields.Remove(gtTable.PeriodField);
                    if (gtTable.ClassifyFields != null && gtTable.ClassifyFields.Count > 0)
                        foreach (var item in gtTable.ClassifyFields)
                            gtTable.GatherFields.Remove(item);

                    ///存在表数据区域的时候，且为list汇总的时候就必须做转换
                    if (gtTable.DataRegion.RegionKind != DataRegionKind.drk_None && gtTable.GatherType == GatherTypeEnum.fg_List)
                    {
                        // For list gather inside a data region, the gather fields are rebuilt from
                        // the whole table by GetAllFields, with the key, period and classify
                        // fields passed in. The period entry may be null.
                        List<FieldDefine> tempFields = new List<FieldDefine>() { gtTable.BizField, gtTable.PeriodField };
                        if (gtTable.ClassifyFields != null && gtTable.ClassifyFields.Count > 0)
                            tempFields.AddRange(gtTable.ClassifyFields);

                        gtTable.GatherFields = GatherParamsGetter.GetAllFields(gtTable.Table, tempFields);
                    }

                    gtTables.Add(gtTable);
                }
            }

            return gtTables;
        }

        /// <summary>
        /// Maps the table's own gather setting: classify to classify, minus to calc, normal to
        /// list, and anything else to none.
        /// </summary>
        private GatherTypeEnum ConvertGatherType2GatherEnum(TableGatherType gatherType)
        {
            switch (gatherType)
            {
                case TableGatherType.gt_Classify:
                    return GatherTypeEnum.fg_Classify;
                case TableGatherType.gt_Minus:
                    return GatherTypeEnum.fg_Calc;
                case TableGatherType.gt_Normal:
                    return GatherTypeEnum.fg_List;
                default:
                    return GatherTypeEnum.fg_None;
            }
        }

        /// <summary>
        /// Sets the gather type, classify fields and classify levels for one table. These are
        /// cleared first, so the result depends only on the table, its form and the condition.
        /// </summary>
        private void InitGatherSetting(GatherTableInfo gtTable)
        {
            gtTable.ClassifyFields = null;
            gtTable.ClassifyLevels = null;
            gtTable.GatherType = GatherTypeEnum.fg_None;

            //浮动明细表
            if (gtTable.DataRegion.RegionKind == DataRegionKind.drk_None)
            {
                // Without a data region, dynamic forms use classify gather grouped on the task's
                // float code fields, and every other form uses the default fixed gather.
                if (gtTable.Form.FormType == FormType.ft_Dynamic)
                {
                    gtTable.ClassifyFields = GatherParamsGetter.DataCtrl.GetFloatCodeFields(_Condition.CurTask.ID, gtTable.Table.ID);
                    gtTable.GatherType = GatherTypeEnum.fg_Classify;
                }
                else
                    gtTable.GatherType = GatherTypeEnum.fg_Default;
                return;
            }


            FloatSetting fg = null;
            // The float setting is looked up by data region ID and used only when it is found and
            // non-null.
            bool f = _Condition.FloatGatherSetting != null && _Condition.FloatGatherSetting.TryGetValue(gtTable.DataRegion.ID,out fg);
            if (f && fg != null)
            {
                // In batch runs a region set to gt_None is excluded. Outside batch runs the same
                // setting continues on to the group field handling.
                if (fg.IsGather == TableGatherType.gt_None && _IsBatch)
                {
                    gtTable.GatherType = GatherTypeEnum.fg_None;
                    return;
                }

                if (!string.IsNullOrEmpty(fg.GroupFieldList))
                {
                    // Each group entry is split on both brackets and element 1 is kept, so an
                    // entry like 'X[AB]' gives 'AB', which is then looked up as a field code in
                    // this table. When levels exist, each classify field gets its own level list.
                    string[] fieldCodes = fg.GroupFieldList.Split(new char[] { ';' });
                    bool hasLevel = !string.IsNullOrEmpty(fg.GroupLevelList);
                    if (hasLevel) gtTable.ClassifyLevels = new List<List<int>>();

                    gtTable.ClassifyFields = new List<FieldDefine>();
                    foreach (var fieldCode in fieldCodes)
                    {
                        string fieldName = fieldCode.Split(new char[] { '[', ']' })[1];
                        gtTable.ClassifyFields.Add(GatherParamsGetter.DataCtrl.QueryFieldByCodeInTable(fieldName, gtTable.Table.ID));
                        if (hasLevel)
                            gtTable.ClassifyLevels.Add(new List<int>());
                    }

                    #region 读取层级设置
                    if (hasLevel)
                    {
                        // Levels are cumulative positions across the classify fields laid end to
                        // end. When a level exceeds the summed size so far, the next field starts,
                        // and sRelate, the total size of the earlier fields, is subtracted. With
                        // sizes 4 and 6 and levels '2;4;6;10', field 0 gets 2 and 4; then 6
                        // exceeds 4, so field 1 gets 2 and 6.
                        string[] levels = fg.GroupLevelList.Split(new char[] { ';' });

                        int i = 0, cSize = gtTable.ClassifyFields[i].Size;
                        //分拆字典段
                        List<int> currLevels = gtTable.ClassifyLevels[i++];
                        int sRelate = 0;
                        foreach (string sLevel in levels)
                        {
                            int lvl = int.Parse(sLevel);
                            if (lvl > cSize)
                            {
                                sRelate += gtTable.ClassifyFields[i - 1].Size;
                                cSize += gtTable.ClassifyFields[i].Size;
                                currLevels = gtTable.ClassifyLevels[i++];
                            }
                            currLevels.Add(lvl - sRelate);
                        }
                    }
                    #endregion
                    // When levels are present, normal and classify map to their level variants,
                    // and gt_Minus becomes calc either way. Any other value leaves fg_None.
                    switch (fg.IsGather)
                    {
                        case TableGatherType.gt_Normal:
                            gtTable.GatherType = hasLevel ? GatherTypeEnum.fg_LevelList : GatherTypeEnum.fg_List;
                            break;
                        case TableGatherType.gt_Classify:
                            gtTable.GatherType = hasLevel ? GatherTypeEnum.fg_LevelClassify : GatherTypeEnum.fg_Classify;
                            break;
                        case TableGatherType.gt_Minus:
                            gtTable.GatherType = GatherTypeEnum.fg_Calc;
                            break;
                    }
                }
                else
                    gtTable.GatherType = ConvertGatherType2GatherEnum(gtTable.Table.GatherType);
            }
            else
                gtTable.GatherType = ConvertGatherType2GatherEnum(gtTable.Table.GatherType);
            
            //处理在分类汇总的时候把一些非Code类型的字段当作分类字段纳入进去的情况
            if (gtTable.GatherType != GatherTypeEnum.fg_None && gtTable.ClassifyFields == null)
                gtTable.ClassifyFields = GatherParamsGetter.GetFloatCodeFields(gtTable.Table, _Condition.CurTask);
        }

        private IDao GetDAO()
        { 
            return _context.Dao;
        }
        private void InitExtFilter(ref GatherTableInfo gtTable)
        {
        }
    }
}
