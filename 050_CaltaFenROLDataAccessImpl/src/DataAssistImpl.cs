/*
 * Answers questions about report definitions by reading a DefinitionsCache taken once from the ROL
 * context, plus the formula and entity cache managers that are fetched from the context on each
 * call. The simple lookups pass straight through to the cache's data and view definitions. The
 * formula-related methods follow a common path: CreateParser builds a parser, the formula is
 * parsed, query fields are allocated, and each field UID that is read is mapped back to data
 * links. When the cache has no UID list, the UID itself is tried as a data link ID. Two
 * per-instance dictionaries remember whether a data region belongs to a task, and every method
 * that filters links by task shares them. Methods that touch the context need Context to be set;
 * ClearContext only drops that reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.common;
using com.miletra.expression.query;
using com.miletra.expression.bind;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.expression.var;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.Framework;
using com.miletra.expression.db;

namespace CaltaFen.ROL.DataAccess.Impl {
    /// <summary>
    /// 数据访问工具接口实现。
    /// </summary>
    public class DataAssistImpl : IDataAssist {
        /// <summary>
        /// 构造DataAssistImpl
        /// </summary>
        /// <param name="context">上下文对象</param>
        public DataAssistImpl(IContext context) {
            // Cache is resolved once here from the context's compiled cache, so after ClearContext
            // any method that reads only Cache keeps working. The explicit cast throws
            // InvalidCastException if CompiledCache holds another type.
            Context = context;
            Cache = (DefinitionsCache)Context.GetRolContext().Instance.CompiledCache;
        }

        /// <summary>
        /// 上下文对象
        /// </summary>
        public IContext Context {
            get;
            private set;
        }

        /// <summary>
        /// The definitions cache captured by the constructor; every table, field, view and data
        /// link lookup in this class goes through it, and nothing here reassigns it afterwards.
        /// </summary>
        public DefinitionsCache Cache {
            get;
            private set;
        }

        /// <summary>
        /// 清空上下文引用
        /// </summary>
        public void ClearContext() {
            // Only the context reference is dropped. Methods that call Context.GetRolContext(),
            // which covers the formula cache, entity cache and parser paths, then throw
            // NullReferenceException. Methods that use only Cache still work. ValidateCwFormula
            // tests for a null Context itself and returns the resulting exception message instead
            // of throwing.
            Context = null;
        }

        /// <summary>
        /// 根据ID获取表定义。
        /// </summary>
        /// <param name="tableID">表ID。</param>
        /// <returns>TableDefine。</returns>
        public TableDefine GetTableByID(int tableID) {
            // A pure pass-through to the data definitions; whatever GetTable yields for an unknown
            // ID reaches the caller unchanged.
            return Cache.DataDefinitions.GetTable(tableID);
        }

        /// <summary>
        /// 根据ID获取字段定义。
        /// </summary>
        /// <param name="fieldID">字段ID。</param>
        /// <returns>FieldDefine。</returns>
        public FieldDefine GetFieldByID(int fieldID) {
            return Cache.DataDefinitions.GetField(fieldID);
        }

        /// <summary>
        /// 根据名称获取字段定义。
        /// </summary>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="fieldName">字段名称。</param>
        /// <returns>FieldDefine。</returns>
        public FieldDefine GetFieldByName(string tableName, string fieldName) {
            return Cache.DataDefinitions.GetFieldByColumnName(tableName, fieldName);
        }

        /// <summary>
        /// 从表达式中解析出字段定义。
        /// </summary>
        /// <param name="expression">表达式。</param>
        /// <param name="defaultTaskId">默认任务ID。</param>
        /// <param name="defaultTableName">默认表名。</param>
        /// <returns>字段定义。</returns>
        public FieldDefine ExtractFieldDefine(string expression, int defaultTaskId, string defaultTableName) {
            // Parsing and defaulting are left entirely to the cache; this wrapper adds no checks
            // of its own.
            return Cache.ExtractFieldDefine(expression, defaultTaskId, defaultTableName);
        }

        /// <summary>
        /// 从表达式中解析出指标定义。
        /// </summary>
        /// <param name="expression">表达式。</param>
        /// <param name="defaultTaskId">默认任务ID。</param>
        /// <param name="defaultFormName">默认报表名称。</param>
        /// <returns>指标定义。</returns>
        public DataLinkDefine ExtractDataLink(string expression, int defaultTaskId, string defaultFormName) {
            return Cache.ExtractDataLink(expression, defaultTaskId, defaultFormName);
        }

        /// <summary>
        /// 从公式中获取依赖的数据项列表。
        /// </summary>
        /// <param name="expression">公式。</param>
        /// <param name="defaultTaskId">默认任务ID。</param>
        /// <param name="defaultTableName">默认表名。</param>
        /// <returns>数据项列表。</returns>
        public List<FieldDefine> GetRelatedFields(string expression, int defaultTaskId, string defaultTableName) {
            return Cache.GetRelatedFields(expression, defaultTaskId, defaultTableName);
        }

        /// <summary>
        /// 获取镜像字段对应的影子字段。
        /// </summary>
        /// <param name="mirrorField">镜像字段。</param>
        /// <returns>影子字段，如果不存在则返回null。</returns>
        public FieldDefine GetFieldShadowVersion(FieldDefine mirrorField) {
            return Cache.GetFieldShadowVersion(mirrorField);
        }

        /// <summary>
        /// 根据字段UID获取数据关联列表。
        /// </summary>
        /// <param name="fieldUID">字段UID。</param>
        /// <returns>字段列表。</returns>
        public List<DataLinkDefine> GetDataLinksByFieldUID(int fieldUID) {
            // Always returns a list, which may be empty but is never null.
            List<DataLinkDefine> result = new List<DataLinkDefine>();
            List<int> dataLinks = Cache.GetUidSameDataLinkIds(fieldUID);
            // If the cache has a UID list, each ID in it is resolved and IDs without a definition
            // are skipped. Without a list, the UID is tried directly as a data link ID: a UID of
            // 42 with no list yields data link 42 if it exists, and an empty list otherwise.
            if (dataLinks != null) {
                foreach (int dataLinkId in dataLinks) {
                    DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(dataLinkId);
                    if (dataLink != null) {
                        result.Add(dataLink);
                    }
                }
            } else {
                // 兼容性处理
                DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(fieldUID);
                if (dataLink != null) {
                    result.Add(dataLink);
                }
            }
            return result;
        }

        /// <summary>
        /// Same two-branch lookup as GetDataLinksByFieldUID, but it returns IDs. IDs from the cache
        /// list are copied without checking that they resolve. In the fallback branch the UID is
        /// added only after FindDataLink confirms that a link with that ID exists.
        /// </summary>
        public List<int> GetDataLinkIdsByFieldUID(int fieldUID) {
            List<int> result = new List<int>(0);
            List<int> dataLinks = Cache.GetUidSameDataLinkIds(fieldUID);
            if (dataLinks != null) {
                result.AddRange(dataLinks);
            } else {
                // 兼容性处理
                DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(fieldUID);
                if (dataLink != null) {
                    result.Add(fieldUID);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取指标信息。
        /// </summary>
        /// <param name="dataLinkID">指标ID。</param>
        /// <returns>指标附加信息对象，如果指标不存在则返回null。</returns>
        public DataLinkInfo GetDataLinkInfo(int dataLinkID) {
            // Null only when the data link ID is unknown; otherwise a fresh DataLinkInfo is built
            // from the link's run info.
            DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(dataLinkID);
            if (dataLink == null) {
                return null;
            }

            // Run info supplies the resolved field, the optional period modifier, the optional
            // dimension restriction and the parsed expression node that this result is assembled
            // from.
            DataLinkRunInfo runInfo = Cache.GetDataLinkRunInfo(dataLink);

            DataLinkInfo result = new DataLinkInfo();
            result.FieldDefine = runInfo.FieldDefine;
            // The period modifier and the dimension restriction are set from Clone1 on the
            // run-info values, not to the run-info objects themselves. Each stays null on the
            // result when absent, and ExpressionDataType is set only when an expression node
            // exists.
            if (runInfo.PeriodModifier != null) {
                result.PeriodModifier = runInfo.PeriodModifier.Clone1();
            }
            if (runInfo.DimensionRestriction != null) {
                result.DimensionRestriction = runInfo.DimensionRestriction.Clone1();
            }
            if (runInfo.ExpressionNode != null) {
                result.ExpressionDataType = runInfo.ExpressionNode.GetResultType();
            }

            return result;
        }

        /// <summary>
        /// 获取指标公式。
        /// </summary>
        /// <param name="dataLinkID">指标ID。</param>
        /// <returns>指标公式，如果指标不存在则返回null。</returns>
        public string GetDataLinkExpr(int dataLinkID) {
            DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(dataLinkID);
            if (dataLink == null) {
                return null;
            }
            // A link without a positive row and column has no cell position, so its text is built
            // from its field instead. For example, RowNum 0 takes this branch, while row 3, column
            // 5 on a form coded F1 continues below and gives F1[3,5].
            if (dataLink.ColNum <= 0 || dataLink.RowNum <= 0) {
                return GetDataLinkEquivalentExpression(dataLinkID);
            }

            StringBuilder str = new StringBuilder(40);
            // If the data region cannot be found the form code is left out, and the same link
            // yields just [3,5]. Row comes before column in the brackets.
            DataRegionDefine dataInfo = Cache.ViewDefinitions.ViewController.QueryDataRegionDefine(dataLink.DataRegionID);
            if (dataInfo != null) {
                FormDefine form = Cache.ViewDefinitions.GetForm(dataInfo.FormID);
                str.Append(form.Code);
            }
            str.Append('[');
            str.Append(dataLink.RowNum);
            str.Append(',');
            str.Append(dataLink.ColNum);
            str.Append(']');
            return str.ToString();
        }

        /// <summary>
        /// 获取等效表达式。
        /// </summary>
        /// <param name="dataLinkID">指标ID。</param>
        /// <returns>指标不存在则返回null，否则至少返回基于指标真实公式的等效公式。</returns>
        public string GetDataLinkEquivalentExpression(int dataLinkID) {
            // Null for an unknown ID. The raw LinkExpression is returned when the run info
            // resolved no field, so callers always get text for an existing link.
            DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(dataLinkID);
            if (dataLink == null) {
                return null;
            }
            DataLinkRunInfo runInfo = Cache.GetDataLinkRunInfo(dataLink);
            if (runInfo.FieldDefine == null) {
                return dataLink.LinkExpression;
            }

            // The text is shaped as tableCode[fieldCode,period,dimensions], and each optional part
            // is preceded by a comma. For table code T and field code A with neither modifier, the
            // result is T[A]. With only a period modifier, it is T[A,<modifier text>].
            TableDefine table = Cache.DataDefinitions.GetTableByTableName(runInfo.FieldDefine.TableName);

            StringBuilder str = new StringBuilder(64);
            str.Append(table.Code);
            str.Append('[');
            str.Append(runInfo.FieldDefine.Code);
            if (runInfo.PeriodModifier != null) {
                str.Append(',');
                str.Append(runInfo.PeriodModifier.ToString());
            }
            if (runInfo.DimensionRestriction != null) {
                str.Append(',');
                // The restriction appends itself into the same builder, with '=' between each
                // dimension and its value.
                runInfo.DimensionRestriction.ToString(str, '=', false);
            }
            str.Append(']');
            return str.ToString();
        }

        /// <summary>
        /// 优先从缓存中获取报表所在的组合报表ID。
        /// 作用范围是缓存无效前。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="formId">报表ID。</param>
        /// <returns>报表所在的组合报表ID，报表没有参与组合关系则返回0。</returns>
        public int GetFormInGroupFromCache(int taskId, int formId) {
            // The formula cache manager is fetched from the ROL context on every call, so this
            // needs a live Context. Group results last only as long as that manager keeps them.
            Formula.FormulaCacheManager formulaCache = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return formulaCache.GetFormInGroupFromCache(taskId, formId);
        }

        /// <summary>
        /// 表是否时期关联表
        /// </summary>
        /// <param name="tableID"></param>
        /// <returns></returns>
        public bool IsPeriodEntity(int tableID) {
            return Cache.DataDefinitions.IsPeriodEntity(tableID);
        }

        /// <summary>
        /// 返回外键对应主表的ID
        /// </summary>
        /// <param name="keyField"></param>
        /// <returns></returns>
        public int GetKeyReferTable(FieldDefine keyField) {
            return Cache.DataDefinitions.GetKeyReferTable(keyField);
        }


        /// <summary>
        /// 获取关键字字段所属数据资源对应的维度名。
        /// </summary>
        /// <param name="keyField">外键字段对象。</param>
        /// <returns>数据资源在CommonQuery模型上的映射名，无法映射则返回null。</returns>
        public string GetFieldDimensionName(FieldDefine keyField) {
            // An unknown table name throws ArgumentException rather than returning null. A known
            // table returns whatever GetDimensionName gives for the field name, which may be null.
            TableRunInfo tableInfo = Cache.DataDefinitions.GetTableInfo(keyField.TableName);
            if (tableInfo == null) {
                throw new ArgumentException("keyField无效");
            }
            return tableInfo.GetDimensionName(keyField.FieldName);
        }

        /// <summary>
        /// 获取数据表的维度名多个以逗号分隔
        /// </summary>
        /// <param name="tableId">表ID</param>
        /// <returns></returns>
        public string GetTableDimension(int tableId) {
            return Cache.DataDefinitions.GetTableDimension(tableId);
        }

        /// <summary>
        /// 获取主维度对应的维度名
        /// </summary>
        /// <param name="masterEntityId">主维度表视图ID</param>
        /// <returns>数据资源在CommonQuery模型上的映射名，维度不存在则返回null。</returns>
        public string GetMasterDimensionName(int masterEntityId) {
            return Cache.DataDefinitions.GetMasterDimensionName(masterEntityId);
        }

        /// <summary>
        /// 获取主维度对应的维度名
        /// </summary>
        /// <param name="tableName">维度表名。</param>
        /// <returns>数据资源在CommonQuery模型上的映射名，维度不存在则返回null。</returns>
        public string GetMasterDimensionName(string tableName) {
            return Cache.DataDefinitions.GetMasterDimensionName(tableName);
        }

        /// <summary>
        /// Static so that code holding only a DefinitionsCache can build the set. Each of the first
        /// MasterEntitiyCount master entity view IDs is mapped to its dimension name and collected
        /// into a NameSet before conversion. The task must exist, because QueryTaskDefine's result
        /// is used without a check.
        /// </summary>
        public static DimensionSet GetMasterDimensions(DefinitionsCache cache, int taskId) {
            NameSet nameSet = new NameSet();
            TaskDefine task = cache.ViewDefinitions.ViewController.QueryTaskDefine(taskId);
            for (int i = 0, idx = task.MasterEntitiyCount; i < idx; i++) {
                nameSet.Add(cache.DataDefinitions.GetMasterDimensionName(task.MasterEntitiesID[i]));
            }
            return DimensionSet.ValueOf(nameSet);
        }

        /// <summary>
        /// 获取任务对应主维度对应的维度名。
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>任务对应主维度对应的维度名</returns>
        public DimensionSet GetMasterDimensions(int taskId) {
            return GetMasterDimensions(Cache, taskId);
        }

        /// <summary>
        /// 获取任务对应主维度对应的维度名，但排除时期维度
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>任务对应主维度对应的维度名</returns>
        public DimensionSet GetMasterDimensionsExceptPeriod(int taskId) {
            NameSet nameSet = new NameSet();
            TaskDefine task = Cache.ViewDefinitions.ViewController.QueryTaskDefine(taskId);
            for (int i = 0, idx = task.MasterEntitiyCount; i < idx; i++) {
                string dimName = Cache.DataDefinitions.GetMasterDimensionName(task.MasterEntitiesID[i]);
                // Exclusion is by name only: a master dimension is dropped exactly when its name
                // equals the literal 时期. Any other name is kept, even for a period table.
                if (!"时期".Equals(dimName)) {
                    nameSet.Add(dimName);
                }
            }
            return DimensionSet.ValueOf(nameSet);
        }

        /// <summary>
        /// 获取实体缓存。
        /// </summary>
        /// <param name="entityViewId">用于获取实体数据的视图ID，不能为0或null。</param>
        /// <param name="dataAreaCode">数据域编码，多数情况下使用报表编码。</param>
        /// <returns>实体缓存。</returns>
        public IEntityCache GetEntityCache(int entityViewId, string dataAreaCode) {
            // An unknown view ID gives null instead of an exception. Otherwise the entity cache is
            // requested with no explicit table and the DateVersionForAll / DateVersionInvalidValue
            // pair. IsEntityValidOnPeriod, by contrast, passes a concrete period end date.
            EntityViewDefine entityView = Cache.DataDefinitions.EntityViewController.QueryEntityView(entityViewId);
            if (entityView == null) {
                return null;
            }

            EntityCacheManager entityCacheMgr = (EntityCacheManager)Context.GetRolContext().Instance.EntityCache;
            return entityCacheMgr.GetCache(Context, entityView, null, dataAreaCode, TableDefine.DateVersionForAll, TableDefine.DateVersionInvalidValue);
        }

        /// <summary>
        /// 获取与指标关联的公式结果。
        /// </summary>
        /// <param name="taskID">任务ID。</param>
        /// <param name="fmlSchemeID">方案ID。</param>
        /// <param name="dataLinkID">指标ID。</param>
        /// <returns>与指标关联的公式结果。</returns>
        public RelatedFormulas GetRelatedFormulas(int taskID, int fmlSchemeID, int dataLinkID) {
            // Null is returned both for an unknown data link and for one whose UID is not
            // positive, because the formula cache is queried by UID.
            DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(dataLinkID);
            if (dataLink == null) {
                return null;
            }
            int uid = Cache.GetDataLinkUID(dataLink);
            if (uid <= 0) {
                return null;
            }

            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.GetRelatedFormulas(Context, taskID, fmlSchemeID, uid);
        }

        /// <summary>
        /// 获取与数据项关联的公式结果。
        /// </summary>
        /// <param name="taskID">任务ID。</param>
        /// <param name="fmlSchemeID">方案ID。</param>
        /// <param name="fieldID">字段ID。</param>
        /// <returns>与数据项关联的公式结果。</returns>
        public RelatedFormulas GetRelatedFormulasByField(int taskID, int fmlSchemeID, int fieldID) {
            // Field variant of GetRelatedFormulas: the field and its UID are resolved through the
            // cache, with the same null results for an unknown field or a non-positive UID.
            FieldDefine field = Cache.DataDefinitions.FindField(fieldID);
            if (field == null) {
                return null;
            }
            int uid = Cache.GetFieldUID(field);
            if (uid <= 0) {
                return null;
            }

            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.GetRelatedFormulas(Context, taskID, fmlSchemeID, uid);
        }

        /// <summary>
        /// Per-instance memo mapping a task ID to the set of form IDs reachable through its form
        /// groups. IsDataLinkInTask fills it lazily and nothing here clears it, so it reflects the
        /// definitions as they were when each task was first looked up.
        /// </summary>
        private Dictionary<int, HashSet<int>> _taskFormsSearch;
        /// <summary>
        /// A second memo, keyed by task ID and then by data region ID, that caches the final yes/no
        /// answer. Repeated links in the same region then skip the form scan entirely.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>> _taskRegionsSearch;

        /// <summary>
        /// 数据关联是否属于指定的任务。
        /// </summary>
        /// <param name="taskID">任务ID。</param>
        /// <param name="dataLink">数据关联定义。</param>
        /// <returns>数据关联是否属于指定的任务</returns>
        private bool IsDataLinkInTask(int taskID, DataLinkDefine dataLink) {
            // A non-positive task ID turns filtering off, and every link counts as belonging to
            // the task. This is how callers that pass task 0 get unfiltered results.
            if (taskID <= 0) {
                return true;
            }

            if (_taskFormsSearch == null) {
                _taskFormsSearch = new Dictionary<int, HashSet<int>>(2);
            }
            if (_taskRegionsSearch == null) {
                _taskRegionsSearch = new Dictionary<int, Dictionary<int, bool>>(2);
            }
            Dictionary<int, bool> regionsSearch;
            // The per-task region dictionary is created on demand. A cached answer for this region
            // returns at once, without touching the view controller.
            if (_taskRegionsSearch.TryGetValue(taskID, out regionsSearch) == false) {
                regionsSearch = new Dictionary<int, bool>();
                _taskRegionsSearch.Add(taskID, regionsSearch);
            }
            bool retVal;
            if (regionsSearch.TryGetValue(dataLink.DataRegionID, out retVal)) {
                return retVal;
            }

            DataRegionDefine dataRegion = Cache.ViewDefinitions.ViewController.QueryDataRegionDefine(dataLink.DataRegionID);
            // A missing region returns false without being cached, so the same region is looked up
            // again on the next call.
            if (dataRegion == null) {
                return false;
            }
            
            HashSet<int> formIds;
            // On the first miss for a task, the forms of all its form groups are gathered once.
            // For example, groups holding forms 10 and 11 and form 12 give {10, 11, 12}, and a
            // region on form 11 then caches true. If the task has no group list, false is returned
            // and neither memo records anything for the task's forms.
            if (_taskFormsSearch.TryGetValue(taskID, out formIds) == false) {
                formIds = new HashSet<int>();
                IRunTimeViewController provider = Cache.ViewDefinitions.ViewController;
                IList<FormGroup> formGroups = provider.GetAllFormGroupsInTask(taskID);
                if (formGroups == null) {
                    // 任务不存在
                    return false;
                }
                for (int i = 0; i < formGroups.Count; i++) {
                    FormGroup formGroup = formGroups[i];
                    IList<FormDefine> forms = provider.GetAllFormsInGroup(formGroup.ID);
                    if (forms != null) {
                        foreach (FormDefine form in forms) {
                            formIds.Add(form.ID);
                        }
                    }
                }
                _taskFormsSearch.Add(taskID, formIds);
            }

            retVal = formIds.Contains(dataRegion.FormID);
            // The Add cannot collide, because TryGetValue above has already shown that this region
            // has no entry for the task.
            regionsSearch.Add(dataLink.DataRegionID, retVal);
            return retVal;
        }

        /// <summary>
        /// 获取与关联数据相关联的计算公式的信息。
        /// </summary>
        /// <param name="taskID">任务ID。</param>
        /// <param name="fmlSchemeID">方案ID。</param>
        /// <param name="dataLinkID">指标ID。</param>
        /// <returns>公式信息的集合，不会返回null。</returns>
        public List<CalcFormulaInfo> GetDataLinkCalcInfos(int taskID, int fmlSchemeID, int dataLinkID) {
            // Always returns a list, which is empty when the link, its positive UID or the related
            // write formulas are missing.
            List<CalcFormulaInfo> result = new List<CalcFormulaInfo>(0);
            DataLinkDefine dataLink = Cache.ViewDefinitions.FindDataLink(dataLinkID);
            if (dataLink == null) {
                return result;
            }
            int uid = Cache.GetDataLinkUID(dataLink);
            if (uid <= 0) {
                return result;
            }

            IFormulaDefinitionsController controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            RelatedFormulas rltFormulas = cacheMgr.GetRelatedFormulas(Context, taskID, fmlSchemeID, uid);
            if (rltFormulas == null || rltFormulas.WriteFormulaIds == null) {
                return result;
            }

            // Every write formula that the controller can find gets one entry, even if none of its
            // parsed expressions writes this UID. Only formula IDs that the controller cannot
            // resolve are skipped.
            foreach (int formulaId in rltFormulas.WriteFormulaIds) {
                CalcFormulaInfo calcInfo = new CalcFormulaInfo();
                calcInfo.Formula = controller.QueryFormulaDefine(formulaId);
                if (calcInfo.Formula != null) {
                     calcInfo.FormulaExpression = calcInfo.Formula.Expression;

                    // Expressions are fetched with the calculation-only flag set. The first
                    // expression whose WriteFieldUID equals the link's UID supplies the read data
                    // links, and the break stops at it, so later expressions writing the same UID
                    // add nothing.
                    List<Expression> exprs = cacheMgr.GetFormulaExpressions(Context, taskID, fmlSchemeID, calcInfo.Formula.FormID, formulaId, true);
                    if (exprs != null) {
                        foreach (Expression expr in exprs) {
                            if (expr.WriteFieldUID == uid) {
                                // 找到公式计算指标的情况
                                foreach (int uid2 in expr.ReadFieldUIDs) {
                                    // 将读取的字段转成数据关联
                                    List<int> dataLinkIds = Cache.GetUidSameDataLinkIds(uid2);
                                    // Each read UID is turned into data links the same way as in
                                    // GetDataLinksByFieldUID. Each link is then kept only if
                                    // IsDataLinkInTask places it in taskID.
                                    if (dataLinkIds != null) {
                                        foreach (int dataLinkId in dataLinkIds) {
                                            DataLinkDefine linkDefine = Cache.ViewDefinitions.FindDataLink(dataLinkId);
                                            if (linkDefine != null && IsDataLinkInTask(taskID, linkDefine)) {
                                                calcInfo.ReadDataLinks.Add(linkDefine);
                                            }
                                        }
                                    } else {
                                        // 兼容性处理
                                        DataLinkDefine linkDefine = Cache.ViewDefinitions.FindDataLink(uid2);
                                        if (linkDefine != null && IsDataLinkInTask(taskID, linkDefine)) {
                                            calcInfo.ReadDataLinks.Add(linkDefine);
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }

                    result.Add(calcInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取报表中自动计算的指标ID列表。
        /// </summary>
        /// <param name="taskID">任务ID。</param>
        /// <param name="fmlSchemeID">方案ID。</param>
        /// <param name="formID">报表ID。</param>
        /// <returns>自动计算的指标ID列表，报表定义错误时会返回null。</returns>
        public List<int> GetAutoCalcDataLinks(int taskID, int fmlSchemeID, int formID) {
            // Delegates to the formula cache manager. The null result described for a faulty form
            // comes from that manager, not from any check here.
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.GetAutoCalcDataLinks(Context, taskID, fmlSchemeID, formID);
        }

        /// <summary>
        /// 根据选择器返回的实体Key选择信息拼合NameValueSet
        /// </summary>
        /// <param name="keySet">要设置的key集合</param>
        /// <param name="keyField">Key所在的字段</param>
        /// <param name="keyValue">KeyValue</param>
        public bool SetKey(NameValueSet keySet, FieldDefine keyField, object keyValue) {
            // Returns false and leaves keySet untouched when the field maps to no dimension.
            // Otherwise keyValue is stored under the dimension name.
            string dimensionName = Cache.DataDefinitions.GetDimensionName(keyField);
            if (dimensionName == null) {
                return false;
            }

            keySet[dimensionName] = keyValue;
            return true;
        }

        /// <summary>
        /// 根据选择器返回的实体Key选择信息拼合DimValueSet
        /// </summary>
        /// <param name="keySet">要设置的key集合</param>
        /// <param name="keyField">Key所在的字段</param>
        /// <param name="keyValue">KeyValue</param>
        public bool SetKey(DimValueSet keySet, FieldDefine keyField, object keyValue) {
            // Same rule as the NameValueSet overload, applied to a DimValueSet.
            string dimensionName = Cache.DataDefinitions.GetDimensionName(keyField);
            if (dimensionName == null) {
                return false;
            }

            keySet[dimensionName] = keyValue;
            return true;
        }

        /// <summary>
        /// 从NameValueProvider中获取实体的Key
        /// </summary>
        /// <param name="keySet">实体key集合</param>
        /// <param name="keyField">外键字段</param>
        public object GetKey(INameValueProvider keySet, FieldDefine keyField) {
            // A null result means either that the field has no dimension or whatever the provider
            // returns for a name it does not hold.
            string dimensionName = Cache.DataDefinitions.GetDimensionName(keyField);
            if (dimensionName == null) {
                return null;
            }

            return keySet[dimensionName];
        }

        /// <summary>
        /// 从实体选择信息字符串中获取实体的Key
        /// </summary>
        /// <param name="entitySelectInfo">实体选择信息</param>
        /// <param name="keyField">外键字段</param>
        public object GetKey(string entitySelectInfo, FieldDefine keyField) {
            // The selection string is accepted in whatever format NameValueSet.ParseString
            // understands. The lookup then follows the provider overload.
            NameValueSet keySet = new NameValueSet();
            keySet.ParseString(entitySelectInfo);
            return GetKey(keySet, keyField);
        }

        /// <summary>
        /// 获取树形任务的所有主维度组合时对应的数据查询SQL。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="workPeriod">工作期间，为null时表示不过滤工作期间。</param>
        /// <returns>查询SQL。</returns>
        public string GetMasterEntitiesQuerySql(int taskId, string workPeriod) {
            // The task must exist; its master views are read in MasterEntitiesID order up to
            // MasterEntitiyCount.
            TaskDefine task = Cache.ViewDefinitions.ViewController.QueryTaskDefine(taskId);
            IEntityViewRuntimeController evController = Cache.DataDefinitions.EntityViewController;
            NameValueSet sourceTables = new NameValueSet();
            for (int i = 0, idx = task.MasterEntitiyCount; i < idx; i++) {
                EntityViewDefine view = evController.QueryEntityView(task.MasterEntitiesID[i]);
                // Period entities are skipped only when a workPeriod is given. With a null
                // workPeriod, every master view is considered.
                if (workPeriod == null || !IsPeriodEntity(view.TableID)) {
                    TableDefine table = Cache.DataDefinitions.GetTable(view.TableID);
                    TableRunInfo tableInfo = Cache.DataDefinitions.GetTableInfo(table.TableName);
                    // Only tables with at most one dimension are used, stored under their first
                    // dimension name, so each source in the query stands for one dimension.
                    if (tableInfo.Dimensions.Count <= 1) {
                        sourceTables[tableInfo.Dimensions[0]] = view;
                    }
                }
            }

            // Three builders are filled in parallel: str1 holds the key expression, str2 the
            // caption expression and str3 the FROM list, with one pass per source table.
            StringBuilder str1 = new StringBuilder();
            StringBuilder str2 = new StringBuilder();
            StringBuilder str3 = new StringBuilder();
            for (int i = 0, idx = sourceTables.Count; i < idx; i++) {
                // Aliases follow the position in sourceTables (t0, t1, …); a string plus a char
                // plus an int concatenates as text.
                string alias = String.Empty + 't' + i;
                string dimName = sourceTables.GetName(i);
                EntityViewDefine view = (EntityViewDefine)(sourceTables[i]);
                TableDefine table = Cache.DataDefinitions.GetTable(view.TableID);
                TableRunInfo tableInfo = Cache.DataDefinitions.GetTableInfo(table.TableName);
                // The key column is the field that backs this dimension on the view's table.
                FieldDefine keyField = tableInfo.GetDimensionField(dimName);

                // f__key
                if (str1.Length > 0) {
                    // Keys from successive tables are joined with a space through SQL ||
                    // concatenation, for example t0.K1 || ' ' || t1.K2.
                    str1.Append(" || ' ' || ");
                }
                str1.Append(alias);
                str1.Append('.');
                str1.Append(keyField.FieldName);

                // f_caption
                for (int j = 0, cnt = view.CaptionFieldCount; j < cnt; j++) {
                    // 连接拓展字段
                    if (str2.Length > 0) {
                        str2.Append(" || ' ' || ");
                    }

                    FieldDefine titleField = Cache.DataDefinitions.GetField(view.CaptionFieldsID[j]);
                    // Non-string caption fields are wrapped in TO_CHAR so every part can be
                    // concatenated as text. Captions from all tables end up in the single f__title
                    // expression.
                    if (titleField.Type != FieldType.STRING) {
                        str2.Append("TO_CHAR(");
                    }
                    str2.Append(alias);
                    str2.Append('.');
                    str2.Append(titleField.FieldName);
                    if (titleField.Type != FieldType.STRING) {
                        str2.Append(")");
                    }
                }

                // tables
                if (str3.Length > 0) {
                    str3.Append(", ");
                }
                str3.Append(table.TableName);
                str3.Append(' ');
                str3.Append(alias);
            }

            // The FROM list has no join condition, so the query returns one row for each
            // combination of rows across the source tables. For tables A and B this gives select
            // t0.k1 || ' ' || t1.k2 as f__key, … as f__title from A t0, B t1.
            return String.Format("select {0} as f__key, {1} as f__title from {2}", str1, str2, str3);

        }

        /// <summary>
        /// 创建ROL公式解析器。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="externalDataFinders">外部提供的数据查找器。</param>
        /// <returns>表达式解析器。</returns>
        protected Parser CreateParser(int taskId, IEnumerable<DynamicDataFinder> externalDataFinders) {
            // Each call builds a new parser from the cache and wires in the context's environment
            // and custom variable managers, so a live Context is required.
            VariableManager envVars = Context.GetRolContext().EnvVariables;
            VariableManager customVars = Context.GetRolContext().CustomVariables;

            Parser ps = Cache.CreateFormulaParserEBDA(taskId, false);
            ps.registerPriorityDataFinder(envVars);
            // Both managers are registered as priority finders before InitCustomVariables and
            // InitMonthVariables fill them below; that order is kept here.
            ps.registerPriorityDataFinder(customVars);

            // 注册自定义变量
            CustomVariableManagerEx.InitCustomVariables(customVars, taskId, false);

            // 注册全局变量
            // 日期型变量仅在月报模式下进行初始化
            if (Cache.IsMonthTask(taskId)) {
                // Month date variables are initialised only for month tasks; otherwise the
                // environment manager is left as the context supplied it.
                EnvironmentVariables.InitMonthVariables(envVars);
            }

            if (externalDataFinders != null) {
                // The external finders are copied into a list so that any IEnumerable can be
                // indexed backwards, then registered from last to first. Finders [A, B, C] are
                // registered as C, B, A, after the two variable managers.
                List<DynamicDataFinder> clone = new List<DynamicDataFinder>(externalDataFinders);
                for (int i = clone.Count - 1; i >= 0; i--) {
                    ps.registerPriorityDataFinder(clone[i]);
                }
            }
            return ps;
        }

        /// <summary>
        /// 创建不属于任何任务的ROL公式解析器（任务ID为0，同定义缓存的数据链接解析器）。
        /// </summary>
        protected Parser CreateParser() {
            // Passes task 0 and no external finders.
            return CreateParser(0, null);
        }

        /// <summary>
        /// 判断表达式的计算结果类型。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="expression">表达式。</param>
        /// <returns>表达式的计算结果类型。</returns>
        public int JudegExpressionResultType(int taskId, string expression) {
            // There is no catch here, so any parse error thrown by parseEvalExpression reaches the
            // caller.
            Parser ps = CreateParser(taskId, null);
            Expression expr = ps.parseEvalExpression(expression);
            return expr.GetResultType();
        }

        /// <summary>
        /// 计算公式或条件公式的维度集。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="expression">表达式。</param>
        /// <returns></returns>
        public DimensionSet GetExpressionDimensions(int taskId, string expression) {
            Parser ps = CreateParser(taskId, null);
            Expression expr = ps.parseEvalExpression(expression);
            // Query fields must be allocated through the cache's query allocator before
            // QueryFields is read. The dimensions returned are those of the data region that those
            // fields form together.
            expr.AllocAllQueryFields(Cache.QueryAllocator);
            return expr.QueryFields.GetDataRegion().Dimensions;
        }

        /// <summary>
        /// 判断表达式涉及的数据链接编码。
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="expression">表达式。</param>
        /// <returns></returns>
        public List<DataLinkDefine> GetExpressionDataLinks(int taskID, string expression) {
            List<DataLinkDefine> result = new List<DataLinkDefine>();
            Parser ps = CreateParser(taskID, null);
            Expression expr = ps.parseEvalExpression(expression);
            // Every field UID the expression reads is mapped to data links, with the same UID-list
            // fallback. Links outside taskID are dropped by IsDataLinkInTask unless taskID is not
            // positive.
            foreach (int uid in expr.ReadFieldUIDs) {
                // 将读取的字段转成数据关联
                List<int> dataLinkIds = Cache.GetUidSameDataLinkIds(uid);
                if (dataLinkIds != null) {
                    foreach (int dataLinkId in dataLinkIds) {
                        DataLinkDefine linkDefine = Cache.ViewDefinitions.FindDataLink(dataLinkId);
                        if (linkDefine != null && IsDataLinkInTask(taskID, linkDefine)) {
                            result.Add(linkDefine);
                        }
                    }
                } else {
                    // 兼容性处理
                    DataLinkDefine linkDefine = Cache.ViewDefinitions.FindDataLink(uid);
                    if (linkDefine != null && IsDataLinkInTask(taskID, linkDefine)) {
                        result.Add(linkDefine);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 深度遍历等值范围内的指定单个位置
        /// </summary>
        public static Node FindNodeByPos(Node node, int tokenPos) {
            // Null for a missing node or token, and for a position outside the half-open token
            // range [startPos, stopPos).
            if (node == null || node.Token == null) {
                return null;
            }
            if (tokenPos < node.Token.startPos) {
                return null;
            }
            if (tokenPos >= node.Token.stopPos) {
                return null;
            }

            // Children are searched first, so the deepest node covering the position wins. For a
            // node spanning 0–10 with a child spanning 4–7, position 5 resolves to the child (or
            // deeper), while position 8 resolves to the node itself.
            for (int i = 0, idx = node.ChildCount; i < idx; i++) {
                Node result = FindNodeByPos(node.GetChild(i), tokenPos);
                if (result != null) {
                    return result;
                }
            }
            // Dynamic data nodes also keep their condition, value and related nodes outside the
            // child list. Those are searched in that order before the node itself is returned.
            if (node is DynamicDataNode) {
                if (((DynamicDataNode)node).StatisticInfo != null) {
                    StatisticInfo statInfo = ((DynamicDataNode)node).StatisticInfo;
                    Node result = FindNodeByPos(statInfo.condNode, tokenPos);
                    if (result != null) {
                        return result;
                    }
                    result = FindNodeByPos(statInfo.valueNode, tokenPos);
                    if (result != null) {
                        return result;
                    }
                }
                if (((DynamicDataNode)node).RelatedNode != null) {
                    Node result = FindNodeByPos(((DynamicDataNode)node).RelatedNode, tokenPos);
                    if (result != null) {
                        return result;
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// 获取表达式中“点击处”的数据关联。
        /// </summary>
        /// <param name="expression">公式表达式。</param>
        /// <param name="defaultTaskId">默认任务ID。</param>
        /// <param name="defaultFormName">默认报表名称。</param>
        /// <param name="clickPos">点击位置。</param>
        /// <returns>数据关联列表。</returns>
        public List<DataLinkDefine> GetExpressionClickLinks(string expression, int defaultTaskId, string defaultFormName, int clickPos) {
            // A clickPos outside [0, length) yields an empty list without any parsing.
            List<DataLinkDefine> result = new List<DataLinkDefine>();
            int offset = 0;
            int exprLen = expression.Length;
            if (clickPos < 0 || clickPos >= exprLen) {
                return result;
            }

            // 选中所在的分号之间的语句
            if (expression.IndexOf(';') > 0) {
                for (int i = clickPos - 1; i >= 0; i--) {
                    if (expression[i] == ';') {
                        offset = i + 1;
                        break;
                    }
                }

                for (int i = clickPos; i < exprLen; i++) {
                    if (expression[i] == ';') {
                        exprLen = i;
                        break;
                    }
                }

                expression = expression.Substring(offset, exprLen - offset);
                clickPos -= offset;
            }

            // The text is parsed as a check expression without a sub-expression, and
            // defaultFormName becomes the parser's default group name.
            Parser ps = CreateParser(defaultTaskId, null);
            ps.DefaultGroupName = defaultFormName;
            ps.IgnoreRedundantWildRange = true;
            List<Expression> exprs = ps.parseCheckExpression(expression, null);

            foreach (Expression expr in exprs) {
                // Query fields are allocated before the node search because the mapping below
                // reads each found node's QueryField.
                expr.AllocAllQueryFields(Cache.QueryAllocator);

                Node foundNode = FindNodeByPos(expr.MainNode, clickPos);
                // A field data node goes through the UID list with the data link ID fallback. A
                // simple data node uses its query UID directly as a data link ID. In both cases
                // links outside defaultTaskId are filtered out.
                if (foundNode is FieldDataNode) {
                    QueryField query = ((DynamicDataNode)(FieldDataNode)foundNode).QueryField;
                    if (query != null) {
                        // 将读取的字段转成数据关联
                        List<int> dataLinkIds = Cache.GetUidSameDataLinkIds(query.UID);
                        if (dataLinkIds != null) {
                            foreach (int dataLinkId in dataLinkIds) {
                                DataLinkDefine linkDefine = Cache.ViewDefinitions.FindDataLink(dataLinkId);
                                if (linkDefine != null && IsDataLinkInTask(defaultTaskId, linkDefine)) {
                                    result.Add(linkDefine);
                                }
                            }
                        } else {
                            // 兼容性处理
                            DataLinkDefine linkDefine = Cache.ViewDefinitions.FindDataLink(query.UID);
                            if (linkDefine != null && IsDataLinkInTask(defaultTaskId, linkDefine)) {
                                result.Add(linkDefine);
                            }
                        }
                    }
                } else if (foundNode is SimpleDataNode) {
                    QueryField query = ((SimpleDataNode)foundNode).QueryField;
                    if (query != null) {
                        DataLinkDefine linkDefine = Cache.ViewDefinitions.FindDataLink(query.UID);
                        if (linkDefine != null && IsDataLinkInTask(defaultTaskId, linkDefine)) {
                            result.Add(linkDefine);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 判断表达式涉及的数据表名。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="expression">表达式。</param>
        /// <returns>数据表名。</returns>
        public List<string> GetExpressionTableNames(int taskId, String expression) {
            // Returns one entry per query field in iteration order. The list does not
            // de-duplicate, so a table read by two fields appears twice.
            Parser ps = CreateParser(taskId, null);
            Expression expr = ps.parseEvalExpression(expression);
            expr.AllocAllQueryFields(Cache.QueryAllocator);
            List<string> result = new List<string>();
            foreach (QueryField field in expr.QueryFields) {
                result.Add(field.TableName);
            }
            return result;
        }

        /// <summary>
        /// 提取出公式中数据范围不一致的字段列表。
        /// </summary>
        /// <param name="formulaId">公式ID。</param>
        /// <param name="wildcardValue">通配符键值。</param>
        /// <returns>返回公式中范围不一致字段的列表。</returns>
        public List<FieldDefine> GetFormulaNonMasterKeyFields(int formulaId, string wildcardValue) {
            // System formulas come from the formula cache manager and the rest from the runtime
            // controller. An ID that neither resolves throws ArgumentException.
            IFormulaDefinitionsController controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;

            FormulaDefine formulaDefine = null;
            if (FormulaDefine.IsSystemFormula(formulaId)) {
                formulaDefine = cacheMgr.QuerySystemFormula(formulaId);
            } else {
                formulaDefine = controller.QueryFormulaDefine(formulaId);
            }
            if (formulaDefine == null) {
                throw new ArgumentException("formulaId无效");
            }
            // Formulas not marked for checking are loaded as calculation expressions; check
            // formulas load their check form.
            bool onlyCalc = !formulaDefine.UseCheck;

            List<FieldDefine> fieldList = new List<FieldDefine>(0);

            FormulaSchemeDefine schemeDefine = controller.QueryFormulaSchemeDefine(formulaDefine.SchemeID);
            List<Expression> exprs = cacheMgr.GetFormulaExpressions(Context, schemeDefine.TaskID, formulaDefine.SchemeID, formulaDefine.FormID, formulaId, onlyCalc);
            if (exprs == null || exprs.Count <= 0) {
                return fieldList;
            }

            // find expression
            int exprIdx = 0;
            // For a check formula with a wildcard value, the expression whose WildcardValue
            // matches is chosen, and otherwise the first one. For wildcard "B" with expressions
            // tagged A, B, C, index 1 is used; an unmatched or empty wildcard keeps index 0.
            if (string.IsNullOrEmpty(wildcardValue) == false && (exprs[0] is CheckExpression)) {
                for (int i = 0, cnt = exprs.Count; i < cnt; i++) {
                    if (wildcardValue == ((CheckExpression)exprs[i]).WildcardValue) {
                        exprIdx = i;
                        break;
                    }
                }
            }
            QueryFields queryFields = exprs[exprIdx].QueryFields;
            if (queryFields.Count <= 0) {
                return fieldList;
            }

            // 带DBContext的维度集包含固定维度
            DimensionSet masterDims = GetMasterDimensions(schemeDefine.TaskID);
            // The execution region is computed against the task's master dimensions, and its
            // dimensions are what a single data source must cover.
            DimensionSet execDims = queryFields.GetExecRegion(masterDims).Dimensions;

            HashSet<string> datasets = new HashSet<string>();
            // Each table alias is tested only once. The first source whose open dimensions contain
            // every execution dimension wins, and its key fields whose dimension is in that set
            // are returned in DimFields order.
            foreach (QueryField query in queryFields) {
                if (!datasets.Contains(query.Table.Alias)) {
                    datasets.Add(query.Table.Alias);
                    if (query.Table.OpenDimensions.ContainsAll(execDims)) {
                        // 已经找到匹配的数据资源
                        TableRunInfo tableRunInfo = Cache.DataDefinitions.GetTableInfo(query.TableName);
                        foreach (FieldDefine keyField in tableRunInfo.DimFields) {
                            string dim = tableRunInfo.GetDimensionName(keyField.FieldName);
                            if (execDims.Contains(dim)) {
                                fieldList.Add(keyField);
                            }
                        }
                        return fieldList;
                    }
                }
            }

            // Reached only when no source covers all execution dimensions; the message appends the
            // dimension set.
            throw new ExpressionException("公式数据项访问范围不一致，不允许笛卡尔积" + execDims);
        }

        /// <summary>
        /// 执行公式语法检查。
        /// </summary>
        /// <param name="exprType">表达式类型。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="formId">报表ID，零表示不绑定到报表。</param>
        /// <param name="mainExpression">表达式。</param>
        /// <param name="subExpression">子表达式。</param>
        /// <returns>错误信息，语法正确时返回null。</returns>
        [Obsolete("请换用CaltaFen.ROL.DataAccess.IFormulaSyntaxChecker")]
        public string SyntaxCheck(ExprType exprType, int taskId, int formId, string mainExpression, string subExpression) {
            // Obsolete wrapper that turns a parse into a message. Null means the text parsed for
            // the chosen expression type.
            string msg;
            try {
                Parser parser = CreateParser(taskId, null);
                // 设置默认报表名
                if (formId > 0) {
                    // A positive formId sets the parser's default group name to the form's code,
                    // or to null when the form cannot be found.
                    FormDefine form = Cache.ViewDefinitions.FindForm(formId);
                    parser.DefaultGroupName = form != null ? form.Code : null;
                }

                // MapExpr is parsed exactly like CheckExpr, with the sub-expression. An ExprType
                // with no case here parses nothing and therefore reports null.
                switch (exprType) {
                    case ExprType.EvalExpr:
                        parser.parseEvalExpression(mainExpression);
                        break;
                    case ExprType.CondExpr:
                        parser.parseCondExpression(mainExpression);
                        break;
                    case ExprType.CheckExpr:
                        parser.parseCheckExpression(mainExpression, subExpression);
                        break;
                    case ExprType.CalcExpr:
                        parser.parseCalcExpression(mainExpression);
                        break;
                    case ExprType.MapExpr:
                        parser.parseCheckExpression(mainExpression, subExpression);
                        break;
                }
                msg = null;
            } catch (Exception e) {
                // Every exception, parse error or otherwise, is flattened to its message text.
                msg = e.Message;
            }
            return msg;
        }

        /// <summary>
        /// 从计算公式中提取所有的字段赋值映射。
        /// </summary>
        /// <param name="calcExpression">计算公式。</param>
        /// <param name="defaultTaskId">默认任务ID。</param>
        /// <param name="defaultFormName">默认报表名称。</param>
        /// <returns>取值字段、赋值字段数组构成的列表。</returns>
        public List<FieldDefine[]> ExtractFieldMapByFormula(string calcExpression, int defaultTaskId, String defaultFormName) {
            // Each parsed calculation expression whose main node is an assignment operator gives a
            // pair: index 0 is the field from Operand1 and index 1 is the field from Operand2.
            List<FieldDefine[]> fields = new List<FieldDefine[]>(1); // 通常只映射一对字段

            Parser ps = CreateParser(defaultTaskId, null);
            ps.DefaultGroupName = defaultFormName;
            List<Expression> exprs = ps.parseCalcExpression(calcExpression);
            foreach (Expression expr in exprs) {
                // 找到赋值运算并且左右两边均是字段的情况
                if (expr.MainNode is OperatorNode) {
                    OperatorNode opNode = (OperatorNode)expr.MainNode;
                    if (opNode.Operator.isAssign()) {
                        FieldDefine[] readWriteFields = new FieldDefine[2];
                        readWriteFields[0] = Cache.ExtractFieldDefine(opNode.Operand1);
                        readWriteFields[1] = Cache.ExtractFieldDefine(opNode.Operand2);
                        // A pair is kept only if both operands resolve to fields, so an assignment
                        // from a constant or a function is silently left out.
                        if (readWriteFields[0] != null && readWriteFields[1] != null) {
                            fields.Add(readWriteFields);
                        }
                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// 判断实体在时期是否有效。
        /// </summary>
        /// <param name="dataAreaCode">数据域编码，一般为Form.Code。</param>
        /// <param name="dimensionName">维度名称。</param>
        /// <param name="entityKey">实体的主键。</param>
        /// <param name="dataPeriod">数据时期。</param>
        /// <param name="taskId">任务ID。</param>
        /// <returns>true表示实体在时期有效，false表示实体在时期失效。</returns>
        public bool IsEntityValidOnPeriod(string dataAreaCode, string dimensionName, object entityKey,
            string dataPeriod, int taskId) {
            // 时期缓存
            TaskPeriodDurDefine dur = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId,
                dataPeriod);
            // Validity is judged at the period's end date: the entity cache is built for that date
            // version, and the entity counts as valid if its key is found there. An unknown period
            // or dimension name throws instead of returning false.
            if (dur == null) {
                throw new ROLDataException("无法获取时期的结束日期");
            }
            DateTime dataDate = dur.EndDate;



            DataDefinitionsCache dataDefinitionCache = Cache.DataDefinitions;
            EntityCacheManager entityCacheMgr = (EntityCacheManager)Context.GetRolContext().Instance.EntityCache;

            FieldDefine keyField = dataDefinitionCache.GetDimensionField(dimensionName);
            if (keyField == null) {
                throw new ArgumentOutOfRangeException(dimensionName);
            }

            TableDefine entityTable = dataDefinitionCache.GetTable(keyField.OwnerTableID);
            // The task's default entity view for the dimension's owning table is used, and
            // dataAreaCode selects the cache scope.
            EntityCache cache = entityCacheMgr.GetCache(Context, 
                dataDefinitionCache.EntityViewController.GetDefaultEntityViewByTable(entityTable.ID), entityTable,
                dataAreaCode, dataDate, TableDefine.DateVersionInvalidValue);

            return cache.EntityTable.FindByEntityKey(entityKey) != null;
        }

        /// <summary>
        /// 重置实体缓存
        /// </summary>
        /// <param name="entityTableID">实体ID</param>
        /// <param name="dataAreaCode">数据域编码，一般为Form.Code。</param>
        public void ResetEntityCache(int entityTableID, string dataAreaCode) {
            // An unknown table ID throws ArgumentException. Otherwise the entity cache manager
            // resets that table's cache for the given data area.
            TableDefine entityTable = Cache.DataDefinitions.GetTable(entityTableID);
            if (entityTable == null) {
                throw new ArgumentException("entityTableID");
            }
            EntityCacheManager entityCacheMgr = (EntityCacheManager)Context.GetRolContext().Instance.EntityCache;
            entityCacheMgr.ResetCache(entityTable, dataAreaCode);
        }

        /// <summary>
        /// 校验财务报表公式是否合法
        /// </summary>
        /// <param name="expression">公式</param>
        /// <param name="defaultTaskId">所属任务ID</param>
        /// <param name="defaultFormName">所属报表名</param>
        /// <returns></returns>
        public string ValidateCwFormula(string expression, int defaultTaskId, string defaultFormName) {
            // Returns an empty string for text that passes or is skipped, and a message otherwise.
            // Exceptions are caught and returned as their message, never thrown.
            try {
                if (this.Context == null || string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(defaultFormName)) {
                    throw new ArgumentNullException();
                }
                // 处理单行的直接继续可以
                if (expression.Trim().ToUpper().IndexOf("FRANGE") > 0 || //范围
                    expression.StartsWith("//") ||                      //单行注释
                    (expression.StartsWith("/*") && expression.EndsWith("*/"))) { //多行注释
                    return string.Empty;
                }
                if (expression.IndexOf("=") <= 0 || //不包括等于号
                    (expression.StartsWith("/*") && !expression.EndsWith("*/"))) { //包含开始未包含结束的多行注释
                    return string.Format("公式表达式：【{0}】错误", expression);
                }

                // Only the left side of the first '=' is checked: for "F1[3,5]=F2[1,1]" just
                // "F1[3,5]" is resolved.
                string expr = expression.Substring(0, expression.IndexOf("="));
                
                //财务报表中可以写小写的列号，主要包括[f,1]、[1,f]、[f,f]这几种情况
                if (expr.IndexOf("[") >= 0 && expr.IndexOf("]") > 0 && expr.IndexOf(",") > 0)
                {
                    // When brackets and a comma are present, the whole left side is upper-cased
                    // and F prefixes after '[' or ',' are removed. For example, "a[f3,f5]" becomes
                    // "A[3,5]".
                    expr = expr.ToUpper().Replace("[F", "[").Replace(",F", ",");
                }

                //校验数据链接是否合法
                DataLinkDefine dataLink = DefaultDataAccessProvider.NewSimpleAccess(this.Context).ExtractDataLink(expr, defaultTaskId, defaultFormName);
                FieldDefine field = DefaultDataAccessProvider.NewSimpleAccess(this.Context).ExtractFieldDefine(expr, defaultTaskId, defaultFormName);
                if (dataLink == null && field == null) {
                    return string.Format("公式：【{0}】定义有误，未找到对应指标", expression);
                }

                return string.Empty;
            } catch (ExpressionException e) {
                // Both catch branches return the message, so expression errors and other failures
                // reach the caller in the same form.
                return e.Message;
            } catch (Exception e) {
                return e.Message;
            }
        }

        /// <summary>
        /// 查询系统级公式定义
        /// </summary>
        /// <param name="formulaId">公式定义ID</param>
        /// <returns>系统级公式定义(null表示无效或已删除)</returns>
        public FormulaDefine QuerySystemFormula(int formulaId) {
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.QuerySystemFormula(formulaId);
        }

        /// <summary>
        /// 判断报表在方案中是否定义了预警梯度信息
        /// </summary>
        /// <param name="taskId">所属任务ID</param>
        /// <param name="schemeId">所属方案ID</param>
        /// <param name="formId">所属报表ID</param>
        /// <returns></returns>
        public bool HasGradeWarning(int taskId, int schemeId, int formId) {
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.HasGradeWarning(Context, taskId, schemeId, formId);
        }

		/// <summary>
        /// 查询当前任务下的单位主控视图。
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>单位主控视图。</returns>
        public EntityViewDefine QueryDwzdmEntityViewInTask(int taskId) {
            // Returns the first master view, in MasterEntitiesID order, whose table is not a
            // period entity, or null if none. A missing task, or a missing view met before the
            // match, throws ArgumentException.
            TaskDefine taskDefine = this.Cache.ViewDefinitions.FindTask(taskId);
            if (taskDefine == null) {
                throw new ArgumentException(string.Format("任务[{0}]不存在", taskId), "taskId");
            }

            int[] masterEntityAryIdArray = taskDefine.MasterEntitiesID;
            //查询当前任务下的单位主控视图。
            foreach (int masterEntityAryId in masterEntityAryIdArray) {
                EntityViewDefine entityViewDefine = this.Cache.DataDefinitions.EntityViewController.QueryEntityView(masterEntityAryId);
                if (entityViewDefine == null) {
                    throw new ArgumentException(
                    string.Format("任务[{0}]下的主控视图[{1}]不存在。", taskId, masterEntityAryId));
                }
                //当前非时期主控视图
                if (!this.Cache.DataDefinitions.IsPeriodEntity(entityViewDefine.TableID)) {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 查询当前任务下的时期主控视图。
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>时期主控视图。</returns>
        public EntityViewDefine QuerySqEntityViewInTask(int taskId) {
            // Mirror of QueryDwzdmEntityViewInTask: returns the first master view whose table is a
            // period entity, with the same exceptions.
            TaskDefine taskDefine = this.Cache.ViewDefinitions.FindTask(taskId);
            if (taskDefine == null) {
                throw new ArgumentException(string.Format("任务[{0}]不存在", taskId), "taskId");
            }

            int[] masterEntityAryIdArray = taskDefine.MasterEntitiesID;
            //查询当前任务下的时期主控视图。
            foreach (int masterEntityAryId in masterEntityAryIdArray) {
                EntityViewDefine entityViewDefine = this.Cache.DataDefinitions.EntityViewController.QueryEntityView(masterEntityAryId);
                if (entityViewDefine == null) {
                    throw new ArgumentException(
                        string.Format("任务[{0}]下的主控视图[{1}]不存在。", taskId, masterEntityAryId));
                }
                //当前为时期主控视图
                if (this.Cache.DataDefinitions.IsPeriodEntity(entityViewDefine.TableID)) {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 任务主维度是否包含单位,以及对应的视图ID
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityViewId">单位主控视图ID</param>
        /// <returns>是否成功</returns>
        public bool IsTaskMasterKeysRefDw(int taskId,out int entityViewId) {
            // The task's non-period master view is found first; without one, the out value is 0
            // and the result is false.
            EntityViewDefine entityDefine = this.QueryDwzdmEntityViewInTask(taskId);
            //单位主控视图不存在
            if (entityDefine == null) {
                entityViewId = 0;
                return false;
            }
            TableDefine tableDefine = this.Cache.DataDefinitions.GetTable(entityDefine.TableID);
            TableRunInfo tableRunInfo = this.Cache.DataDefinitions.GetTableInfo(tableDefine);
            //查询DW表。
            TableRunInfo dwTableInfo = this.Cache.DataDefinitions.GetTableInfo("DW");
            //DW表主键不唯一。
            if (dwTableInfo.DimFields.Count != (long)1) {
                throw new ROLDataException(
                    string.Format("不支持单位表主键个数不为1的情况。"));
            }
            //从TableRunInfo中提取DW的主键。
            FieldDefine dwTableFilterField = dwTableInfo.DimFields.ElementAt(0);

            //比较单位主控视图是否引用了DW。
            foreach (FieldDefine fieldDefine in tableRunInfo.DimFields) {
                // Each key field follows its ReferField chain until it reaches the DW key or a
                // field whose ReferField is 0. For example, field A refers to B, and B refers to
                // the DW key, so the walk A → B → DW key succeeds.
                FieldDefine temp = fieldDefine;
                while (temp.ID != dwTableFilterField.ID) {
                    if (temp.ReferField == 0) {
                        break;
                    } else {
                        temp = this.Cache.DataDefinitions.GetField(temp.ReferField);
                    }
                }
                // The first key field whose chain ends at the DW key decides: the view's ID is
                // returned through entityViewId along with true.
                if (temp.ID == dwTableFilterField.ID) {
                    entityViewId = entityDefine.ID;
                    return true;
                }
            }

            entityViewId = 0;
            return false;
        }

        /// <summary>
        /// 获取实体方案中的变量
        /// </summary>
        public ICollection<string> GetVarCodesInFormScheme(int taskId, int schemeId, int formId, bool isCalc) {
            // Delegates to the formula cache manager, with isCalc choosing between calculation and
            // check expressions of the form's scheme.
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.GetVarCodeInExpressions(Context, taskId, schemeId, formId, isCalc);
        }

        /// <summary>
        /// 获取公式中的变量
        /// </summary>
        public ICollection<string> GetVarCodesInFormula(int taskId, int schemeId, int formId, int formulaId, bool isCalc) {
            // Same as GetVarCodesInFormScheme, narrowed to a single formula.
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.GetVarCodeInFormulaExpressions(Context, taskId, schemeId, formId, formulaId, isCalc);
        }

        /// <summary>
        /// 获取字段内部的维度集
        /// </summary>
        public DimensionSet GetFieldDimensions(FieldDefine fieldDefine) {
            // An unknown table name throws ArgumentException. Otherwise all of the table's
            // dimensions are returned, not just the field's own.
            TableRunInfo tableRunInfo = Cache.DataDefinitions.GetTableInfo(fieldDefine.TableName);
            if (tableRunInfo == null) {
                throw new ArgumentException("fieldDefine无效");
            }
            return tableRunInfo.Dimensions;
        }

        /// <summary>
        /// 判断是否是主键字段
        /// </summary>
        public bool IsKeyField(FieldDefine fieldDefine) {
            // The table is resolved from the field's TableName first, so a field of an unknown
            // table throws ArgumentException instead of returning false.
            TableRunInfo tableRunInfo = Cache.DataDefinitions.GetTableInfo(fieldDefine.TableName);
            if (tableRunInfo == null) {
                throw new ArgumentException("fieldDefine无效");
            }
            return tableRunInfo.IsKeyField(fieldDefine);
        }

        /// <summary>
        /// 根据维度名查找当前数据表上对应主键字段
        /// </summary>
        /// <param name="tableName">数据表名字</param>
        /// <param name="dimensionName">维度名</param>
        /// <returns>主键字段 如果无此字段 返回null</returns>
        public FieldDefine GetDimensionField(string tableName, string dimensionName) {
            // An unknown table throws ArgumentException, whereas a known table without that
            // dimension returns null.
            TableRunInfo tableRunInfo = Cache.DataDefinitions.GetTableInfo(tableName);
            if (tableRunInfo == null) {
                throw new ArgumentException("tableName无效");
            }
            return tableRunInfo.GetDimensionField(dimensionName);
        }

        /// <summary>
        /// 批量获取公共访问模型
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="schemeId">方案ID</param>
        /// <param name="formId">报表ID</param>
        /// <param name="formulaIds">公式ID</param>
        /// <param name="isCalc">是否计算公式</param>
        /// <returns>公共访问模型</returns>
        public List<Expression> GetFormulaExpressions(int taskId, int schemeId, int formId, List<int> formulaIds, bool isCalc) {
            // Batch form of GetFormulaExpressions; the whole list of formula IDs goes to the
            // formula cache manager in one call.
            Formula.FormulaCacheManager cacheMgr = (Formula.FormulaCacheManager)Context.GetRolContext().Instance.FormulaCache;
            return cacheMgr.GetFormulaExpressions(Context, taskId, schemeId, formId, formulaIds, isCalc);
        }
    }
}
