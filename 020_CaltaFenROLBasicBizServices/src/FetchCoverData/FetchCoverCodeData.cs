/*
 * Copies cover-form data for a set of entity keys from a source task into a destination task, or
 * writes fixed values into destination cover fields, and reports success or failure for each
 * entity. The public UpdateFetchCoverCodeData entry points first check that the destination task
 * has a cover form and drop keys whose form is read-only. They then build a map from destination
 * FieldDefine to source FieldDefine and query a read-only source table and an editable destination
 * table, both filtered to the same entity keys. A shared private worker pairs rows by row key,
 * copies each mapped value, commits the destination table once and writes a log entry. Helpers
 * resolve the task's non-period master entity view, its storage table and the entity table its
 * single key refers to, so field lists can leave out key and entity-reference fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaltaFen.Nep;
using CaltaFen.ROL.BasicBizServices.FetchCoverData.DAO;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.data;
using CaltaFen.Framework;
using System.Text;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.BasicBizServices.FetchCoverData
{
    /// <summary>
    ///     提取数据服务类(封面专用)
    /// </summary>
    public class FetchCoverCodeData
    {
        /// <summary>
        /// Set only by SetGoupNameAndTaskId; being static, the values are shared by every instance
        /// and thread, and the last call wins.
        /// </summary>
        private static String[] _groupName;
        private static int _taskId;

        /// <summary>
        /// Stores the group names and task id in the static fields. Group names are split on ';',
        /// so "a;b" becomes two entries and "a;;b" becomes three with an empty middle one; null or
        /// empty input gives an empty array rather than null.
        /// </summary>
        public static void SetGoupNameAndTaskId(String groupName, int taskId)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                _groupName = new String[0];
            }
            else
            {
                _groupName = groupName.Split(';');
            }
            _taskId = taskId;
        }

        /// <summary>
        /// Lists the fields of the task's master storage table that a cover fetch can use. A field
        /// is dropped when it is one of the table's business key fields, when its reference chain
        /// ends in a field of the cover entity table from GetDwTableDefine, or when its value type
        /// is FieldValueBizKey. Both table lookups throw instead of returning null, so the method
        /// either returns a list, possibly empty, or throws.
        /// </summary>
        public ICollection<FieldDefine> GetAllFieldDefine(int taskId, IContext context)
        {
            TableDefine tableDefine = GetEntityTableDefine(taskId, context);
            int[] bizKeyFieldsId = tableDefine.BizKeyFieldsID;
            //不包含主键
            ICollection<FieldDefine> fieldDefines =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(
                    tableDefine.ID);
            var targetFieldDefine = new List<FieldDefine>(fieldDefines.Count);
            // A HashSet makes the per-field key check constant time, and duplicate ids in
            // BizKeyFieldsID do no harm.
            var bizKeyFieldSet = new HashSet<int>(bizKeyFieldsId);
            // Resolved once here rather than per field, because it repeats the view and table
            // lookups and can throw.
            var tableDwDefine = GetDwTableDefine(taskId, context);

            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController
                = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                if (bizKeyFieldSet.Contains(fieldDefine.ID))
                {
                    continue;
                }

                // Walks each field's ReferField chain to its root; fields rooted in the cover
                // entity table belong to the entity itself, not to task data.
                if (IsReferDwField(fieldDefine, dataDefinitionsRuntimeController, tableDwDefine))
                {
                    continue;
                }

                if (fieldDefine.ValueType == FieldValueType.FieldValueBizKey)
                {
                    continue;
                }

                targetFieldDefine.Add(fieldDefine);
            }

            return targetFieldDefine;
        }

        /// <summary>
        /// Filters the same way as the public two-argument overload. When isTargetTask is true it
        /// also leaves out fields with a non-empty Calculation, matching the copy loop, which never
        /// writes calculated destination fields. When isTargetTask is false, both branches yield
        /// the same list as the public overload.
        /// </summary>
        private ICollection<FieldDefine> GetAllFieldDefine(int taskId, IContext context, bool isTargetTask)
        {
            TableDefine tableDefine = GetEntityTableDefine(taskId, context);
            int[] bizKeyFieldsId = tableDefine.BizKeyFieldsID;
            //不包含主键
            ICollection<FieldDefine> fieldDefines =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(
                    tableDefine.ID);
            var targetFieldDefine = new List<FieldDefine>(fieldDefines.Count);
            var bizKeyFieldSet = new HashSet<int>(bizKeyFieldsId);
            var tableDwDefine = GetDwTableDefine(taskId, context);

            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController
                = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            if (isTargetTask)
            {
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if (bizKeyFieldSet.Contains(fieldDefine.ID))
                    {
                        continue;
                    }

                    if (IsReferDwField(fieldDefine, dataDefinitionsRuntimeController, tableDwDefine))
                    {
                        continue;
                    }

                    if (fieldDefine.ValueType == FieldValueType.FieldValueBizKey)
                    {
                        continue;
                    }

                    // Calculated fields are removed only from the destination-side list; a
                    // source-side list keeps them.
                    if (!string.IsNullOrEmpty(fieldDefine.Calculation))
                    {
                        continue;
                    }

                    targetFieldDefine.Add(fieldDefine);
                }
            }
            else
            {
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if (bizKeyFieldSet.Contains(fieldDefine.ID))
                    {
                        continue;
                    }
                    if (IsReferDwField(fieldDefine, dataDefinitionsRuntimeController, tableDwDefine))
                    {
                        continue;
                    }
                    if (fieldDefine.ValueType == FieldValueType.FieldValueBizKey)
                    {
                        continue;
                    }
                    targetFieldDefine.Add(fieldDefine);
                }
            }



            return targetFieldDefine;
        }

        /// <summary>
        /// Public entry that only reorders the arguments for the private overload.
        /// </summary>
        public ICollection<FieldDefine> GetAllFieldDefine(int taskId, bool isTargetTask, IContext context)
        {
            return GetAllFieldDefine(taskId, context, isTargetTask);
        }

        // 获取主控实体表
        private static TableDefine GetEntityTableDefine(int taskId, IContext context)
        {
            // Resolves the task's non-period master entity view, then the storage table it points
            // at through the runtime controller. A missing table throws rather than returning
            // null, and callers rely on that when they read BizKeyFieldsID.
            EntityViewDefine entityViewDefine = GetEntityViewDefine(taskId, context);
            TableDefine snapShotTableDefine =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(
                    entityViewDefine.TableID);
            if (snapShotTableDefine == null)
            {
                throw new ROLDataException("主控实体视图对应的存储表不存在。");
            }
            return snapShotTableDefine;
        }

        /// <summary>
        /// Returns false both when the task does not exist and when the user has no right to it,
        /// because the authority-aware controller returns null in either case. A null context
        /// throws ArgumentNullException.
        /// </summary>
        public bool IsHaveAuthority(int taskId, IContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority
                = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = runTimeViewCtlWithAuthority.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                //用户对任务taskId没有权限，或者任务taskId不存在。 
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up a view by its own id with no authority check and no null check, so an unknown
        /// id can yield null.
        /// </summary>
        public static EntityViewDefine GetEntityViewDefine(int viewId)
        {
            IDataDefinitionsManager dataDefinitionsManager
                = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewRuntimeController
               = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine
                  = entityViewRuntimeController.QueryEntityView(viewId);
            return entityViewDefine;
        }

        //获取该任务的主控实体视图
        public static EntityViewDefine GetEntityViewDefine(int taskId, IContext context)
        {
            // Finds the master entity view that holds the task's entity rows. The task is read
            // through the authority-aware controller, so an unauthorized user gets the same
            // exception as a missing task. Master view ids are tried in order, and the loop stops
            // at the first view whose storage table is not a period entity; a view id that cannot
            // be resolved throws at once.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority
                = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = runTimeViewCtlWithAuthority.QueryTaskDefine(taskId);
            // Read before the null check so that the exception message can name the user id.
            ROLContext rolContext = Context.GetRolContext(context);
            if (taskDefine == null)
            {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在",
                                                        rolContext.UserID, taskId));
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);

            int[] masterEntitiesId = taskDefine.MasterEntitiesID;
            if (masterEntitiesId == null || masterEntitiesId.Length == 0)
            {
                throw new ROLDataException(string.Format("任务{0}没有设置主控实体",
                                                        taskDefine.Title));
            }

            IDataDefinitionsManager dataDefinitionsManager
                = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewRuntimeController
                = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;
            // Example: with masters [10, 20], where view 10 is a period entity and view 20 is not,
            // view 10 is queried and passed over, and view 20 breaks the loop and is returned.
            foreach (int viewId in masterEntitiesId)
            {
                entityViewDefine = entityViewRuntimeController.QueryEntityView(viewId);
                if (entityViewDefine == null)
                {
                    throw new ROLDataException(string.Format("无法查询到主控实体视图{0}", viewId));
                }
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    break;
                }
            }

            if (entityViewDefine == null)
            {
                throw new ROLDataException("没有查找非时期主控实体");
            }

            return entityViewDefine;
        }

        // 获取封面所代表的表
        private static TableDefine GetDwTableDefine(int taskId, IContext rolContext)
        {
            // Finds the entity table that the cover represents: the master storage table's single
            // key field is followed through its reference chain, and the table owning the root
            // field is returned. Example: key field A refers to B, and B refers to C with
            // ReferField 0, so C's owner table is the result. Only a one-field key is handled; any
            // other count throws NotSupportedException.
            TableDefine targetTable = GetEntityTableDefine(taskId, rolContext);
            if (targetTable.BizKeyFieldsID.Length != 1)
            {
                throw new NotSupportedException(
                    "请修改方法FetchCoverCodeData.GetDwTableDefine，此方法只支持非时期主控实体视图对应的存储表中主键个数为1的情况");
            }

            IDataDefinitionsRuntimeController dataDefinitionsRuntimeController =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            FieldDefine sourceFieldDefine = dataDefinitionsRuntimeController.QueryFieldDefine(targetTable.BizKeyFieldsID[0]);
            FieldDefine dwFieldDefine = GetRefField(sourceFieldDefine, dataDefinitionsRuntimeController);
            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController()
            .QueryTableDefine(dwFieldDefine.OwnerTableID);

            if (tableDefine == null)
            {
                throw new ROLDataException(string.Format("无法查询到指标{0}对应的存储表{1}", dwFieldDefine.ID, dwFieldDefine.OwnerTableID));
            }

            // The root field must sit in an entity-kind table; any other kind throws, so callers
            // never compare against a non-entity table.
            if (tableDefine.Kind != TableKind.TABLE_KIND_ENTITY)
            {
                throw new ROLDataException(string.Format("存储表{0}[{1}]的类型不是实体表类型", tableDefine.ID, tableDefine.Code));
            }
            return tableDefine;
        }


        // 返回指标引用的指标
        private static FieldDefine GetRefField(FieldDefine fieldDefine, IDataDefinitionsRuntimeController runTimeController)
        {
            // Follows ReferField links until it reaches a field whose ReferField is 0, and returns
            // that field; a field that refers to nothing is returned unchanged. A link that cannot
            // be resolved throws, naming the last field found and the id it pointed at.
            if (fieldDefine == null)
            {
                throw new ArgumentNullException("fieldDefine");
            }
            FieldDefine preFieldDefine = null;
            while (fieldDefine.ReferField != 0)
            {
                preFieldDefine = fieldDefine;
                fieldDefine = runTimeController.QueryFieldDefine(fieldDefine.ReferField);
                if (fieldDefine == null)
                {
                    throw new ROLDataException("指标" + preFieldDefine.Title + "[" + preFieldDefine.ID + "]的引用指标" +
                                              preFieldDefine.ReferField + " 查询不到，请检查参数");
                }
            }

            return fieldDefine;
        }

        // 判断指标是否来源于某一存储表
        private static bool IsReferDwField(FieldDefine fieldDefine, IDataDefinitionsRuntimeController dataDefinitionsRuntimeController,
                                    TableDefine dwTableDefine)
        {
            // True when the field comes from the given table, directly or through references. A
            // broken chain throws from GetRefField rather than answering false.
            FieldDefine referField = GetRefField(fieldDefine, dataDefinitionsRuntimeController);
            if (referField.OwnerTableID == dwTableDefine.ID)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps ids to design-time field definitions in the same order. An id of 0 yields a null
        /// entry, so positions in the result still match positions in the input.
        /// </summary>
        private List<FieldDefine> GetFieldDefineById(IList<int> fetchCoverCodeFieldIds)
        {
            var lfetchCoverCodeSourFields = new List<FieldDefine>();
            FieldDefine fieldDefine;
            foreach (int fieldId in fetchCoverCodeFieldIds)
            {
                if (fieldId != 0)
                {
                    fieldDefine = DataDefinitionsManagerFactory.NewInstance()
                                                               .GetDesignTimeController().QueryFieldDefine(fieldId);
                    lfetchCoverCodeSourFields.Add(fieldDefine);
                }
                else
                {
                    lfetchCoverCodeSourFields.Add(null);
                }
            }
            return lfetchCoverCodeSourFields;
        }

        /// <summary>
        /// Uses the design-time controller, as the list overload does, while the field filters in
        /// this class use the runtime controller.
        /// </summary>
        public FieldDefine GetFieldDefineById(int fieldId)
        {
            FieldDefine fieldDefine =
                DataDefinitionsManagerFactory.NewInstance()
                                             .GetDesignTimeController().QueryFieldDefine(fieldId);
            return fieldDefine;
        }

        // 根据sourceTaskField筛选指标
        private ICollection<FieldDefine> GetFieldFilteredByFieldType(FieldDefine sourceTaskField,
                                                                    ICollection<FieldDefine> fieldDefines)
        {
            // Keeps only candidates whose Type equals that of sourceTaskField. A null field or an
            // empty candidate set throws ArgumentException, so an empty result means candidates
            // existed but none matched.
            if (sourceTaskField == null)
            {
                throw new ArgumentException("需要匹配的指标为空，请检查参数");
            }

            if (fieldDefines.Count < 1)
            {
                throw new ArgumentException("候选指标集合为空，请检查参数");
            }

            ICollection<FieldDefine> filteredFields = new Collection<FieldDefine>();
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                if (fieldDefine.Type.Equals(sourceTaskField.Type))
                {
                    filteredFields.Add(fieldDefine);
                }
            }
            return filteredFields;
        }

        /// <summary>
        /// Returns the candidate whose Code equals the given field's Code. The loop does not stop
        /// at the first match, so with duplicate codes the last match wins. When nothing matches,
        /// the result is a newly constructed FieldDefine rather than null, so a null test cannot
        /// detect a miss.
        /// </summary>
        public FieldDefine GetFieldByCode(FieldDefine fieldDefine, ICollection<FieldDefine> fieldDefines)
        {
            if (fieldDefine == null)
            {
                throw new ArgumentException("需要匹配的指标为空，请检查参数");
            }

            if (fieldDefines.Count < 1)
            {
                throw new ArgumentException("候选指标集合为空，请检查参数");
            }

            var targetFieldDefine = new FieldDefine();

            foreach (FieldDefine eachFieldDefine in fieldDefines)
            {
                if (eachFieldDefine.Code.Equals(fieldDefine.Code))
                {
                    targetFieldDefine = eachFieldDefine;
                }
            }

            return targetFieldDefine;
        }

        /// <summary>
        /// Returns all runtime task definitions except those with UseAnal set, as a new list in the
        /// controller's order.
        /// </summary>
        public IList<TaskDefine> GetAllTask()
        {
            IList<TaskDefine> allTaskDefines = new List<TaskDefine>();
            var runtimeViewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<TaskDefine> taskDefines = runtimeViewCtrl.GetAllTaskDefines();
            foreach (TaskDefine taskDefine in taskDefines)
            {
                if (taskDefine.UseAnal)
                {
                    continue;
                }
                allTaskDefines.Add(taskDefine);
            }
            return allTaskDefines;
        }

        /// <summary>
        /// Removes the first element that is == task and returns the same collection instance, so
        /// the caller's collection is changed in place. The loop breaks right after Remove, so
        /// ElementAt never runs on the shortened collection; a task that is not present leaves the
        /// collection unchanged.
        /// </summary>
        public ICollection<TaskDefine> GetAllTsksFilterByTsk(ICollection<TaskDefine> taskDefines,
                                                             TaskDefine task)
        {
            if (task == null)
            {
                throw new ArgumentException("需要过滤的任务为空，请检查参数");
            }

            int count = taskDefines.Count;
            for (int i = 0; i < count; i++)
            {
                if (taskDefines.ElementAt(i) == task)
                {
                    taskDefines.Remove(task);
                    break;
                }
            }

            return taskDefines;
        }

        /// <summary>
        /// Reads the task through the plain runtime controller, without an authority check, and may
        /// return null for an unknown id.
        /// </summary>
        public TaskDefine GetTaskDefine(int taskId)
        {
            IViewDefinitionsManager viewDefinitionsManager =
                ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController runTimeViewController
                = viewDefinitionsManager.GetRuntimeViewController();
            return runTimeViewController.QueryTaskDefine(taskId);
        }

        // 
        // 获取封面代码提取所需要的数据集
        //
        private IReadonlyTable GetFetchCoverCodeDataTable(int taskId, IContext context,
                                                         ICollection<FieldDefine> fieldDefine, List<string> entitykeys, bool isReadOnly)
        {
            // Builds one query for the task, filtered on the master entity dimension to the given
            // keys, with one column per non-null field; null fields, such as the 0-id placeholders
            // from GetFieldDefineById, are skipped. With isReadOnly true it returns
            // ExecuteReader's result; otherwise it returns ExecuteQuery's, which callers cast to
            // IDataTable so rows can be edited and committed.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DefaultTaskId = taskId;
            dataQuery.SetDimensionFilterValueList(GetEntityDimensionName(taskId, context), entitykeys);
            IRunTimeViewCtlWithAuthority viewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            foreach (FieldDefine currentFieldDefine in fieldDefine)
            {
                if (currentFieldDefine != null)
                {
                    dataQuery.AddColumn(currentFieldDefine);
                }
            }

            if (isReadOnly)
                return dataQuery.ExecuteReader(context);
            return dataQuery.ExecuteQuery(context);
        }

        // 获取实体唯一标识
        private string GetEntityDimensionName(int taskId, IContext context)
        {
            // The same dimension name filters the query and is later used to read RowKeys when
            // source rows are matched back to entity keys.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            EntityViewDefine entityViewDefine = GetEntityViewDefine(taskId, context);
            return simpleAccess.GetMasterDimensionName(entityViewDefine.ID);
        }

        // 获取指标名称
        private string GetEntityName(IDataRow dataRow, string defaultReturnMessage, bool isDesEntity)
        {
            // Prefers the row's caption with CR and LF removed, so the name stays on one detail
            // line. Without a row it builds a message around defaultReturnMessage, which is the
            // entity key; isDesEntity picks the destination-task wording over the source-task
            // wording.
            string entityName;
            if (dataRow != null)
            {
                entityName = dataRow.RowCaption;
                entityName = Regex.Replace(entityName, @"(\r)|(\n)", "");
            }
            else if (isDesEntity)
            {
                entityName = "目标任务中不存在单位主代码为:" + defaultReturnMessage + "的单位 ";
            }
            else
            {
                entityName = "来源任务中不存在单位主代码为:" + defaultReturnMessage + "的单位 ";
            }

            return entityName;
        }

        /// <summary>
        /// 通过指标映射提取封面数据（封面专用）
        /// </summary>
        /// <param name="sourceDataTable">来源任务的数据表</param>
        /// <param name="desDataTable">目标任务的数据表</param>
        /// <param name="sourceToDesFieldMap">指标映射</param>
        /// <param name="desTaskId">目标任务标识</param>
        /// <param name="sourTaskId">来源任务标识</param>
        /// <param name="context">NEP上下文</param>
        /// <param name="entityKeys">需要提取的单位集合</param>
        /// <returns>提取结果</returns>
        private FetchDataResult UpdateFetchCoverCodeData(IReadonlyTable sourceDataTable,
                                                            IDataTable desDataTable,
                                                            Dictionary<FieldDefine, FieldDefine> sourceToDesFieldMap,
                                                            int desTaskId, int sourTaskId, IContext context,
                                                            List<string> entityKeys)
        {
            // The source task's entity table supplies captions for source rows and for keys that
            // have no data.
            IEntityTable entityTable = DataInputCommon.GetEntityTable(context, GetEntityViewDefine(sourTaskId, context), true);
            var fetchDataResult = new FetchDataResult { SuccessCount = 0, FaildCount = 0, Details = new List<KeyValuePair<String, String>>(), };
            fetchDataResult.SourTskToDesTskName = SetSourTskToDesTskName(sourTaskId, desTaskId);

            // A key can only be missing when there are fewer source rows than requested keys, so
            // the key set is built only in that case. Example: with keys [A, B, C] and source rows
            // for A and C, the set is {A, C}, and B gets one failure entry before the row loop
            // runs.
            if (sourceDataTable.Count < entityKeys.Count)
            {
                string entityDimName = GetEntityDimensionName(sourTaskId, context);
                HashSet<string> set = new HashSet<string>();
                for (int j = 0; j < sourceDataTable.Count; j++)
                {
                    set.Add(Convert.ToString(sourceDataTable[j].RowKeys[entityDimName]));
                }
                for (int i = 0; i < entityKeys.Count; i++)
                {
                    // With no source rows at all, every key fails at once and is named from the
                    // destination task's entity table; break then leaves the outer loop, so no key
                    // is counted twice.
                    if (sourceDataTable.Count == 0)
                    {
                        IEntityTable desEntityTable = DataInputCommon.GetEntityTable(context, GetEntityViewDefine(desTaskId, context), true);
                        foreach (string s in entityKeys)
                        {
                            ++fetchDataResult.FaildCount;
                            IDataRow desDataRow = desEntityTable.FindRow("{DWZDM:\"" + s + "\"}");
                            string entityName = GetEntityName(desDataRow, s, false);
                            KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName, " 失败：来源任务没有此单位！");
                            // Failures are inserted at index 0, so they are listed ahead of
                            // success entries, with the latest failure first.
                            fetchDataResult.Details.Insert(0, detailResult);
                        }
                        break;
                    }
                    if (!set.Contains(entityKeys[i]))
                    {
                        ++fetchDataResult.FaildCount;
                        IDataRow sourDataRow = entityTable.FindRow("{DWZDM:\"" + entityKeys[i] + "\"}");
                        string entityName = GetEntityName(sourDataRow, entityKeys[i], false);
                        KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName, " 失败：来源任务没有此单位！");
                        fetchDataResult.Details.Insert(0, detailResult);
                    }
                }
            }


            // 开始提取相同单位的数据信息
            for (int i = 0; i < sourceDataTable.Count; i++)
            {
                IDataRow sourDataRow = sourceDataTable[i];
                // Source and destination rows are paired by row key. A source entity absent from
                // the destination counts as a failure, and nothing is written for it.
                IDataRow desDataRow = desDataTable.FindRow(sourDataRow.RowKeyData);
                if (desDataRow == null)
                {
                    ++fetchDataResult.FaildCount;
                    IDataRow sourDataRow1 = entityTable.FindRow(sourDataRow.RowKeyData);
                    string entityName = GetEntityName(sourDataRow1, sourDataRow.RowKeyData, true);
                    KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName, "  失败 : 目标任务没有此单位！");
                    fetchDataResult.Details.Insert(0, detailResult);
                    continue;
                }
                desDataRow.ModifyAuthority(true, true);
                // A source row with no entry in the source entity table counts as failed and is
                // appended rather than inserted at the front, and none of its values are copied.
                IDataRow dataRow = entityTable.FindRow(sourceDataTable[i].RowKeyData);
                if (dataRow == null)
                {
                    ++fetchDataResult.FaildCount;
                    var faildInfo = new KeyValuePair<string, string>("来源任务中不存在单位主代码为：" + sourceDataTable[i].RowKeyData + "的单位 ", " 失败");
                    fetchDataResult.Details.Add(faildInfo);
                }
                else
                {
                    string entityName = dataRow.RowCaption;
                    ++fetchDataResult.SuccessCount;
                    var sb = new StringBuilder(" 成功");
                    // Key is the destination field and Value is the source field. A null Value
                    // means the destination field is unmapped and is left untouched, and
                    // destination fields with a Calculation are skipped as well.
                    foreach (KeyValuePair<FieldDefine, FieldDefine> pair in sourceToDesFieldMap)
                    {
                        try
                        {
                            if (pair.Value != null)
                            {
                                FieldDefine sourceFieldDefine = pair.Value;
                                FieldDefine desFieldDefine = pair.Key;

                                AbstractData abstractData = sourceDataTable[i].GetValue(sourceFieldDefine);
                                if (!string.IsNullOrEmpty(desFieldDefine.Calculation))
                                {
                                    continue;
                                }
                                desDataRow.SetValue(desFieldDefine, abstractData);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing field is recorded and the loop continues, so one bad field
                            // never stops the rest of the row; the entity still counts as a
                            // success.
                            sb.Append("\r\n         ");
                            sb.Append(ex.Message);
                        }
                    }
                    // " 成功" is three characters long, so a longer builder means at least one error
                    // was appended, and the insert places the skipped-fields notice right after
                    // it. Example: one error "X" gives " 成功  但跳过了以下指标：\r\n         X".
                    if (sb.Length > 3)
                    {
                        sb.Insert(3, "  但跳过了以下指标：");
                    }
                    KeyValuePair<string, string> successInfo = SetFetchResultDetails(entityName, sb.ToString());
                    fetchDataResult.Details.Add(successInfo);
                    // Runs the row's validation once, after all its values are set.
                    desDataRow.ValidateAll(false);
                }
            }
            // Changes from every row are committed in one call after the loop, and the log entry
            // is written only after that commit.
            desDataTable.CommitChanges(true);

            // 记日志
            WriteLog(context, sourTaskId, desTaskId, fetchDataResult);
            return fetchDataResult;
        }

        // 提取封面代码
        private FetchDataResult UpdateFetchCoverCodeData(FetchDataResult fetchDataResult, IReadonlyTable sourceDataTable,
                                                            IDataTable desDataTable,
                                                            Dictionary<FieldDefine, FieldDefine> sourceToDesFieldMap,
                                                            int desTaskId, int sourTaskId, IContext context, List<string> entityKeys)
        {
            // Follows the same flow as the overload that creates its own result, but adds to a
            // result passed in, so failures already recorded for read-only forms stay in the
            // counts and details.
            IEntityTable entityTable = DataInputCommon.GetEntityTable(context, GetEntityViewDefine(sourTaskId, context), true);
            fetchDataResult.SourTskToDesTskName = SetSourTskToDesTskName(sourTaskId, desTaskId);

            // 分支1：查看是否有目标任务没有,来源任务有的指标、来源任务没有,来源任务有的指标；分支2：查看是否目标任务没有,来源任务有的指标
            if (sourceDataTable.Count < entityKeys.Count)
            {
                string entityDimName = GetEntityDimensionName(sourTaskId, context);
                HashSet<string> set = new HashSet<string>();
                for (int j = 0; j < sourceDataTable.Count; j++)
                {
                    set.Add(Convert.ToString(sourceDataTable[j].RowKeys[entityDimName]));
                }
                for (int i = 0; i < entityKeys.Count; i++)
                {
                    // Same all-keys-missing path as the first worker; each failure is named from
                    // the destination task's entity table.
                    if (sourceDataTable.Count == 0)
                    {
                        foreach (string s in entityKeys)
                        {
                            ++fetchDataResult.FaildCount;
                            IEntityTable desEntityTable = DataInputCommon.GetEntityTable(context, GetEntityViewDefine(desTaskId, context), true);
                            IDataRow desDataRow = desEntityTable.FindRow("{DWZDM:\"" + s + "\"}");
                            string entityName = GetEntityName(desDataRow, s, false);
                            KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName, " 失败：来源任务没有此单位！");
                            fetchDataResult.Details.Insert(0, detailResult);
                        }
                        break;
                    }
                    if (!set.Contains(entityKeys[i]))
                    {
                        ++fetchDataResult.FaildCount;
                        IDataRow sourDataRow = entityTable.FindRow("{DWZDM:\"" + entityKeys[i] + "\"}");
                        string entityName = GetEntityName(sourDataRow, entityKeys[i], false);
                        KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName, " 失败：来源任务没有此单位！");
                        fetchDataResult.Details.Insert(0, detailResult);
                    }
                }

            }

            // 开始提取相同单位的数据信息
            for (int i = 0; i < sourceDataTable.Count; i++)
            {
                IDataRow sourDataRow = sourceDataTable[i];
                IDataRow desDataRow = desDataTable.FindRow(sourDataRow.RowKeyData);
                if (desDataRow == null)
                {
                    ++fetchDataResult.FaildCount;
                    IDataRow sourDataRow1 = entityTable.FindRow(sourDataRow.RowKeyData);
                    string entityName = GetEntityName(sourDataRow1, sourDataRow.RowKeyData, true);
                    KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName, "  失败 : 目标任务没有此单位！");
                    fetchDataResult.Details.Insert(0, detailResult);
                    continue;
                }
                desDataRow.ModifyAuthority(true, true);
                IDataRow dataRow = entityTable.FindRow(sourceDataTable[i].RowKeyData);
                if (dataRow == null)
                {
                    ++fetchDataResult.FaildCount;
                    var faildInfo = new KeyValuePair<string, string>("来源任务中不存在单位主代码为：" + sourceDataTable[i].RowKeyData + "的单位 ", " 失败");
                    fetchDataResult.Details.Add(faildInfo);
                }
                else
                {
                    string entityName = dataRow.RowCaption;
                    ++fetchDataResult.SuccessCount;
                    var sb = new StringBuilder(" 成功");
                    // Same copy rules as the first worker: unmapped and calculated destination
                    // fields are skipped, and each field error is appended after " 成功".
                    foreach (KeyValuePair<FieldDefine, FieldDefine> pair in sourceToDesFieldMap)
                    {
                        try
                        {
                            if (pair.Value != null)
                            {
                                FieldDefine sourceFieldDefine = pair.Value;
                                FieldDefine desFieldDefine = pair.Key;

                                AbstractData abstractData = sourceDataTable[i].GetValue(sourceFieldDefine);
                                if (!string.IsNullOrEmpty(desFieldDefine.Calculation))
                                {
                                    continue;
                                }
                                desDataRow.SetValue(desFieldDefine, abstractData);
                            }
                        }
                        catch (Exception ex)
                        {
                            sb.Append("\r\n         ");
                            sb.Append(ex.Message);
                        }
                    }
                    if (sb.Length > 3)
                    {
                        sb.Insert(3, "  但跳过了以下指标：");
                    }
                    KeyValuePair<string, string> successInfo = SetFetchResultDetails(entityName, sb.ToString());
                    fetchDataResult.Details.Add(successInfo);
                    desDataRow.ValidateAll(false);
                }
            }
            // One commit covers all rows, followed by the log entry, which includes the route
            // label set above.
            desDataTable.CommitChanges(true);

            // 记日志
            WriteLog(context, sourTaskId, desTaskId, fetchDataResult);
            return fetchDataResult;
        }

        // 异步提取全封面代码
        public FetchDataResult UpdateFetchCoverCodeData(int sourTaskId, int desTaskId, string period,
                                                        string areaCode, IContext context, List<string> entityKeys)
        {
            // Runs a full cover fetch driven by the stored task mapping; an empty key list throws.
            // It checks the destination cover form, drops keys whose form is read-only, loads the
            // mapping between the two tasks, then hands the remaining keys to the worker.
            if (entityKeys.Count == 0)
            {
                throw new ArgumentNullException("entityKeys");
            }

            var fetchDataResult = new FetchDataResult { SuccessCount = 0, FaildCount = 0, Details = new List<KeyValuePair<String, String>>() };
            IEntityTable entityTable = DataInputCommon.GetEntityTable(context, GetEntityViewDefine(sourTaskId, context), true);
            var entityKeysreadOnly = new List<string>();
            int count = entityKeys.Count;

            // Without a cover form in the destination task, every key counts as failed, and one
            // summary entry names the task by title or, if the task cannot be read, by its id
            // formatted in the invariant culture.
            FormDefine formDefine = DataInputCommon.GetCoverFormInTask(desTaskId);
            if (formDefine == null)
            {
                TaskDefine def = GetTaskDefine(desTaskId);
                string taskName = def == null ? desTaskId.ToString(CultureInfo.InvariantCulture) : def.Title;
                fetchDataResult.FaildCount = entityKeys.Count;
                fetchDataResult.Details.Add(new KeyValuePair<string, string>("提取失败,", string.Format("任务{0}中不存在封面代码表单", taskName)));
                return fetchDataResult;
            }
            int formId = formDefine.ID;
            for (int i = 0; i < count; i++)
            {
                IDictionary<string, string> cannotModifyReason = new Dictionary<string, string>();

                // Each key is checked on its own. The reasons it cannot be edited come back
                // through cannotModifyReason and become that key's failure text, with "<br />"
                // removed.
                bool isReadOnly = DataInputCommon.IsFormReadOnly(formId, context, desTaskId, period, areaCode, entityKeys[i], true,
                                                               ref cannotModifyReason);//封面代码提取的时候存储的实体没有提交，但数据已经生成
                if (isReadOnly)
                {
                    fetchDataResult.FaildCount++;
                    IDataRow sourDataRow = entityTable.FindRow("{DWZDM:\"" + entityKeys[i] + "\"}");
                    string entityName = GetEntityName(sourDataRow, entityKeys[i], false);
                    var sb = new StringBuilder();
                    foreach (var item in cannotModifyReason.Values)
                    {
                        sb.Append(item.Replace("<br />", ""));
                    }
                    KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName,
                                                                        " 失败：" + sb);
                    fetchDataResult.Details.Insert(0, detailResult);
                }
                else
                {
                    // Despite its name, this list collects the keys whose form is editable; only
                    // these keys are queried and copied.
                    entityKeysreadOnly.Add(entityKeys[i]);
                }
            }

            if (entityKeysreadOnly.Count == 0)
            {
                return fetchDataResult;
            }
            var fetchCoverCodeDao = new FetchCoverCodeDao();
            // The mapping id for the source and destination pair selects the stored field map,
            // keyed by destination field with the source field as value.
            int taskMappingId = fetchCoverCodeDao.GetFccpId(sourTaskId, desTaskId, context);
            Dictionary<FieldDefine, FieldDefine> fieldIdMap = fetchCoverCodeDao.GetTaskMappingDictionary(taskMappingId, context);
            // A map whose values are all null has nothing to copy, so every key is reported
            // failed; FaildCount is set to the full key count, replacing the read-only tally.
            if (IsAllSourceFieldNull(fieldIdMap))
            {
                var detailResult = new KeyValuePair<string, string>("提取失败：", "没有指标映射");
                fetchDataResult.FaildCount = entityKeys.Count;
                fetchDataResult.Details.Add(detailResult);
                return fetchDataResult;
            }

            // The source is read only for the mapped source fields, and the destination is opened
            // as editable for the destination fields; both are filtered to the same editable keys.
            IReadonlyTable sourceTable = GetFetchCoverCodeDataTable(sourTaskId, context, fieldIdMap.Values, entityKeysreadOnly, true);
            var desTable = (IDataTable)GetFetchCoverCodeDataTable(desTaskId, context, fieldIdMap.Keys, entityKeysreadOnly, false);
            return UpdateFetchCoverCodeData(fetchDataResult, sourceTable, desTable, fieldIdMap, desTaskId, sourTaskId, context,
                                            entityKeysreadOnly);
        }

        // 判断是否存在指标映射
        private bool IsAllSourceFieldNull(Dictionary<FieldDefine, FieldDefine> sourToDesFieldMap)
        {
            // Returns true for an empty map as well as for a map whose every source field is null.
            foreach (var pair in sourToDesFieldMap)
            {
                if (pair.Value != null)
                {
                    return false;
                }
            }

            return true;
        }

        // 格式化失败信息
        private KeyValuePair<string, string> SetFetchResultDetails(string entityName, string state)
        {
            // Example: the name "East\r\nBranch" gives the key "单位：EastBranch", with the state
            // text as the value.
            entityName = Regex.Replace(entityName, @"(\r)|(\n)", "");
            return new KeyValuePair<string, string>("单位：" + entityName, state);
        }

        private string SetSourTskToDesTskName(int sourTask, int desTask)
        {
            // Builds the "source --> destination" label from the two task titles.
            return GetTaskDefine(sourTask).Title + " --> " + GetTaskDefine(desTask).Title;
        }
        // 获取指标
        private Dictionary<FieldDefine, FieldDefine> GetFieldDefineDict(Dictionary<int, int> dicFieldMapIds)
        {
            // Converts destination-to-source id pairs into design-time field definitions, keeping
            // the destination as key; an empty map throws ArgumentNullException.
            if (dicFieldMapIds.Count == 0)
            {
                throw new ArgumentNullException("dicFieldMapIds");
            }

            var dictionary = new Dictionary<FieldDefine, FieldDefine>();

            foreach (var pair in dicFieldMapIds)
            {
                FieldDefine desFieldDefine =
                    DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(pair.Key);
                FieldDefine sourFieldDefine =
                    DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(pair.Value);

                dictionary.Add(desFieldDefine, sourFieldDefine);
            }

            return dictionary;
        }

        // 伪异步提取全封面代码
        public FetchDataResult UpdateFetchCoverCodeData(FetchDataResult fetchDataResult,
                                                        Dictionary<int, int> dicFieldMapIds,
                                                        int sourTaskId, int desTaskId,
                                                        string period, string areaCode, IContext context, List<string> entityKeys)
        {
            // Copies using an id map supplied by the caller instead of the stored mapping, and
            // writes into the caller's result. An empty key list throws, and an empty map returns
            // null without touching the result. Keys are not checked for read-only forms here; the
            // string-map overload does that before calling.
            if (entityKeys.Count == 0)
            {
                throw new ArgumentNullException("entityKeys");
            }

            if (dicFieldMapIds.Count == 0)
            {
                return null;
            }

            Dictionary<FieldDefine, FieldDefine> fieldIdMap = GetFieldDefineDict(dicFieldMapIds);
            IReadonlyTable sourceTable = GetFetchCoverCodeDataTable(sourTaskId, context, fieldIdMap.Values, entityKeys, true);
            var desTable = (IDataTable)GetFetchCoverCodeDataTable(desTaskId, context, fieldIdMap.Keys, entityKeys, false);
            return UpdateFetchCoverCodeData(fetchDataResult, sourceTable, desTable, fieldIdMap, desTaskId, sourTaskId, context, entityKeys);
        }

        // 手动提取封面代码
        private FetchDataResult UpdateFetchCoverCodeData(Dictionary<FieldDefine, string> sourceToDesFieldMap, int desTaskId,
                                                        IContext context, List<string> entityKeys, FetchDataResult fetchDataResult)
        {
            // Writes fixed values rather than copying: each destination field in the map receives
            // the same string in every destination row found for the keys. Nothing is read from a
            // source task, and the log records -1 as the source task id.
            if (entityKeys.Count == 0)
            {
                throw new ArgumentNullException("entityKeys");
            }

            if (sourceToDesFieldMap.Count < 1)
            {
                return null;
            }

            var desDataTable = (IDataTable)GetFetchCoverCodeDataTable(desTaskId, context, sourceToDesFieldMap.Keys, entityKeys, false);
            //查看是否有目标任务没有,来源任务有的指标
            if (desDataTable.Count < entityKeys.Count)
            {
                // num is the number of keys without a destination row, and failure entries are
                // written for that many keys, taken in list order and each inserted at the front.
                // Example: 5 keys and 3 rows give num 2, so the first two keys in the list get
                // failure entries.
                int num = entityKeys.Count - desDataTable.Count;
                int count = 0;
                var set = new HashSet<string>(entityKeys);
                foreach (string s in entityKeys)
                {
                    if (!set.Contains(s) || count < num)
                    {
                        ++fetchDataResult.FaildCount;
                        string sourDataRow = "目标任务中不存在单位主代码为:" + s + "的单位 ";
                        KeyValuePair<string, string> detailResult = SetFetchResultDetails(sourDataRow, " 失败：目标任务没有此单位！");
                        fetchDataResult.Details.Insert(0, detailResult);
                        ++count;
                    }
                }
            }

            // Every destination row found counts as a success; a field that rejects its value is
            // listed after " 成功", as in the copy workers.
            for (int i = 0; i < desDataTable.Count; i++)
            {
                IDataRow dataRow = desDataTable[i];
                if (dataRow == null)
                {
                    continue;
                }
                string entityName = dataRow.RowCaption;
                ++fetchDataResult.SuccessCount;
                var sb = new StringBuilder(" 成功");
                foreach (KeyValuePair<FieldDefine, String> pair in sourceToDesFieldMap)
                {
                    try
                    {
                        dataRow.SetValue(pair.Key, pair.Value);
                    }
                    catch (Exception ex)
                    {
                        sb.Append("\r\n         ");
                        sb.Append(ex.Message);
                    }
                }
                if (sb.Length > 3)
                {
                    sb.Insert(3, "  但跳过了以下指标：");
                }
                KeyValuePair<string, string> successInfo = SetFetchResultDetails(entityName, sb.ToString());
                fetchDataResult.Details.Add(successInfo);
                dataRow.ValidateAll(false);
            }
            desDataTable.CommitChanges(true);
            WriteLog(context, -1, desTaskId, fetchDataResult);
            return fetchDataResult;
        }

        /// <summary>
        /// Parses both keys and values with Convert.ToInt32, which throws FormatException for
        /// non-numeric text and turns a null string into 0.
        /// </summary>
        private Dictionary<int, int> ConvertToIntDictionary(Dictionary<String, String> dict)
        {
            var dictionary = new Dictionary<int, int>();

            foreach (var pair in dict)
            {
                dictionary.Add(Convert.ToInt32(pair.Key), Convert.ToInt32(pair.Value));
            }

            return dictionary;
        }

        /// <summary>
        /// Entry point for a field map given as id strings, with the destination id as key and the
        /// source id as value. An empty map fails every key. Otherwise it checks the destination
        /// cover form and filters out keys whose form is read-only, as the stored-mapping entry
        /// does. It then runs the id-map overload on the editable keys and returns the same result
        /// object it filled.
        /// </summary>
        public FetchDataResult UpdateFetchCoverCodeData(Dictionary<string, string> dicFieldMapIdsString,
                                                        int sourTaskId, int desTaskId,
                                                        string period, string areaCode, IContext context, List<string> entityKeys)
        {
            var fetchDataResult = new FetchDataResult { SuccessCount = 0, FaildCount = 0, Details = new List<KeyValuePair<string, string>>() };
            if (dicFieldMapIdsString.Count == 0)
            {
                var kpValue = new KeyValuePair<string, string>("提取失败,", "没有任何指标映射");
                fetchDataResult.FaildCount = entityKeys.Count;
                fetchDataResult.Details.Insert(0, kpValue);
                return fetchDataResult;
            }

            FormDefine formDefine = DataInputCommon.GetCoverFormInTask(desTaskId);
            if (formDefine == null)
            {
                TaskDefine def = GetTaskDefine(desTaskId);
                string taskName = def == null
                                      ? desTaskId.ToString(CultureInfo.InvariantCulture)
                                      : def.Title;
                fetchDataResult.Details.Add(new KeyValuePair<string, string>("提取失败", string.Format("任务{0}中不存在封面代码表单",
                                                                                                       taskName)));
                return fetchDataResult;
            }

            int formId = formDefine.ID;
            IEntityTable entityTable = DataInputCommon.GetEntityTable(context, GetEntityViewDefine(sourTaskId, context), true);
            var entityKeysreadOnly = new List<string>();
            int count = entityKeys.Count;
            for (int i = 0; i < count; i++)
            {
                IDictionary<string, string> cannotModifyReason = new Dictionary<string, string>();
                bool isReadOnly = DataInputCommon.IsFormReadOnly(formId, context, desTaskId, period, areaCode, entityKeys[i], true, ref cannotModifyReason);
                if (isReadOnly)
                {
                    fetchDataResult.FaildCount++;
                    IDataRow sourDataRow = entityTable.FindRow("{DWZDM:\"" + entityKeys[i] + "\"}");
                    string entityName = GetEntityName(sourDataRow, entityKeys[i], false);
                    var sb = new StringBuilder();
                    foreach (string item in cannotModifyReason.Values)
                    {
                        sb.Append(item.Replace("<br />", ""));
                    }

                    KeyValuePair<string, string> detailResult = SetFetchResultDetails(entityName,
                                                                        " 失败：" + sb);
                    fetchDataResult.Details.Insert(0, detailResult);
                }
                else
                {
                    entityKeysreadOnly.Add(entityKeys[i]);
                }
            }

            if (entityKeysreadOnly.Count == 0)
            {
                return fetchDataResult;
            }

            // The return value is not used because the called overload fills fetchDataResult in
            // place; that overload returns null only for an empty map, which was ruled out above.
            Dictionary<int, int> fieldIdMap = ConvertToIntDictionary(dicFieldMapIdsString);
            UpdateFetchCoverCodeData(fetchDataResult, fieldIdMap, sourTaskId, desTaskId, period, areaCode, context, entityKeysreadOnly);
            return fetchDataResult;
        }

        // 写日志
        private void WriteLog(IContext context, int sourceTaskId, int desTaskId, FetchDataResult fetchDataResult)
        {
            // The log title and description name the user by id from the context; the unit count
            // is successes plus failures, and ConvertToString appends the full detail list.
            int userId = Context.GetRolContext(context).UserID;
            string title = string.Format("用户{0}提取了封面代码数据", userId);
            string description = string.Format("用户{0}提取了{1}家单位从任务{2}到任务{3}的封面代码数。{4}", userId,
                                               fetchDataResult.SuccessCount + fetchDataResult.FaildCount,
                                               GetTaskDefine(sourceTaskId).Title, GetTaskDefine(desTaskId).Title,
                                               ConvertToString(fetchDataResult));

            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.LOG_FETCH_COVER_CODE_DATA,
                                                   title, description, userId, "封面代码提取");
            // Handed to the context's LogInsideTransaction after the destination table has been
            // committed.
            context.LogInsideTransaction(logInfo);

        }

        // 将提取结果转化为字符串
        private String ConvertToString(FetchDataResult fetchDataResult)
        {
            // Produces a header such as "成功【3】,失败【1】", then the route label, then one line per
            // detail with its key and value joined directly.
            var sb = new StringBuilder();
            sb.Append("成功【");
            sb.Append(fetchDataResult.SuccessCount);
            sb.Append("】,失败【");
            sb.Append(fetchDataResult.FaildCount);
            sb.Append("】\r\n");
            sb.Append(fetchDataResult.SourTskToDesTskName);
            sb.Append("\r\n");
            foreach (KeyValuePair<string, string> kpValue in fetchDataResult.Details)
            {
                sb.Append(kpValue.Key);
                sb.Append(kpValue.Value);
                sb.Append("\r\n");
            }

            return sb.ToString();
        }
    }
}
