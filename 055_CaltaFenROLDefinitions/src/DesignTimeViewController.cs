/*
 * Serves as the design-time store for report definitions: tasks, forms, form groups and the links
 * between them, data regions, data links, task extensions and task period durations. Each
 * definition kind has its own DAO field, and every one of those DAOs is built for ParamType.Design
 * in the constructor. Most methods check or complete the object and then call the matching DAO.
 * The composite operations chain these calls in a set order: deleting a form clears links, then
 * regions, then group membership, then the form. Copying a form inserts the form, then its
 * regions, then their links, reusing each new ID in the next step.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CaltaFen.Nep;
using CaltaFen.Library;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Implements IDesignTimeViewController over the design-side tables. The only state it holds is
    /// its set of DAO instances. The only place it reaches the runtime side is through a runtime
    /// FormDAO created locally, plus the runtime view controller that the three Sync methods
    /// delegate to.
    /// </summary>
    class DesignTimeViewController : IDesignTimeViewController
    {
        /// <summary>
        /// 把设计区表单的分析数据、样式、标签同步到运行区：由运行时视图控制器完成
        /// </summary>
        public int SyncFormAnalyData(FormDefine formDefine)
        {
            // A new manager is taken from ViewDefinitionsManagerFactory on every call, so this
            // class keeps no reference to the runtime controller. The return value is whatever the
            // runtime controller returns.
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().SyncFormAnalyData(formDefine);
        }

        /// <summary>
        /// Same delegation as SyncFormAnalyData, passing the form to the runtime controller's style
        /// sync and returning its result.
        /// </summary>
        public int SyncFormStyle(FormDefine formDefine)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().SyncFormStyle(formDefine);
        }

        /// <summary>
        /// Same delegation pattern as the other Sync methods, here for the form's labels.
        /// </summary>
        public int SyncFormLabels(FormDefine formDefine)
        {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().SyncFormLabels(formDefine);
        }

        /// <summary>
        /// Each DAO below is assigned once in the constructor for ParamType.Design and never
        /// reassigned. All reads and writes in this class use these fields, except the runtime form
        /// lookups, which build their own FormDAO.
        /// </summary>
        private IFormDAO m_FormDAO;
        private IFormGroupDAO m_FormGroupDAO;
        private IFormGroupLinkDAO m_FormGroupLinkDAO;
        private IDataRegionDAO m_DataRegionDAO;
        private IDataLinkDAO m_DataLinkDAO;
        private ITaskDAO m_TaskDAO;
        private ITaskPeriodDurDAO m_TaskPeriodDurDAO;
        private ITaskExpandDefineDAO m_TaskExpandDefineDAO;

        /// <summary>
        /// Read on every access rather than cached, so exceptions are marked on whatever context
        /// AppUtils reports at the time they are caught.
        /// </summary>
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        /// <summary>
        /// All eight DAOs target the design parameter tables. The runtime FormDAO used by
        /// UpdateFormDefineLabels and QueryRuntimeFormDefineById is created per call instead of
        /// here.
        /// </summary>
        public DesignTimeViewController()
        {
            this.m_FormDAO = new FormDAO(ParamType.Design);
            this.m_FormGroupDAO = new FormGroupDAO(ParamType.Design);
            this.m_FormGroupLinkDAO = new FormGroupLinkDAO(ParamType.Design);
            this.m_DataRegionDAO = new DataRegionDAO(ParamType.Design);
            this.m_DataLinkDAO = new DataLinkDAO(ParamType.Design);
            this.m_TaskDAO = new TaskDAO(ParamType.Design);
            this.m_TaskPeriodDurDAO = new TaskPeriodDurDAO(ParamType.Design);
            this.m_TaskExpandDefineDAO = new TaskExpandDefineDAO(ParamType.Design);
        }

        #region DataLink

        /// <summary>
        /// Builds an unsaved link preset to a 1x1 cell at position 0,0, with no edit mode, binding,
        /// link expression or selector. Nothing is written to the DAO; the caller fills it in and
        /// passes it to InsertDataLinkDefine.
        /// </summary>
        public DataLinkDefine CreateDataLinkDefine()
        {
            DataLinkDefine dataLink = new DataLinkDefine();
            dataLink.EditMode = DataLinkEditMode.None;
            dataLink.BindingExpression = null;
            dataLink.ColNum = 1;
            dataLink.LinkExpression = null;
            dataLink.PosX = 0;
            dataLink.PosY = 0;
            dataLink.RowNum = 1;
            dataLink.SelectorViewID = 0;
            dataLink.RuntimeInfo = null;
            dataLink.FormMaked = true;
            // Reserves the next DATALINK sequence value now, so every call consumes a value even
            // if the object is never inserted.
            dataLink.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.DATALINK);

            return dataLink;
        }

        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            return m_DataLinkDAO.QueryDataLinkDefine(dataLinkId);
        }

        public int InsertDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            // CheckAndComplete runs before the DAO call so the stored record already holds the
            // completed values. The returned int is whatever the DAO's insert returns.
            dataLinkDefine.CheckAndComplete();
            return m_DataLinkDAO.InsertDataLinkDefine(dataLinkDefine);
        }

        public void UpdateDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            // The same check-and-complete step as insert, so a record updated here goes through
            // the same normalization as a new one.
            dataLinkDefine.CheckAndComplete();
            m_DataLinkDAO.UpdateDataLinkDefine(dataLinkDefine);
        }

        public void DeleteDataLinkDefine(int dataLinkId)
        {
            m_DataLinkDAO.DeleteDataLinkDefine(dataLinkId);
        }

        public void DeleteDataLinkByRegionId(int dataRegionId)
        {
            m_DataLinkDAO.DeleteDataLinkByRegionId(dataRegionId);
        }

        public List<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            return m_DataLinkDAO.GetAllLinksInForm(formId);
        }

        //根据一组表单(例如，报表有多个sheet)，得到该组所有的枚举类型列表
        public List<CaltaFen.ROL.Definitions.Common.EnumSetObject> GetAllEnumsInForms(List<FormDefine> forms)
        {
            return m_DataLinkDAO.GetAllEnumsInForms(forms);
        }

        public List<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            return m_DataLinkDAO.GetAllLinksInRegion(dataRegionId);
        }

        /// <summary>
        /// Calls FixProperties on each element and then InsertDataLinkDefine, so FixProperties
        /// always runs before CheckAndComplete. The returned IDs follow array order, one per
        /// element. Each element is inserted by its own call, and the loop has no transaction of
        /// its own.
        /// </summary>
        public List<int> InsertDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            List<int> dataLinkIdList = new List<int>();
            for (int i = 0; i < dataLinkDefines.Length; i++)
            {
                DataLinkDefine dataLinkDefine = dataLinkDefines[i];
                dataLinkDefine.FixProperties();
                dataLinkIdList.Add(InsertDataLinkDefine(dataLinkDefine));
            }
            return dataLinkIdList;
        }

        /// <summary>
        /// Mirrors InsertDataLinkDefines: FixProperties, then the single-item update, element by
        /// element in array order.
        /// </summary>
        public void UpdateDataLinkDefines(DataLinkDefine[] dataLinkDefines)
        {
            for (int i = 0; i < dataLinkDefines.Length; i++)
            {
                DataLinkDefine dataLinkDefine = dataLinkDefines[i];
                dataLinkDefine.FixProperties();
                UpdateDataLinkDefine(dataLinkDefine);
            }
        }

        /// <summary>
        /// Deletes each ID with a separate DAO call. An empty array does nothing.
        /// </summary>
        public void DeleteDataLinkDefines(int[] dataLinkIds)
        {
            for (int i = 0; i < dataLinkIds.Length; i++)
            {
                DeleteDataLinkDefine(dataLinkIds[i]);
            }
        }

        /// <summary>
        /// Each object draws its own sequence value from CreateDataLinkDefine, so count 3 consumes
        /// three DATALINK IDs. A count of zero or less returns an empty list.
        /// </summary>
        public List<DataLinkDefine> CreateDataLinkDefines(int count)
        {
            List<DataLinkDefine> dataLinkList = new List<DataLinkDefine>();
            for (int i = 0; i < count; i++)
            {
                dataLinkList.Add(CreateDataLinkDefine());
            }
            return dataLinkList;
        }

        public void DeleteDataLinkDefinesByFieldId(int fieldid)
        {
            m_DataLinkDAO.DeleteAllDataLinkDefineByFieldId(fieldid);
        }

        /// <summary>
        /// Applies the per-field delete to each ID in turn. A field that appears twice in the array
        /// is simply deleted twice.
        /// </summary>
        public void DeleteDataLinkDefinesByFieldIds(int[] fieldids)
        {
            foreach (int id in fieldids)
            {
                DeleteDataLinkDefinesByFieldId(id);
            }
        }

        public List<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            return m_DataLinkDAO.GetAllFieldsByLinksInRegion(dataRegionId);
        }

        /// <summary>
        /// Returns the tables behind a region. A region with a positive SingleTableID yields just
        /// that one table. Otherwise the tables are collected from the fields bound by the region's
        /// links, in first-seen order and without repeats. Example: fields owned by tables 4, 9, 4
        /// give [table 4, table 9].
        /// </summary>
        public List<TableDefine> GetAllTableDefineInRegion(int dataRegionId)
        {
            List<TableDefine> regionTables = new List<TableDefine>();

            DataRegionDefine region = this.QueryDataRegionDefine(dataRegionId);
            // A SingleTableID of zero or below means the region is not tied to one table, so the
            // owner tables are derived from its links instead.
            if (region.SingleTableID > 0)
            {
                regionTables.Add(DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryTableDefine(region.SingleTableID));
            }
            else
            {
                // Used only as a set of table IDs already added, so each table is queried from the
                // data-definition controller once.
                Dictionary<int, int> tableIdDic = new Dictionary<int, int>();
                List<FieldDefine> fields = m_DataLinkDAO.GetAllFieldsByLinksInRegion(region.ID);
                foreach (FieldDefine field in fields)
                {
                    if (!tableIdDic.ContainsKey(field.OwnerTableID))
                    {
                        regionTables.Add(DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryTableDefine(field.OwnerTableID));
                        tableIdDic.Add(field.OwnerTableID, field.OwnerTableID);
                    }
                }
            }
            return regionTables;
        }

        /// <summary>
        /// Loads every link in the form and scans for an exact PosX/PosY match. It returns the
        /// first match in DAO order, or null when no link sits at that position.
        /// </summary>
        public DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY)
        {
            List<DataLinkDefine> dataLinkList = GetAllLinksInForm(formId);
            foreach (DataLinkDefine dataLink in dataLinkList)
            {
                if (dataLink.PosX == posX && dataLink.PosY == posY)
                {
                    return dataLink;
                }
            }
            return null;
        }

        public List<DataLinkDefine> GetRefrencedDataLinkByField(FieldDefine field)
        {
            return m_DataLinkDAO.GetRefrencedDataLinkByField(field);
        }
        #endregion

        #region DataRegion
        /// <summary>
        /// Builds an unsaved fixed region flagged FullDeleteByForm, with its ID reserved from the
        /// DATAREGION sequence.
        /// </summary>
        public DataRegionDefine CreateDataRegionDefine()
        {
            DataRegionDefine dataRegion = new DataRegionDefine();
            dataRegion.RegionKind = DataRegionKind.FixRegion;
            dataRegion.FullDeleteByForm = true;
            dataRegion.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.DATAREGION);

            return dataRegion;
        }

        public int InsertDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            dataRegionDefine.CheckAndComplete();
            return m_DataRegionDAO.InsertDataRegionDefine(dataRegionDefine);
        }

        public void UpdateDataRegionDefine(DataRegionDefine dataRegionDefine)
        {
            dataRegionDefine.CheckAndComplete();
            m_DataRegionDAO.UpdateDataRegionDefine(dataRegionDefine);
        }

        /// <summary>
        /// The region row is deleted before its links. The links go only when delLinkedEntities is
        /// true; with false, any links that point at the region are left in place. The catch
        /// rethrows with throw;, which keeps the original stack trace.
        /// </summary>
        public void DeleteDataRegionDefine(int dataRegionId, bool delLinkedEntities)
        {
            try
            {
                m_DataRegionDAO.DeleteDataRegionDefine(dataRegionId);

                if (delLinkedEntities)
                {
                    m_DataLinkDAO.DeleteDataLinkByRegionId(dataRegionId);
                }
            }
            catch
            {
                throw;
            }
        }

        public DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
            return m_DataRegionDAO.QueryDataRegionDefine(dataRegionId);
        }

        public List<DataRegionDefine> GetAllRegionsInForm(int formId)
        {
            return m_DataRegionDAO.GetAllRegionsInForm(formId);
        }

        /// <summary>
        /// Unlike the link batch, no FixProperties step runs here; each region goes straight to
        /// InsertDataRegionDefine, so only CheckAndComplete is applied. IDs are returned in array
        /// order.
        /// </summary>
        public List<int> InsertDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            List<int> dataRegionIdList = new List<int>();
            for (int i = 0; i < dataRegionDefines.Length; i++)
            {
                dataRegionIdList.Add(InsertDataRegionDefine(dataRegionDefines[i]));
            }
            return dataRegionIdList;
        }

        public void UpdateDataRegionDefines(DataRegionDefine[] dataRegionDefines)
        {
            for (int i = 0; i < dataRegionDefines.Length; i++)
            {
                UpdateDataRegionDefine(dataRegionDefines[i]);
            }
        }

        /// <summary>
        /// The same delLinkedEntities flag applies to every region in the array.
        /// </summary>
        public void DeleteDataRegionDefines(int[] dataRegionIds, bool delLinkedEntities)
        {
            for (int i = 0; i < dataRegionIds.Length; i++)
            {
                DeleteDataRegionDefine(dataRegionIds[i], delLinkedEntities);
            }
        }

        /// <summary>
        /// Each region draws its own DATAREGION sequence value; a count of zero or less returns an
        /// empty list.
        /// </summary>
        public List<DataRegionDefine> CreateDataRegionDefines(int count)
        {
            List<DataRegionDefine> dataRegionList = new List<DataRegionDefine>();
            for (int i = 0; i < count; i++)
            {
                dataRegionList.Add(CreateDataRegionDefine());
            }
            return dataRegionList;
        }

        public List<DataRegionDefine> GetDataRegionsBySingleTableID(int tableID)
        {
            return m_DataRegionDAO.GetDataRegionsBySingleTableID(tableID);
        }

        #endregion

        #region Form

        /// <summary>
        /// Builds an unsaved Window-type form whose ID is reserved from the FORM sequence.
        /// </summary>
        public FormDefine CreateFormDefine()
        {
            FormDefine form = new FormDefine();
            form.FormType = FormType.Window;
            form.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.FORM);
            return form;
        }

        /// <summary>
        /// CheckAndComplete runs first, so the uniqueness check sees the completed Code and TaskId.
        /// CheckFormUnique throws DefinitionCheckException when another form in the same task has
        /// the same code. A stored form with the same ID as this one does not count as a clash.
        /// </summary>
        public int InsertFormDefine(FormDefine formDefine)
        {
            formDefine.CheckAndComplete();

            CheckFormUnique(formDefine.TaskId, formDefine);

            return m_FormDAO.InsertFormDefine(formDefine);
        }

        /// <summary>
        /// The form is inserted before AddFormToGroup checks that the form and group exist. If the
        /// group is missing, the exception is thrown with the form already stored and not linked to
        /// any group.
        /// </summary>
        public int AddNewFormDefine(FormDefine formDefine, int ownerFormGroupId)
        {
            int newFormId = this.InsertFormDefine(formDefine);
            this.AddFormToGroup(newFormId, ownerFormGroupId);
            return newFormId;
        }

        public void UpdateFormDefine(FormDefine formDefine)
        {
            // Updating goes through the same code-in-task uniqueness check as insert. Since a
            // match with the same ID is allowed, a form keeps its own code without error.
            formDefine.CheckAndComplete();

            CheckFormUnique(formDefine.TaskId, formDefine);

            m_FormDAO.UpdateFormDefine(formDefine);
        }

        /// <summary>
        /// Both the design and runtime records are read before the design record is updated. So the
        /// comparison uses the design UpdateTime from before this save. If the runtime record
        /// exists and that earlier design time is not later than the runtime time, the runtime
        /// record is written back as loaded through the runtime DAO. Example: old design time T1
        /// and runtime time T2 with T1 &lt;= T2 re-saves the runtime record. With T1 &gt; T2 the
        /// runtime record is not written.
        /// </summary>
        public void UpdateFormDefineLabels(FormDefine formDefine, bool updateRuntimeFormTimeStamp)
        {
            if (updateRuntimeFormTimeStamp)
            {
                // A separate runtime DAO is created for this call; the m_FormDAO field only
                // reaches the design tables.
                IFormDAO runtimeFormDAO = new FormDAO(ParamType.Runtime);

                FormDefine designFormDef = m_FormDAO.QueryFormById(formDefine.ID);
                FormDefine runtimeFormDef = runtimeFormDAO.QueryFormById(formDefine.ID);
                this.UpdateFormDefine(formDefine);
                if (runtimeFormDef != null)
                {
                    if (designFormDef.UpdateTime.CompareTo(runtimeFormDef.UpdateTime) <= 0)
                    {
                        runtimeFormDAO.UpdateFormDefine(runtimeFormDef);
                    }
                }
            }
            else
            {
                this.UpdateFormDefine(formDefine);
            }
        }

        /// <summary>
        /// With delLinkedEntities true, links, regions and group memberships are cleared before the
        /// form row itself. Any exception is handed to Context.MarkException and not rethrown, so
        /// the caller sees a normal return. Steps already done before the failure stay done.
        /// </summary>
        public void DeleteFormDefine(int formId, bool delLinkedEntities)
        {
            try
            {
                if (delLinkedEntities)
                {
                    //删除该表单上的所有数据链接
                    m_DataLinkDAO.DeleteAllDataLinkDefineByForm(formId);

                    //删除该表单上的所有数据区域
                    m_DataRegionDAO.DeleteAllDataRegionDefineByForm(formId);

                    //从表单分组上移除表单
                    m_FormGroupLinkDAO.RemoveWholeFormFromGroup(formId);
                }

                m_FormDAO.DeleteFormDefine(formId);
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
        }

        /// <summary>
        /// The same cascade as DeleteFormDefine, scoped to every form of a task. Failures are
        /// likewise marked on the context instead of thrown.
        /// </summary>
        public void DeleteFromDefineByTask(int taskId, bool delLinkedEntities)
        {
            try
            {
                if (delLinkedEntities)
                {
                    //删除该表单上的所有数据链接
                    m_DataLinkDAO.DeleteAllDataLinkDefineByTask(taskId);

                    //删除该表单上的所有数据区域
                    m_DataRegionDAO.DeleteAllDataRegionDefineByTask(taskId);

                    //从表单分组上移除表单
                    m_FormGroupLinkDAO.RemoveAllFormGroupLinkByTask(taskId);
                }

                m_FormDAO.DeleteFormDefineByTask(taskId);
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
        }

        public void DeleteAllFromDefines()
        {
            m_FormDAO.DeleteAllFormDefines();
        }

        public FormDefine QueryFormById(int formId)
        {
            return m_FormDAO.QueryFormById(formId);
        }

        public FormDefine QueryRuntimeFormDefineById(int formId)
        {
            // Reads from the runtime tables through a DAO created for this call only; returns the
            // DAO's result, including null when the DAO finds nothing.
            IFormDAO runtimeFormDAO = new FormDAO(ParamType.Runtime);
            return runtimeFormDAO.QueryFormById(formId);
        }

        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {
            // The code is upper-cased before the lookup.
            // QueryFormDefineByCodeInTaskWithoutBinaryData and CheckFormUnique pass the code
            // unchanged.
            return m_FormDAO.QueryFormByCodeInTask(formDefineCode.ToUpper(), taskId);
        }

        public List<FormDefine> QueryFormsByCode(string formDefineCode)
        {
            // Also upper-cases the code, and returns every form with that code across all tasks.
            return m_FormDAO.QueryFormByCode(formDefineCode.ToUpper());
        }

        public List<FormDefine> QueryAllFormDefines()
        {
            return m_FormDAO.GetAllFormDefines();
        }

        public List<FormDefine> GetAllFormDefinesExceptBinaryData()
        {
            return m_FormDAO.GetAllFormDefinesExceptBinaryData();
        }

        /// <summary>
        /// Collects forms by walking each root group of the task recursively and keeping the first
        /// occurrence of each form ID. Example: form 7 reachable from two root groups appears once.
        /// A form of the task that belongs to no group reachable from a root group is not returned.
        /// </summary>
        public List<FormDefine> QueryAllFormDefinesByTask(int taskId)
        {
            List<FormGroup> groups = this.QueryRootGroupsByTask(taskId);

            Dictionary<int, FormDefine> dic = new Dictionary<int, FormDefine>();
            foreach (FormGroup group in groups)
            {
                List<FormDefine> forms = GetAllFormsInGroup(group.ID, true);
                foreach (FormDefine frm in forms)
                {
                    if (!dic.ContainsKey(frm.ID))
                    {
                        dic.Add(frm.ID, frm);
                    }
                }
            }

            List<FormDefine> list = new List<FormDefine>();
            list.AddRange(dic.Values);

            return list;
        }

        /// <summary>
        /// Both forms must exist, or DefinitionCheckException is raised. Like any other failure
        /// here, it goes to Context.MarkException and is not thrown to the caller.
        /// </summary>
        public void ExchangeForm(int formId1, int formId2)
        {
            try
            {
                CheckFormExitById(formId1);
                CheckFormExitById(formId2);

                m_FormDAO.ExchangeForm(formId1, formId2);
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
        }

        /// <summary>
        /// Deep-copies a form into a group in this order: the form, then each of its regions, then
        /// each region's links. Each child is re-pointed at the ID just returned by the parent's
        /// insert. Because InsertFormDefine checks code uniqueness within the task, formCode must
        /// differ from the codes already used there. Failures are marked on the context; any
        /// records inserted before a failure are not removed by this method.
        /// </summary>
        public void CopyFormDefineToGroup(int groupId, int formId, string formCode)
        {
            try
            {
                FormDefine srcForm = m_FormDAO.QueryFormById(formId);
                FormDefine newForm = new FormDefine();
                newForm.CopyFrom(srcForm);
                // Resetting ID to 0 means the copy's identity comes from the insert's return
                // value. It also keeps CheckFormUnique from treating the copy as the source form.
                newForm.ID = 0;
                newForm.Code = formCode;

                int newFormId = this.InsertFormDefine(newForm);
                this.AddFormToGroup(newFormId, groupId);

                List<DataRegionDefine> srcRegions = m_DataRegionDAO.GetAllRegionsInForm(formId);
                foreach (DataRegionDefine srcRegion in srcRegions)
                {
                    DataRegionDefine newRegion = new DataRegionDefine();
                    newRegion.CopyFrom(srcRegion);
                    newRegion.ID = 0;
                    newRegion.FormID = newFormId;

                    // The new region ID is captured so each copied link below points at the copy
                    // rather than the source region.
                    int newRegionId = this.InsertDataRegionDefine(newRegion);
                    List<DataLinkDefine> srcLinks = m_DataLinkDAO.GetAllLinksInRegion(srcRegion.ID);
                    foreach (DataLinkDefine srcLink in srcLinks)
                    {
                        DataLinkDefine newLink = new DataLinkDefine();
                        newLink.CopyFrom(srcLink);
                        newLink.ID = 0;
                        newLink.DataRegionID = newRegionId;

                        this.InsertDataLinkDefine(newLink);
                    }

                }
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
        }

        public void SetReportDataToForm(int formId, string reportData)
        {
            m_FormDAO.SetReportDataToForm(formId, reportData);
        }

        public string GetReportDataFromForm(int formId)
        {
            // The setter takes a string, but the DAO returns bytes, which are decoded with
            // Encoding.Default. Round-tripping therefore depends on the DAO storing the string in
            // the same encoding.
            return System.Text.Encoding.Default.GetString(m_FormDAO.GetReportDataFromForm(formId));
        }

        public void SetExcelDataToForm(int formId, string excelData)
        {
            m_FormDAO.SetExcelDataToForm(formId, excelData);
        }

        public string GetExcelDataFromForm(int formId)
        {
            // Excel data uses the same byte-to-string decode with Encoding.Default as the report
            // data.
            return System.Text.Encoding.Default.GetString(m_FormDAO.GetExcelDataFromForm(formId));
        }

        public void SetTextDataToForm(int formId, string textData)
        {
            m_FormDAO.SetTextDataToForm(formId, textData);
        }

        public string GetTextDataFromForm(int formId)
        {
            // Text data comes back from the DAO already as a string, so no decode step is needed
            // here.
            return m_FormDAO.GetTextDataFromForm(formId);
        }

        public List<FormDefine> GetAllFormDefinesWithoutBinaryData()
        {
            return m_FormDAO.GetAllFormDefinesExceptBinaryData();
        }

        public List<FormDefine> GetAllFormDefinesInTaskWithoutBinaryData(int taskId)
        {
            return m_FormDAO.GetAllFormDefineInTaskWithoutBinaryData(taskId);
        }

        public List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId)
        {
            return m_FormGroupLinkDAO.GetFormsInGroupWithoutBinaryData(formGroupId, true);
        }

        public FormDefine QueryFormDefineByCodeInTaskWithoutBinaryData(int taskId, string formDefineCode)
        {
            // The code is passed as given, without upper-casing. The null check returns before the
            // payload fields are touched.
            FormDefine form = m_FormDAO.QueryFormByCodeInTask(formDefineCode, taskId);
            if (form == null)
            {
                return form;
            }
            
            // Clears the three payload fields on the returned object after it is loaded, so the
            // full record is still read from the DAO first.
            form.XlsData = null;
            form.BinaryData = null;
            form.TextData = null;
            return form;
        }
        /// <summary>
        /// Loads every form without binary data and keeps those whose Code equals the argument
        /// exactly, so the match is case-sensitive and spans all tasks.
        /// </summary>
        public List<FormDefine> QueryFormDefineByCodeWithoutBinaryData(string formDefineCode)
        {
            List<FormDefine> result = new List<FormDefine>();
            List<FormDefine> forms = m_FormDAO.GetAllFormDefinesExceptBinaryData();
            foreach (FormDefine form in forms)
            {
                if (form.Code.Equals(formDefineCode))
                {
                    result.Add(form);
                }
            }
            return result;
        }

        public FormDefine QueryFormDefineByIdWithoutBinaryData(int formId)
        {
            // Same pattern as the code lookup: the full record is loaded, then XlsData, BinaryData
            // and TextData are set to null before returning.
            FormDefine form = m_FormDAO.QueryFormById(formId);
            if (form == null)
            {
                return form;
            }

            form.XlsData = null;
            form.BinaryData = null;
            form.TextData = null;
            return form;
        }

        public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId)
        {
            return m_FormDAO.GetFormByField(fieldDefines, taskId);
        }

        #endregion

        #region FormGroup

        /// <summary>
        /// Builds an unsaved root group, ParentID 0, with its ID reserved from the FORMGROUP
        /// sequence.
        /// </summary>
        public FormGroup CreateFormGroup()
        {
            FormGroup formGroup = new FormGroup();
            formGroup.Description = null;
            formGroup.ParentID = 0;
            formGroup.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.FORMGROUP);

            return formGroup;
        }

        public int InsertFormGroup(FormGroup formGroup)
        {
            formGroup.CheckAndComplete();
            return m_FormGroupDAO.InsertFormGroup(formGroup);
        }

        public void UpdateFormGroup(FormGroup formGroup)
        {
            formGroup.CheckAndComplete();
            m_FormGroupDAO.UpdateFormGroup(formGroup);
        }

        public void DeleteFormGroup(int formGroupId)
        {
            try
            {
                // Group links are removed before the group row. A failure at either step is marked
                // on the context rather than thrown.
                this.RemoveWholeGroupFromGroup(formGroupId);
                m_FormGroupDAO.DeleteFormGroup(formGroupId);
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
        }

        public void DeleteFormGroupByTask(int taskId)
        {
            try
            {
                // Groups are deleted before their links here, the opposite order to
                // DeleteFormGroup. Failures are marked on the context.
                m_FormGroupDAO.DeleteFormGroupByTask(taskId);
                m_FormGroupLinkDAO.RemoveAllFormGroupLinkByTask(taskId);
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
        }

        public void DeleteAllFormGroups()
        {
            try
            {
                // Clears all group rows and then all group links, with failures marked on the
                // context rather than thrown.
                m_FormGroupDAO.DeleteAllFormGroup();
                m_FormGroupLinkDAO.RemoveAllFormGroupLinks();
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }

        }

        public FormGroup QueryFormGroup(int formGroupId)
        {
            return m_FormGroupDAO.QueryFormGroup(formGroupId);
        }

        public List<FormGroup> QueryFormGroupByTitleInTask(int taskId, string formGroupTitle)
        {
            // A null or empty title returns an empty list without querying the DAO.
            if (string.IsNullOrEmpty(formGroupTitle))
            {
                return new List<FormGroup>();
            }
            return m_FormGroupDAO.QueryFormGroupByTitleInTask(formGroupTitle, taskId);
        }

        public List<FormGroup> QueryFormGroupsByTitle(string formGroupTitle)
        {
            // Same empty-title rule as the in-task query, but the title is matched across all
            // tasks.
            if (string.IsNullOrEmpty(formGroupTitle))
            {
                return new List<FormGroup>();
            }
            return m_FormGroupDAO.QueryFormGroupByTitle(formGroupTitle);
        }

        public List<FormGroup> QueryRootGroupsByTask(int taskId)
        {
            return m_FormGroupDAO.GetRootFormGroupsInTask(taskId);
        }

        public List<FormGroup> QueryRootGroups()
        {
            return m_FormGroupDAO.GetRootFormGroups();
        }

        public List<FormGroup> GetFormGroupsByFormId(int formId)
        {
            return m_FormGroupLinkDAO.GetGroupsByFormId(formId);
        }

        public List<FormGroup> GetChildFormGroups(int formGroupId)
        {
            return m_FormGroupDAO.GetChildFormGroups(formGroupId);
        }

        public void AddFormToGroup(int formId, int formGroupId)
        {
            // Both existence checks throw DefinitionCheckException before any link is written.
            this.CheckFormExitById(formId);
            this.CheckGroupExitById(formGroupId);
            m_FormGroupLinkDAO.AddFormToGroup(formId, formGroupId);
        }

        /// <summary>
        /// A formId of 0 is treated as nothing to remove. A formGroupId of 0 removes the form from
        /// every group rather than from one specific group.
        /// </summary>
        public void RemoveFormFromGroup(int formId, int formGroupId)
        {
            if (formId == 0)
            {
                return;
            }

            if (formGroupId == 0)
            {
                m_FormGroupLinkDAO.RemoveWholeFormFromGroup(formId);
            }
            else
            {
                m_FormGroupLinkDAO.RemoveFormFromGroup(formId, formGroupId);
            }
        }

        public void RemoveWholeFormFromGroup(int formId)
        {
            m_FormGroupLinkDAO.RemoveWholeFormFromGroup(formId);
        }

        public void RemoveWholeGroupFromGroup(int formGroupId)
        {
            m_FormGroupLinkDAO.RemoveWholeGroupFromGroup(formGroupId);
        }

        /// <summary>
        /// isRecursion is passed straight to the DAO; QueryAllFormDefinesByTask calls this with
        /// true.
        /// </summary>
        public List<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            return m_FormGroupLinkDAO.GetFormsInGroup(formGroupId, isRecursion);
        }

        public List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId, bool isRecursion)
        {
            List<FormDefine> list = m_FormGroupLinkDAO.GetFormsInGroupWithoutBinaryData(formGroupId, isRecursion);

            return list;
        }

        public void ExchangeFormGroup(int groupId1, int groupId2)
        {
            try
            {
                // Both groups must exist; any failure, including a failed check, is marked on the
                // context and not thrown.
                CheckGroupExitById(groupId1);
                CheckGroupExitById(groupId2);

                m_FormGroupDAO.ExchangeFormGroup(groupId1, groupId2);
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
        }

        public List<GroupDefine> GetAllFormGroupLink()
        {
            return m_FormGroupLinkDAO.GetAllFormGroupLink();
        }

        public List<FormGroup> GetAllFormGroups()
        {
            return m_FormGroupDAO.GetAllFormGroups();
        }

        #endregion

        #region Task
        /// <summary>
        /// Builds an unsaved task with its ID reserved from the TASK sequence, default run options
        /// and form-and-link submit checking.
        /// </summary>
        public TaskDefine CreateTaskDefine()
        {
            return new TaskDefine()
            {
                ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.TASK),
                RunOptions = TaskRunOptions.DefaultRunOptions1,
                SubmitCheckLevel = TaskSubmitCheckLevel.CheckFormAndLink
            };
        }
        /// <summary>
        /// 新增任务
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <returns></returns>
        public int InsertTaskDefine(TaskDefine taskDefine)
        {
            // Rejects a task whose TaskSign or TaskFileFix is already used by any stored task,
            // throwing TaskInsertException before anything is added. TaskSign is looked up as
            // given, while QueryTaskDefineByCode upper-cases its argument.
            if (m_TaskDAO.GetTaskByCode(taskDefine.TaskSign) != null)
            {
                throw new TaskInsertException(ResourceRefConst.taskInsertExceptionIdExist);
            }

            if (m_TaskDAO.GetTaskByFilefix(taskDefine.TaskFileFix) != null)
            {
                throw new TaskInsertException("文件标识前缀重复");
            }

            int taskId = m_TaskDAO.AddTask(taskDefine);
            return taskId;
        }

        public void UpdateTaskDefine(TaskDefine taskDefine)
        {
            UpdateTaskDefine(taskDefine, false);
        }

        /// <summary>
        /// 更新时，是否连带统计参数组的名称更新
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <param name="updateRelatedParam"></param>
        public void UpdateTaskDefine(TaskDefine taskDefine, bool updateRelatedParam)
        {
            if (updateRelatedParam)
            {
                throw new NotImplementedException("Please implement method in business logic layer");
            }
            else
            {
                // A match on TaskSign or TaskFileFix is only a conflict when it belongs to another
                // task. Example: task 5 saved with its own sign passes; a sign owned by task 8
                // throws TaskInsertException.
                TaskDefine existitedTask = m_TaskDAO.GetTaskByCode(taskDefine.TaskSign);
                if (existitedTask != null && existitedTask.ID != taskDefine.ID)
                {
                    throw new TaskInsertException(ResourceRefConst.taskInsertExceptionIdExist);
                }

                existitedTask = m_TaskDAO.GetTaskByFilefix(taskDefine.TaskFileFix);
                if (existitedTask != null && existitedTask.ID != taskDefine.ID)
                {
                    throw new TaskInsertException("文件标识前缀重复");
                }

                m_TaskDAO.UpdateTask(taskDefine);
            }
        }

        /// <summary>
        /// 删除时，是否删除统计参数
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="delLinkedEntity"></param>
        public void DeleteTaskDefine(int taskId, bool delLinkedEntity)
        {
            if (delLinkedEntity)
            {
                throw new NotImplementedException();
            }

            // A task ID that is not found returns silently. Only the task record goes to DelTask;
            // this method touches no forms or groups.
            TaskDefine taskDefine = m_TaskDAO.GetTaskByID(taskId);

            if (taskDefine == null)
            {
                return;
            }

            m_TaskDAO.DelTask(taskDefine);
        }

        public TaskDefine QueryTaskDefine(int taskId)
        {
            return m_TaskDAO.GetTaskByID(taskId);
        }

        public TaskDefine QueryTaskDefineByCode(string taskCode)
        {
            // The code is upper-cased before lookup, unlike the TaskSign lookups used by insert
            // and update.
            return m_TaskDAO.GetTaskByCode(taskCode.ToUpper());
        }

        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            return m_TaskDAO.GetTaskByFilefix(filefix);
        }

        public List<TaskDefine> GetAllTaskDefines()
        {
            return m_TaskDAO.GetAllTasks();
        }

        #endregion

        #region TaskExpand

        public List<TaskExpandDefine> GetAllTaskExpandDefines()
        {
            // The task extension methods pass straight through to the DAO and return its results,
            // including the bool success flags from add, delete and update.
            return m_TaskExpandDefineDAO.GetAllTaskExpandDefines();
        }

        public TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId)
        {
            return m_TaskExpandDefineDAO.QueryTaskExpandDefineByTaskId(taskId);
        }

        public bool AddTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            return m_TaskExpandDefineDAO.AddTaskExpandDefine(taskExpandDefine);
        }

        public bool DelTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            return m_TaskExpandDefineDAO.DelTaskExpandDefine(taskExpandDefine);
        }

        public bool DelTaskExpandDefineByTaskId(int taskId)
        {
            return m_TaskExpandDefineDAO.DelTaskExpandDefineByTaskId(taskId);
        }

        public bool UpdateTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            return m_TaskExpandDefineDAO.UpdateTaskExpandDefine(taskExpandDefine);
        }

        #endregion

        #region IDesignTimeViewController Members

        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            // The period duration methods below are direct pass-throughs to m_TaskPeriodDurDAO,
            // with no checks added here.
            return m_TaskPeriodDurDAO.GetAllTaskPeriodDurDefines();
        }

        public List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            return m_TaskPeriodDurDAO.GetAllTaskPeriodDurDefinesByTaskId(taskId);
        }

        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            return m_TaskPeriodDurDAO.GetTaskPeriodDurationDefine(taskId, periodCode);
        }

        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return m_TaskPeriodDurDAO.AddTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            return m_TaskPeriodDurDAO.InsertTaskPeriodDurDefines(taskPeriodDurDefines);
        }

        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return m_TaskPeriodDurDAO.DelTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            return m_TaskPeriodDurDAO.DelTaskPeriodDurDefinesByTaskId(taskId);
        }

        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return m_TaskPeriodDurDAO.UpdateTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        public bool DelTaskPeriodDurDefineByTaskNPeriodCode(int taskID, string periodCode)
        {
            return m_TaskPeriodDurDAO.DelTaskPeriodDurDefineByTaskNPeriodCode(taskID, periodCode);
        }

        #endregion

        #region Check Right
        private void CheckFormRight(FormDefine formDefine)
        {
            return;
        }

        private void CheckGroupRight(FormGroup formGroup)
        {
            // Throws when a group names itself as its parent.
            if (formGroup.ID == formGroup.ParentID)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "表单分组检查错误", "同一表单下的浮动数据区域不能相交，不能嵌套，不能重叠"));
            }
        }

        private void CheckDataRegionRight(DataRegionDefine dataRegion)
        {
            // Throws DefinitionCheckException when CheckFloatRegion finds the region inside, or
            // overlapping a corner of, any float region of the same form.
            if (!this.CheckFloatRegion(dataRegion))
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "数据区域检查错误", "同一表单下的浮动数据区域不能相交，不能嵌套，不能重叠"));
            }
            return;
        }

        private void CheckDataLinkRight(DataLinkDefine dataLink)
        {
            // Runs three checks in order, and the first one that fails throws, so later checks
            // never run. The checks are: float-region bounds, then the fixed-region test, then the
            // col/row clash.
            if (!this.CheckDataLinkInFloatRegion(dataLink))
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "数据链接检查错误", "同一浮动数据域下的数据链接位置范围不能超过数据域"));
            }

            if (!this.CheckDataLinkInFixRegion(dataLink))
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "数据链接检查错误", "固定区域的数据链接不在任何浮动区域内"));
            }

            if (!this.CheckDataLinkPos(dataLink))
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "数据链接检查错误", "数据链接的表单位置不合法"));
            }

            return;
        }

        /// <summary>
        /// 判断给定ID的表单是否存在
        /// </summary>
        /// <param name="formId"></param>
        private void CheckFormExitById(int formId)
        {
            // Turns a false result from FormIsExitById into a DefinitionCheckException.
            if (!FormIsExitById(formId))
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "表单定义检查错误", "表单不存在"));
            }
        }

        /// <summary>
        /// 判断给定ID的分组是否存在
        /// </summary>
        /// <param name="groupId"></param>
        private void CheckGroupExitById(int groupId)
        {
            // Turns a false result from GroupIsExitById into a DefinitionCheckException.
            if (!GroupIsExitById(groupId))
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "表单分组检查错误", "表单分组不存在"));
            }
        }

        /// <summary>
        /// 给定的表单ID，判断是否重复
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private bool FormIsExitById(int formId)
        {
            // Exists when the design DAO returns a non-null form for the ID.
            FormDefine formDefine = m_FormDAO.QueryFormById(formId);
            return formDefine != null;
        }

        /// <summary>
        /// 给定的表单编号，判断是否重复
        /// </summary>
        /// <param name="formCode"></param>
        /// <returns></returns>
        private bool FormIsExitByCode(int taskId, string formCode)
        {
            // The code is passed without upper-casing, and the lookup is limited to the given
            // task.
            FormDefine formDefine = m_FormDAO.QueryFormByCodeInTask(formCode, taskId);
            return formDefine != null;
        }

        /// <summary>
        /// 给定的表单组ID，判断是否重复
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        private bool GroupIsExitById(int groupId)
        {
            // Exists when the design DAO returns a non-null group for the ID.
            FormGroup groupDefine = m_FormGroupDAO.QueryFormGroup(groupId);
            return groupDefine != null;
        }

        /// <summary>
        /// 浮动数据区域叠加检查
        /// </summary>
        /// <returns>false:重叠 true:互不重叠</returns>
        private bool CheckFloatRegion(DataRegionDefine dataRegionOrigin)
        {
            // Compares the region with every float region in its form, using Top >= Bottom and
            // Right >= Left. It first tests whether the float region fully contains it, bounds
            // inclusive. Then it tests whether any of the region's corners lies strictly inside.
            // Example: float L2 R10 B1 T20 vs origin L5 R15 B3 T8 has no containment, since 10 <
            // 15. But corner (5,8) gives 2<5<10 and 1<8<20, so the result is false.
            List<DataRegionDefine> dataRegionDefines = m_DataRegionDAO.GetAllRegionsInForm(dataRegionOrigin.FormID);
            foreach (DataRegionDefine dataRegion in dataRegionDefines)
            {
                if (dataRegion.RegionKind == DataRegionKind.FloatRegion)
                {
                    if (dataRegion.RegionLeft <= dataRegionOrigin.RegionLeft && dataRegion.RegionRight >= dataRegionOrigin.RegionRight
                        && dataRegion.RegionBottom <= dataRegionOrigin.RegionBottom && dataRegion.RegionTop >= dataRegionOrigin.RegionTop)
                    {
                        return false;
                    }
                    else
                    {
                        // ReturnCompare is strict, so a corner lying exactly on the float region's
                        // edge does not count as overlap. Two regions that only share a border
                        // pass this test.
                        if ((ReturnCompare(dataRegion.RegionLeft, dataRegionOrigin.RegionLeft, dataRegion.RegionRight)	//点1（左下）
                            && ReturnCompare(dataRegion.RegionBottom, dataRegionOrigin.RegionTop, dataRegion.RegionTop))
                            || (ReturnCompare(dataRegion.RegionLeft, dataRegionOrigin.RegionLeft, dataRegion.RegionRight)	//点1（右下）
                            && ReturnCompare(dataRegion.RegionBottom, dataRegionOrigin.RegionBottom, dataRegion.RegionTop))
                            || (ReturnCompare(dataRegion.RegionLeft, dataRegionOrigin.RegionRight, dataRegion.RegionRight)	//点2（右上）
                            && ReturnCompare(dataRegion.RegionBottom, dataRegionOrigin.RegionTop, dataRegion.RegionTop))
                            || (ReturnCompare(dataRegion.RegionLeft, dataRegionOrigin.RegionRight, dataRegion.RegionRight)	//点2（右下）
                            && ReturnCompare(dataRegion.RegionBottom, dataRegionOrigin.RegionBottom, dataRegion.RegionTop)))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 判断传入的表单是否被分组
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public bool IfFormInGroup(int formId)
        {
            // A null list and an empty list both mean the form is in no group.
            List<int> groupIds = m_FormGroupLinkDAO.GetAllGroupIdsByForm(formId);

            if (groupIds == null || groupIds.Count ==0)
            {
                return false;
            }
            return true;
        }

        private bool ReturnCompare(int num1, int num2, int num3)
        {
            // True only when num2 lies strictly between num1 and num3. Example: (2,5,10) is true;
            // (2,2,10) is false.
            return num1 < num2 && num2 < num3;
        }

        /// <summary>
        /// 数据链接是否在浮动数据区域下
        /// </summary>
        /// <returns></returns>
        private bool CheckDataLinkInFloatRegion(DataLinkDefine dataLink)
        {
            // Links in non-float regions pass. For a float region the link's PosX/PosY must lie
            // within its bounds, inclusive on every side.
            DataRegionDefine dataRegion = m_DataRegionDAO.QueryDataRegionDefine(dataLink.DataRegionID);
            if (dataRegion.RegionKind != DataRegionKind.FloatRegion)
                return true;

            if (dataRegion.RegionLeft <= dataLink.PosX && dataRegion.RegionRight >= dataLink.PosX
                && dataRegion.RegionBottom <= dataLink.PosY && dataRegion.RegionTop >= dataLink.PosY)
                return true;

            return false;
        }

        /// <summary>
        /// 数据链接是在固定数据区域下
        /// </summary>
        /// <param name="dataLink"></param>
        /// <returns></returns>
        private bool CheckDataLinkInFixRegion(DataLinkDefine dataLink)
        {
            // Links in float regions pass. Otherwise it fails when the form has any float region
            // and the link's position lies within its own region's bounds, all inclusive.
            DataRegionDefine dataRegion = m_DataRegionDAO.QueryDataRegionDefine(dataLink.DataRegionID);
            if (dataRegion.RegionKind == DataRegionKind.FloatRegion)
                return true;

            List<DataRegionDefine> fixRegion = m_DataRegionDAO.GetAllRegionsInForm(dataRegion.FormID);

            foreach (DataRegionDefine region in fixRegion)
            {
                if (region.RegionKind == DataRegionKind.FloatRegion
                    && dataRegion.RegionLeft <= dataLink.PosX && dataRegion.RegionRight >= dataLink.PosX
                    && dataRegion.RegionBottom <= dataLink.PosY && dataRegion.RegionTop >= dataLink.PosY)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 在数据区域下的数据链接的位置是否合理
        /// </summary>
        /// <param name="dataLink"></param>
        private bool CheckDataLinkPos(DataLinkDefine dataLink)
        {
            // A link with ColNum and RowNum both 0 skips the check. Otherwise any other link in
            // the whole form, not only this region, with the same ColNum and RowNum pair fails it.
            // Example: a 1x1 link against another 1x1 link fails even when their positions differ.
            if (dataLink.ColNum == 0 && dataLink.RowNum == 0)
                return true;

            DataRegionDefine dataRegion = this.QueryDataRegionDefine(dataLink.DataRegionID);
            List<DataLinkDefine> dataLinkList = this.GetAllLinksInForm(dataRegion.FormID);

            foreach (DataLinkDefine link in dataLinkList)
            {
                if (dataLink.ID != link.ID
                    && dataLink.ColNum == link.ColNum && dataLink.RowNum == link.RowNum)
                    return false;
            }

            return true;
        }

        private void CheckFormUnique(int taskId, FormDefine formDefine)
        {
            // The code is passed as given. A match with the same ID as formDefine is allowed,
            // which lets updates keep their code, while any other form with that code in the task
            // throws.
            FormDefine newForm = m_FormDAO.QueryFormByCodeInTask(formDefine.Code, taskId);
            
            if (newForm != null && formDefine.ID != newForm.ID)
            {
                throw new DefinitionCheckException(string.Format("{0}:{1}", "表单定义检查错误", "相同编码的表单已经存在"));
            }
        }
        #endregion

        public List<DataLinkDefine> GetAllLinks()
        {
            // Returns every design-time data link, across all forms.
            return m_DataLinkDAO.GetAllLinks();
        }
    }
}
