/*
 * Collects the metadata a fast gather run needs: which forms take part, which tables and fields of
 * each form are summed, and which entity view, business, period and order-number fields drive the
 * query. Callers pick forms with GetForms or one of the GetFormsByAuth overloads, then pass each
 * form to GetTables, whose parallel output lists describe the tables to gather. The field helpers
 * and InitEntityQuery then build the entity query for those tables, and GenerateTableName with
 * PareDataArea turns a data area id into the physical table name. All lookups go through the
 * static controller properties, and the class holds no state apart from the two public static
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.common;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 快速汇总参数获取
    /// </summary>
    public class GatherParamsGetter
    {
        /// <summary>
        /// Shared mutable defaults for the data area; the -1 id matches the value that PareDataArea
        /// treats as "no data area" and maps to null.
        /// </summary>
        public static string DefAreaCode = "";
        public static int DefAreaId = -1;

        /// <summary>
        /// Separator for the id list passed to GetForms, so "1;2;3" names three forms.
        /// </summary>
        private const Char m_Spliter = ';';

        /// <summary>
        /// 表单查询接口
        /// </summary>
        public static IRunTimeViewCtlWithAuthority AuthFormCtrl(IContext context)
        {
            // Returns a new authority-checking controller for each call; nothing is cached here.
            return DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
        }

        /// <summary>
        /// 表单查询
        /// </summary>
        public static IRunTimeViewController FormCtrl
        {
            // Each read calls NewInstance on the factory and asks it for a controller; callers
            // that loop should keep the result in a local variable.
            get { return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController(); }
        }

        /// <summary>
        /// 实体视图查询
        /// </summary>
        public static IEntityViewRuntimeController ViewCtrl
        {
            get { return DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController(); }
        }

        /// <summary>
        /// 数据定义字典
        /// </summary>
        public static IDataDefinitionsRuntimeController DataCtrl
        {
            get { return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController(); }
        }

        /// <summary>
        /// 数据区字典
        /// </summary>
        public static IDataAreaRuntimeManager DataAreaCtrl
        {
            get { return DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController(); }
        }

        /// <summary>
        /// 获取下一个序列值
        /// </summary>
        public static string GetSeqNext(TableDefine tableDefine)
        {
            // Builds SQL text, not a value: a table with Code "T1" gives "SEQ_T1.nextval", a
            // sequence named after the table code.
            return "SEQ_" + tableDefine.Code + ".nextval";
        }

        /// <summary>
        /// 获取下一个序列值(MySQL数据库用)
        /// </summary>
        public static string GetMysqlSeqNext(TableDefine tableDefine)
        {
            // Same idea in function-call form: Code "T1" gives "seq_nextval('T1')".
            return $"seq_nextval('{tableDefine.Code}')";
        }

        /// <summary>
        /// 获取参与汇总的表单
        /// </summary>
        /// <param name="formIds">表单Id</param>
        public static IList<FormDefine> GetForms(TaskDefine task, String formIds, String formFilter)    
        {
            // Keyed by form id so that an id listed twice is queried only once.
            Dictionary<int, FormDefine> dic = new Dictionary<int, FormDefine>();
            // With neither ids nor a filter given, every form of the task is returned, as the
            // controller's own list.
            if (string.IsNullOrEmpty(formIds) && string.IsNullOrEmpty(formFilter))
            {
                return FormCtrl.QueryAllFormDefinesByTask(task.ID);
            }

            if (!String.IsNullOrEmpty(formIds))
            {
                // Empty pieces from doubled or trailing separators are skipped below; for
                // "5;;7;5;" forms 5 and 7 are loaded, each once. A piece that is not an integer
                // makes Int32.Parse throw a FormatException.
                String[] aFormIds = formIds.Split(new char[] {m_Spliter});
                foreach (string id in aFormIds)
                {
                    if (string.IsNullOrEmpty(id)) continue;
                    
                    var iform = Int32.Parse(id);
                    if (!dic.ContainsKey(iform))
                    {
                        dic.Add(iform, FormCtrl.QueryFormById(iform));
                    }
                }
            }

            List<FormDefine> list = new List<FormDefine>();
            foreach (var fdef in dic.Values)
            {
                list.Add(fdef);
            }
            // Returned read-only, so callers cannot change the form set by adding to it.
            return list.AsReadOnly();
        }
        /// <summary>
        /// 按权限获取参与汇总的表单
        /// </summary>
        /// <param name="context">执行环境</param>
        public static IList<FormDefine> GetFormsByAuth(IFormAuthorityHelper helper, string entityKey,
            GatherCondition condition,IContext context)    
        {
            // With no context or no entity key, no authority check is possible, so the unfiltered
            // form list is returned.
            if (context == null || String.IsNullOrEmpty(entityKey)) return GetForms(condition.CurTask, condition.GatherFormIdList, condition.GatherFormFilter);

            List<FormDefine> vlist = new List<FormDefine>();
            var list = GetForms(condition.CurTask, condition.GatherFormIdList, condition.GatherFormFilter);
            
            IRunTimeViewCtlWithAuthority _authCtrl;
            // Past the early return entityKey is never empty here, so the choice depends only on
            // whether a helper was supplied: the helper checks write access per entity, otherwise
            // the runtime controller checks visibility.
            if (helper != null && !string.IsNullOrEmpty(entityKey))
            {
                foreach (FormDefine form in list)
                {
                    if (helper.IsFormCanWrite(entityKey, form.ID))
                    {
                        vlist.Add(form);
                    }
                }
            }
            else
            {
                _authCtrl=DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                // This overload checks visibility with AuthorityOptions.None, while the overload
                // with hasNoAuth uses Write.
                _authCtrl.Authority = AuthorityOptions.None;
                foreach (FormDefine form in list)
                {
                    if (_authCtrl.FormCanVisible(form))
                    {
                        vlist.Add(form);
                    }
                }
            }
            return vlist.AsReadOnly();
        }
        /// <summary>
        /// 按权限获取参与汇总的表单
        /// </summary>
        /// <param name="context">执行环境</param>
        /// <param name="hasNoAuth">无权限的表单</param>
        public static IList<FormDefine> GetFormsByAuth(IFormAuthorityHelper helper, string entityKey,
            GatherCondition condition, IContext context, out string hasNoAuth)    
        {
            // Stays null when the method returns early below; on every other path it becomes a
            // string, which is empty when every form passed.
            hasNoAuth = null;
            // Unlike the other overload, a missing entity key skips the check only for batch
            // gather; for other gather types it falls through to the controller branch.
            if (context == null || (string.IsNullOrEmpty(entityKey)&&condition.GatherType==GatherFuncType.gt_BatchGather)) 
                return GetForms(condition.CurTask, condition.GatherFormIdList, condition.GatherFormFilter);

            StringBuilder tip = new StringBuilder();
            List<FormDefine> vlist = new List<FormDefine>();
            var list = GetForms(condition.CurTask, condition.GatherFormIdList, condition.GatherFormFilter);
            
            IRunTimeViewCtlWithAuthority _authCtrl;
            if (helper != null && !string.IsNullOrEmpty(entityKey))
            {
                foreach (FormDefine form in list)
                {
                    if (helper.IsFormCanWrite(entityKey, form.ID))
                    {
                        vlist.Add(form);
                    }
                    else
                    {
                        // Each rejected form is listed as "Title[ID]；" with a full-width
                        // semicolon, so two rejected forms give "A[3]；B[9]；".
                        tip.AppendFormat("{0}[{1}]；", form.Title, form.ID);
                    }
                }
            }
            else
            {
                _authCtrl=DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                // Write authority is required here, so forms that are visible but read-only are
                // rejected and reported.
                _authCtrl.Authority = AuthorityOptions.Write;
                foreach (FormDefine form in list)
                {
                    if (_authCtrl.FormCanVisible(form))
                    {
                        vlist.Add(form);
                    }
                    else
                    {
                        tip.AppendFormat("{0}[{1}]；", form.Title, form.ID);
                    }
                }
            }
            hasNoAuth = tip.ToString();
            return vlist.AsReadOnly();
        }

        /// <summary>
        /// 获取参与汇总的表
        /// </summary>
        /// <param name="dataRegions">与表对应的DataRegion</param>
        /// <param name="balanceOnly">获取汇总字段是只获取余额字段，还是勾稽和余额一起获取。true是只获取</param>
        public static IList<TableDefine> GetTables(FormDefine form,
            out IList<IList<FieldDefine>> gatherFieldsList, out IList<IList<FieldDefine>> reCalcFieldsList,
            out IList<DataRegionDefine> dataRegions, Boolean balanceOnly)
        {
            // The returned list and the three out lists are parallel: index i of each refers to
            // the same table, its summed fields, its appended fields and the region it came from.
            gatherFieldsList = new List<IList<FieldDefine>>();
            reCalcFieldsList = new List<IList<FieldDefine>>();
            dataRegions = new List<DataRegionDefine>();

            List<TableDefine> list = new List<TableDefine>();
            // Set of table ids already emitted; a table reached through a later region is skipped,
            // so its first region wins.
            Dictionary<int, int> setID = new Dictionary<int, int>();
            IList<DataRegionDefine> regions = FormCtrl.GetAllRegionsInForm(form.ID);
            
            foreach (DataRegionDefine region in regions)
            {
                // A region bound to one table is handled here; other regions gather their tables
                // from the region's table list further down.
                if (region.SingleTableID > 0)
                {
                    TableDefine tdef = DataCtrl.QueryTableDefine(region.SingleTableID);
                    if (tdef != null)
                    {
                        var fdefs = DataCtrl.GetAllFieldsInTable(tdef.ID);
                        List<FieldDefine> tmplist = null, tmplistRecal = null;
                        bool addable = false;
                        foreach (FieldDefine fdef in fdefs)
                        {
                            // Additional fields always go to the recalculation list, whatever
                            // balanceOnly says.
                            if (fdef.GatherType == FieldGatherType.Additional/*追加*/)
                            {
                                if (tmplistRecal == null)
                                {
                                    tmplistRecal = new List<FieldDefine>();
                                    addable = true;
                                }
                                tmplistRecal.Add(fdef);
                            }
                            else if ((balanceOnly && fdef.GatherType == FieldGatherType.Balance) || (!balanceOnly && fdef.GatherType != FieldGatherType.None))
                            {
                                if (tmplist == null)
                                {
                                    tmplist = new List<FieldDefine>();
                                    addable = true;
                                }
                                tmplist.Add(fdef);
                            }
                        }
                        // A fixed form keeps its table even when no field qualified, in which case
                        // the gather and recalc entries stay null rather than empty lists.
                        if ((form.FormType == FormType.FixedForm) || addable)
                        {
                            if (!setID.ContainsKey(tdef.ID))
                            {
                                list.Add(tdef);
                                gatherFieldsList.Add(tmplist);
                                reCalcFieldsList.Add(tmplistRecal);
                                dataRegions.Add(region);
                                setID.Add(tdef.ID, tdef.ID);
                            }
                        }
                    }
                }
                else
                {
                    // The region counts as floating whenever its kind is set to anything other
                    // than DataRegionNotDef.
                    bool bFloatRegion = !(region.RegionKind == DataRegionKind.DataRegionNotDef);
                    bool bIsRegionExternal = false;
                    if (bFloatRegion)
                    {
                        IList<TableDefine> tbs;
                        tbs = FormCtrl.GetAllTableDefineInRegion(region.ID);
                        // A floating region with no table contributes nothing; one with two or
                        // more tables raises an exception.
                        if (tbs.Count == 0) continue;
                        if (tbs.Count > 1)
                        {
                            //不支持
                            throw new Exception("不支持一个浮动区域关联多个存储表");
                        }
                        else
                        {
                            var tableInRgn_0 = tbs[0];
                            // For an external table the field filters below are skipped, so every
                            // field, including those marked None, is carried.
                            bIsRegionExternal = tableInRgn_0.GatherType == TableGatherType.External;
                        }
                    }
                    // Fields are grouped by their owner table id, each group holding a normal list
                    // and an appended list.
                    Dictionary<int, TableDefine> tabList = new Dictionary<int, TableDefine>();
                    Dictionary<int, List<FieldDefine>> fldNormList = new Dictionary<int, List<FieldDefine>>();
                    Dictionary<int, List<FieldDefine>> fldAddtList = new Dictionary<int, List<FieldDefine>>();

                    foreach (TableDefine tdef in FormCtrl.GetAllTableDefineInRegion(region.ID))
                    {
                        var fdefs = DataCtrl.GetAllFieldsInTable(tdef.ID);
                        foreach (FieldDefine fdef in fdefs)
                        {
                            // Both filters apply only to non-external tables: fields of type None
                            // are dropped, and with balanceOnly only Balance fields remain.
                            if (!bIsRegionExternal && fdef.GatherType == FieldGatherType.None) continue;
                            if (!bIsRegionExternal && balanceOnly && fdef.GatherType != FieldGatherType.Balance) continue;

                            if (!tabList.ContainsKey(fdef.OwnerTableID))
                            {
                                // The owner table is looked up once, the first time one of its
                                // fields qualifies; a table with no qualifying fields never enters
                                // tabList and so is not returned.
                                var tdf = DataCtrl.QueryTableDefine(fdef.OwnerTableID);
                                tabList.Add(tdf.ID, tdf);
                                fldNormList.Add(tdf.ID, new List<FieldDefine>());
                                fldAddtList.Add(tdf.ID, new List<FieldDefine>());
                            }
                            // Additional fields go to the appended list and every other kept field
                            // to the normal list, so each table's fields are split between the two
                            // out lists.
                            if (fdef.GatherType == FieldGatherType.Additional/*追加*/)
                            {
                                fldAddtList[fdef.OwnerTableID].Add(fdef);
                            }
                            else
                            {
                                fldNormList[fdef.OwnerTableID].Add(fdef);
                            }
                        }
                    }

                    foreach (TableDefine tdef in tabList.Values)
                    {
                        // A table already taken from an earlier region is not added again, which
                        // keeps the four parallel lists aligned.
                        if (setID.ContainsKey(tdef.ID)) continue;
                        list.Add(tdef);
                        dataRegions.Add(region);
                        gatherFieldsList.Add(fldNormList[tdef.ID]);
                        reCalcFieldsList.Add(fldAddtList[tdef.ID]);
                        setID.Add(tdef.ID, tdef.ID);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 根据业务表指定的时期字段，获取并列的业务字段
        /// </summary>
        public static FieldDefine GetBizField(TableDefine tableDefine, FieldDefine refBizField)
        {
            // A table with no business key has no business field to match, so null is returned.
            if (tableDefine.BizKeyFieldCount < 1)
            {
                return null;
            }
            else if (tableDefine.PeriodFieldID == 0)
            {
                // Without a period field the reference field is returned itself.
                return refBizField;
            }
            else
            {
                foreach (int fieldId in tableDefine.BizKeyFieldsID)
                {
                    FieldDefine field = DataCtrl.QueryFieldDefine(fieldId);
                    FieldDefine tmpField = field;
                    // Follows the ReferField chain from each key field until it reaches
                    // refBizField or a field that refers to nothing; the key field whose chain
                    // hits refBizField is returned, so a key A referring to B, which refers to
                    // refBizField, yields A.
                    while (tmpField.ReferField > 0 && tmpField.ID != refBizField.ID)
                    {
                        tmpField = DataCtrl.QueryFieldDefine(tmpField.ReferField);
                    }
                    if (tmpField.ID == refBizField.ID)
                    {
                        return field;
                    }
                }

                // No key field leads to refBizField.
                return null;
            }
        }

        /// <summary>
        /// 根据业务表，获取时期字段
        /// </summary>
        public static FieldDefine GetPeriodField(TableDefine tableDefine)
        {
            // A PeriodFieldID of 0 means the table has no period field.
            if (tableDefine.PeriodFieldID == 0)
            {
                return null;
            }
            else
            {
                return DataCtrl.QueryFieldDefine(tableDefine.PeriodFieldID);
            }
        }

        /// <summary>
        /// 辅助区域字段
        /// </summary>
        public static List<FieldDefine> GetFloatCodeFields(TableDefine tableDefine, TaskDefine curTask)
        {
            // Lookup is scoped by both task and table id.
            return DataCtrl.GetFloatCodeFields(curTask.ID, tableDefine.ID);
        }

        /// <summary>
        /// 业务表的核对码字段
        /// </summary>
        public static FieldDefine GetOrderField(TableDefine tableDefine)
        {
            if (tableDefine.BizKeyFieldCount < 1)
            {
                return null;
            }
            else
            {
                foreach (int fieldId in tableDefine.BizKeyFieldsID)
                {
                    // The period field is never the order-number field, so it is skipped before
                    // querying.
                    if (fieldId == tableDefine.PeriodFieldID) continue;
                    FieldDefine field = DataCtrl.QueryFieldDefine(fieldId);
                    // The first key field whose value type is OrderNo is returned; a table without
                    // one yields null.
                    if (field.ValueType == FieldValueType.OrderNo)
                    {
                        return field;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 查找实体视图
        /// </summary>
        public static List<EntityViewDefine> FindEntityView(TaskDefine task, int entityType, IContext context)
        {
            // A new access object is created per call and used only for the period-entity test.
            ISimpleAccess _acs = DefaultDataAccessProvider.NewSimpleAccess(context);
            foreach (int entityViewId in task.MasterEntitiesID)
            {
                EntityViewDefine entityView = ViewCtrl.QueryEntityView(entityViewId);
                TableDefine tableDefine = DataCtrl.QueryTableDefine(entityView.TableID);
                // entityType 1 asks for the period entity; any other value asks for a non-period
                // one.
                if (entityType == 1)    //期间实体
                {
                    if (_acs.IsPeriodEntity(tableDefine.ID))
                    {
                        // The first master entity view of the task that matches is returned alone
                        // in a one-element list, so later matches are not considered.
                        return new List<EntityViewDefine> { entityView };                       
                    }
                }
                else    //非期间实体
                {
                    if (!_acs.IsPeriodEntity(tableDefine.ID))
                    {
                        return new List<EntityViewDefine> { entityView };                        
                    }
                }
            }
            // Reached only when no master entity view of the task matches the requested kind.
            throw new Exception("获取实体视图出错");
        }

        /// <summary>
        /// 查找业务字段
        /// </summary>
        public static FieldDefine GetRefBizField(EntityViewDefine entityView)
        {
            TableDefine tableDefine = DataCtrl.QueryTableDefine(entityView.TableID);
            // A table with more than one business key uses its row id field; otherwise its single
            // key field is used.
            FieldDefine refBizField = DataCtrl.QueryFieldDefine((tableDefine.BizKeyFieldCount > 1) ? tableDefine.RowIDFieldID : tableDefine.BizKeyFieldsID[0]);
            if (refBizField != null)
            {
                // Walks ReferField links to the end of the chain, stopping early when the next
                // referenced field cannot be found, so the deepest field that exists is returned.
                while (refBizField.ReferField > 0 && DataCtrl.QueryFieldDefine(refBizField.ReferField) != null)
                {
                    refBizField = DataCtrl.QueryFieldDefine(refBizField.ReferField);
                }
            }
            return refBizField;
        }

        /// <summary>
        /// Lists a table's fields minus those in exceptList, matched by id.
        /// </summary>
        internal static List<FieldDefine> GetAllFields(TableDefine tableDefine, List<FieldDefine> exceptList)
        {
            var fieldDefCol = DataCtrl.GetAllFieldsInTable(tableDefine.ID);
            List<FieldDefine> tmpList = new List<FieldDefine>();

            // OrderNo fields are dropped only when an except list is given; with a null or empty
            // list every field, OrderNo included, is returned.
            if (exceptList != null && exceptList.Count > 0)
            {
                foreach (FieldDefine f in fieldDefCol)
                {
                    if (f.ValueType == FieldValueType.OrderNo) continue;
                    bool bDuplicated = false;
                    // Linear scan of the except list for each field, so the cost grows with the
                    // product of the two list sizes.
                    foreach (FieldDefine def in exceptList)
                    {
                        if (f.ID == def.ID)
                        {
                            bDuplicated = true;
                            break;
                        }
                    }
                    if (!bDuplicated)
                    {
                        tmpList.Add(f);
                    }
                }
                return tmpList;
            }
            else
            {
                tmpList.AddRange(fieldDefCol);
                return tmpList;
            }
        }

        /// <summary>
        /// 生成需要查询的表名
        /// </summary>
        /// <param name="tableName">要查询的表名</param>
        public static string GenerateTableName(string tableName, DataAreaDefine dataAreaDefine)
        {
            // With no data area, or an area whose code is empty, the plain table name is used
            // unchanged.
            if (dataAreaDefine == null || string.IsNullOrEmpty(dataAreaDefine.Code))
            {
                return tableName;
            }
            else
            {
                return AreaManagerFactory.NewInstance().GetFullName(dataAreaDefine.Code, tableName);
            }
        }

        /// <summary>
        /// 解析数据区实体为数据区定义
        /// </summary>
        public static DataAreaDefine PareDataArea(int areaId)
        {
            // -1 is the no-area marker, as in DefAreaId, and maps to null, which GenerateTableName
            // then treats as "use the plain name".
            if (areaId == -1)
                return null;
            return DataAreaCtrl.QueryDataAreaById(areaId);
        }

        /// <summary>
        /// 初始化查询
        /// </summary>
        /// <param name="context">环境</param>
        /// <param name="entityView">实体视图</param>
        /// <param name="periodStr">时期 </param>
        /// <param name="filter">过滤条件，可以做为汇总条件用</param>
        /// <param name="extFields">需要单独获取的字段</param>
        internal static IEntityQuery InitEntityQuery(
            IContext context, EntityViewDefine entityView, string periodStr,
            string areaCode, bool enableAuth, string filter, FieldDefine[] extFields, int taskId)
        {
            IEntityQuery _query = DefaultDataAccessProvider.NewEntityQuery(context);
            // Null entries in extFields are skipped so the caller can pass optional fields in
            // place.
            if (extFields != null)
            {
                foreach (FieldDefine fdef in extFields)
                {
                    if (fdef == null) continue;
                    _query.AddColumn(fdef);
                }
            }
            // Loads tree nodes only; row authority filtering is turned on or off by enableAuth,
            // and the filter string is passed through as the row filter.
            _query.LoadMode = EntityLoadMode.TreeNodesOnly;
            _query.FilterRowByAuthority = enableAuth;
            _query.EntityView = entityView;
            _query.RowFilter = filter;
            _query.DataAreaCode = areaCode;
            _query.DefaultTaskId = taskId;

            // Master keys are set only when a period is given, under the key 时期; otherwise the
            // query carries no period condition.
            if (!string.IsNullOrEmpty(periodStr))    //时期条件
            {
                _query.MasterKeys = new NameValueSet();
                _query.MasterKeys["时期"] = periodStr;
            }
            return _query;            
        }

        /// <summary>
        /// 判断是否是负数数据行
        /// </summary>
        public static bool IsMinusRow(string entityKey, string parentKey, FieldDefine bblxField)
        {
            // A null field means the form has no such field, so no row is ever treated as
            // negative.
            if (null == bblxField)
                return false;
            // parentKey must not be empty. Its last character is dropped and the rest must prefix
            // entityKey, whose last character must be '1': with parentKey "1010", "1011" counts as
            // negative and "1012" does not.
            if (entityKey.StartsWith(parentKey.Substring(0, parentKey.Length - 1)))
            {
                if (entityKey[entityKey.Length - 1].Equals('1'))
                    return true;
            }
            return false;
        }
    }
}
