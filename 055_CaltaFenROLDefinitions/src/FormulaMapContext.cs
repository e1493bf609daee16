/*
 * Builds, at construction, the list of (current-task field, target-task field) pairs that the
 * formula matcher looks up. It finds the path of linked tasks from the current task to the target
 * task in the task relation table. In each task it picks the formula scheme whose title best
 * matches a configured title and keeps the formulas that reference fields carried over from the
 * previous task. Field pairs taken from those formulas are then chained task by task through fuzzy
 * title matches until they reach a field in the last task. All lookups run inside the constructor,
 * so the list is fixed once the object exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    class FormulaMapContext : IFormulaMapContext
    {
        /// <summary>
        /// Position reference as written in formula expressions: form code, row and column. For
        /// example, form F1, row 3, column 5 gives F1[3,5].
        /// </summary>
        private const string PosFormart = "{0}[{1},{2}]";
        /// <summary>
        /// Table and field-code reference; for example, table T1 and code C1 give T1[C1].
        /// </summary>
        private const string TableFieldFormat = "{0}[{1}]";
        /// <summary>
        /// Each entry is a two-element array: the current task's field at 0 and the matched
        /// target-task field at 1. Null when the constructor got a null task code, never null
        /// otherwise.
        /// </summary>
        public List<FieldDefine[]> FieldMapByFormulaTasks { get; private set; }
        
        private string _curTaskCode;

        private string _targetTaskCode;

        /// <summary>
        /// All fields keyed by form ID and then by field ID. They serve as the candidate pool when
        /// a title is matched inside one form.
        /// </summary>
        private Dictionary<int, Dictionary<int,FieldDefine>> _fieldsByFormID;
        /// <summary>
        /// Current-task fields grouped under an int key; only the values are read, and they are
        /// flattened into one list.
        /// </summary>
        private IDictionary<int, IList<FieldDefine>> _currentFields;

        private ParamType parmType;
        private IDataAssist dataAis;
        private IFieldLinkDAO fdLinkDAO;
        /// <summary>
        /// Falls back to AppUtils.CurrentContext for as long as no context has been assigned.
        /// </summary>
        public IContext RolContext
        {
            get
            {
                if (rolContext != null)
                    return rolContext;
                return AppUtils.CurrentContext;
            }
            set
            {
                rolContext = value;
            }
        }

        private IRunTimeViewController _rtvCtrl;
        private IFormulaDefinitionsController _fmlCtrl;
        private IContext rolContext;

        private string formulaSechemeDes = "上年数";
        private float maxMatchPoint = 0.8f;

        internal FormulaMapContext(string CurTaskCode, string TargetTaskCode, ParamType parmType, 
            Dictionary<int, Dictionary<int, FieldDefine>> fieldsByFormID, IDictionary<int, IList<FieldDefine>> currentFields)
        {
            _currentFields = currentFields;
            _fieldsByFormID = fieldsByFormID;
            this.parmType = parmType;
            // RolContext is still unset at this point, so data access, and later the task link
            // query, use AppUtils.CurrentContext. Assigning RolContext afterwards does not change
            // the pair list.
            this.dataAis = DefaultDataAccessProvider.NewSimpleAccess(this.RolContext);
            this.fdLinkDAO = new FieldLinkDAO(this.parmType);
            this._curTaskCode = CurTaskCode;
            this._targetTaskCode = TargetTaskCode;
            this.formulaSechemeDes = FieldMapServiceLocator.GetFormulaSechemeTitle();
            this.maxMatchPoint = FieldMapServiceLocator.GetTitleMatchSize();
            _rtvCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            _fmlCtrl = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            // Without both task codes, the controllers are still created, but no pairs are built
            // and FieldMapByFormulaTasks stays null.
            if (CurTaskCode == null || TargetTaskCode == null)
                return;
            this.FieldMapByFormulaTasks = this.GetFieldMapingByFormula();
            if(this.FieldMapByFormulaTasks == null)
                this.FieldMapByFormulaTasks = new List<FieldDefine[]>();
        }


        /// <summary>
        /// Chains mappings only when the task path yields at least two per-task entries. For each
        /// field that is the source of a pair in the current task, GetFieldByMapCondtion follows
        /// title matches through to the last task, and pairs with no final match are dropped.
        /// fieldGroupByForm caches form field lists across all of these searches.
        /// </summary>
        private List<FieldDefine[]> GetFieldMapingByFormula()
        {
            Dictionary<int, List<FieldDefine>> fieldGroupByForm = new Dictionary<int, List<FieldDefine>>();
            List<FieldDefine[]> fieldMapLinkTasks = new List<FieldDefine[]>();
            Dictionary<int, List<FieldDefine[]>> fieldMapByTask = BuildFieldMapByFormula1();
            if (fieldMapByTask.Count >= 2)
            {
                // Position 0 holds the current task, because entries were added in path order.
                List<FieldDefine[]> fieldMapInChildTask = fieldMapByTask.Values.ElementAt(0);
                foreach (FieldDefine[] fs in fieldMapInChildTask)
                {
                    FieldDefine curFdd = fs[0];
                    FieldDefine targetField = this.GetFieldByMapCondtion(curFdd, fieldMapByTask, ref fieldGroupByForm, 0);
                    if (targetField != null)
                        fieldMapLinkTasks.Add(new FieldDefine[] { curFdd, targetField });
                }
            }
            return fieldMapLinkTasks;
        }

        /// <summary>
        /// Builds, for each task on the path, every field pair from all formulas of its chosen
        /// scheme, with an empty list for a task that has no scheme. Unlike
        /// BuildFieldMapByFormula1, it does not limit formulas to fields carried over from the
        /// previous task.
        /// </summary>
        private Dictionary<int, List<FieldDefine[]>> BuildFieldMapByFormula()
        {
            //构建不同任务的FormulaScheme
            Dictionary<int, List<FieldDefine[]>> fieldAndFieldMapByTask = new Dictionary<int, List<FieldDefine[]>>();
            LinkedList<TaskDefine> tasks = GetTasksByCurTask2TarTask(_curTaskCode, _targetTaskCode);
            foreach (TaskDefine tsk in tasks)
            {
                FormulaSchemeDefine frmlSchm = GetFetchDataSchemeInTask(tsk.ID);
                if (frmlSchm != null)
                {
                    List<FieldDefine[]> fieldMapping = ExtractFieldMapInScheme(((BaseDefine)frmlSchm).ID, tsk.ID);
                    fieldAndFieldMapByTask[tsk.ID] = fieldMapping;
                }
                else
                {
                    fieldAndFieldMapByTask[tsk.ID] = new List<FieldDefine[]>();
                }
            }
            return fieldAndFieldMapByTask;
        }
        /// <summary>
        /// Loads every formula of the scheme and extracts their pairs through the overload below.
        /// </summary>
        private List<FieldDefine[]> ExtractFieldMapInScheme(int schemeID, int taskID)
        {
            ICollection<FormulaDefine> frmls = _fmlCtrl.GetAllFormulasInScheme(schemeID);
            return this.ExtractFieldMapInScheme(frmls.ToList(), taskID);
        }
        /// <summary>
        /// Collects, in formula order, the pairs that the data access layer extracts from each
        /// formula's expression. A formula that throws during extraction is skipped and contributes
        /// nothing, so one failing expression does not stop the rest. A formula listed twice
        /// contributes its pairs twice.
        /// </summary>
        private List<FieldDefine[]> ExtractFieldMapInScheme(IList<FormulaDefine> formulas,int taskID)
        {
            List<FieldDefine[]> fields = new List<FieldDefine[]>();

            foreach (FormulaDefine formulaDefine in formulas)
            {
                try
                {
                    List<FieldDefine[]> fieldFormulas = this.dataAis.ExtractFieldMapByFormula(formulaDefine.Expression, taskID, "");
                    if (fieldFormulas != null)
                    {
                        foreach (FieldDefine[] fd in fieldFormulas)
                        {
                            fields.Add(fd);
                        }
                    }
                }
                catch (Exception e)
                { }
            }
            return fields;
        }
        /// <summary>
        /// Recursive step at path position i (curTaskIndex), comparing the pairs of task i with
        /// those of task i+1; it needs i to be at most the count minus 2. If task i+1 has pairs,
        /// curFdd's title is matched against their source fields. A match is the answer when i+1 is
        /// the last task; otherwise the search continues from that match at i+1. If task i+1 has no
        /// pairs and is last, the task-i pair whose source is curFdd supplies a field whose form
        /// gives the candidates for a final title match. Any other case yields null.
        /// </summary>
        private FieldDefine GetFieldByMapCondtion(FieldDefine curFdd,
                                                Dictionary<int, List<FieldDefine[]>> fieldMapByTask,
                                                ref Dictionary<int, List<FieldDefine>> fieldGroupByForm, int curTaskIndex)
        {
            FieldDefine destField = null;
            
            List<FieldDefine[]> latestTaskMapPairs = null;
            List<FieldDefine[]> curTaskMapPairs = null;
            int nextTaskIndex = curTaskIndex;
            // With three tasks (count 3), the call at 0 compares tasks 0 and 1. A match recurses
            // to 1, which compares tasks 1 and 2 and is the last step, since 1 equals 3 minus 2.
            if (nextTaskIndex <= fieldMapByTask.Count - 2)
            {
                latestTaskMapPairs = fieldMapByTask.Values.ElementAt(nextTaskIndex);
                curTaskMapPairs = fieldMapByTask.Values.ElementAt(nextTaskIndex + 1);
                if (latestTaskMapPairs.Count > 0 && curTaskMapPairs.Count > 0)
                {
                    List<FieldDefine> curTaskSrcFlds = new List<FieldDefine>();

                    foreach (FieldDefine[] item in curTaskMapPairs)
                    {
                        curTaskSrcFlds.Add(item[0]);
                    }
                    FieldDefine fd = FieldMapingHelper.GetMaxMatchStr(curFdd.Title, curTaskSrcFlds, true, this.maxMatchPoint);
                    if (fd != null)
                    {
                        if (nextTaskIndex == fieldMapByTask.Count - 2)
                        {
                            return destField = fd;
                        }
                        //增加nextTaskIndex的值
                        nextTaskIndex++;
                        return destField = this.GetFieldByMapCondtion(fd, fieldMapByTask, ref fieldGroupByForm, nextTaskIndex);
                    }
                }
                else if (latestTaskMapPairs.Count > 0 && curTaskMapPairs.Count == 0)
                {
                    if (nextTaskIndex == fieldMapByTask.Count - 2)
                    {
                        foreach (FieldDefine[] fds in latestTaskMapPairs)
                        {
                            FieldDefine latestFld = fds[0];
                            if (latestFld.ID == curFdd.ID)
                            {
                                FieldDefine curFld = fds[1];
                                FormDefine form = fdLinkDAO.GetFormByFieldAndTask(curFld, -1);
                                // A field with no form, or a form that yields no title match, ends
                                // the scan of the remaining pairs and the method returns null.
                                if (form == null)
                                    break;
                                List<FieldDefine> flds = null;
                                // A form's field list is cached on first use, and only when the
                                // form is present in _fieldsByFormID. A form missing from it
                                // leaves flds null, and the scan moves on to the next pair.
                                if (!fieldGroupByForm.TryGetValue(form.ID, out flds))
                                {
                                    Dictionary<int, FieldDefine> fds1 = null;
                                    if (_fieldsByFormID.TryGetValue(form.ID, out fds1))
                                    {
                                        flds = fds1.Values.ToList<FieldDefine>();
                                        fieldGroupByForm[form.ID] = flds;
                                    }
                                }
                                if (flds != null)
                                {
                                    FieldDefine maxMatcheDefine = FieldMapingHelper.GetMaxMatchStr(curFdd.Title, flds, true, this.maxMatchPoint);
                                    if (maxMatcheDefine == null)
                                        break;
                                    return destField = maxMatcheDefine;
                                }
                            }
                        }

                    }
                }
            }
            return destField;
        }
        /// <summary>
        /// Builds the per-task pair lists along the path, each keyed by task ID and added in path
        /// order. The current task keeps only formulas that reference its own fields. Each later
        /// task keeps formulas that reference fields carried over from the previous task's pairs;
        /// these are found by matching each pair's source title inside the form that holds the
        /// pair's target field in this task. A task without a chosen scheme gets an empty list, and
        /// an empty list makes every later list empty too.
        /// </summary>
        private Dictionary<int, List<FieldDefine[]>> BuildFieldMapByFormula1()
        {
            Dictionary<int, List<FieldDefine[]>> fieldMapByTask = new Dictionary<int, List<FieldDefine[]>>();
            IList<FieldDefine> curFields = GetAllFieldInDic();
            LinkedList<TaskDefine> tasks = GetTasksByCurTask2TarTask(this._curTaskCode, this._targetTaskCode);
            List<TaskDefine> tasksSerial = tasks.ToList<TaskDefine>();
            for (int taskIndex = 0; taskIndex < tasksSerial.Count;taskIndex++)
            {
                TaskDefine task = tasksSerial[taskIndex];
                FormulaSchemeDefine frmlSchm = this.GetFetchDataSchemeInTask(task.ID);
                if (frmlSchm != null)
                {
                    ICollection<FormulaDefine> frmls = _fmlCtrl.GetAllFormulasInScheme(((BaseDefine)frmlSchm).ID);
                    IList<FormulaDefine> distFormulas = null;
                    if (taskIndex == 0)
                    {//当前任务
                        distFormulas = GetFormulaContainFields(curFields, frmls, task.ID);
                    }
                    else
                    {
                        //得到当前任务的前一任务
                        TaskDefine taskLatest = tasksSerial[taskIndex - 1];
                        //抽取最近任务的匹配字段
                        List<FieldDefine> latestTaskMatchedFileds = new List<FieldDefine>();
                        // The previous task always has an entry, because every pass of the loop
                        // adds one.
                        foreach (FieldDefine[] fds in fieldMapByTask[taskLatest.ID])
                        {
                            FieldDefine latestField = fds[0];
                            FormDefine form = fdLinkDAO.GetFormByFieldAndTask(fds[1], task.ID);
                            if (form != null)
                            {
                                Dictionary<int, FieldDefine> allFileds = null;
                                if (_fieldsByFormID.TryGetValue(form.ID, out allFileds))
                                {
                                    FieldDefine matchedField = FieldMapingHelper.GetMaxMatchStr(latestField.Title,
                                        allFileds.Values.ToList<FieldDefine>(), true, this.maxMatchPoint);
                                    if (matchedField != null)
                                        latestTaskMatchedFileds.Add(matchedField);
                                }
                            }
                        }
                        distFormulas = GetFormulaContainFields(latestTaskMatchedFileds, frmls, task.ID);
                    }
                    List<FieldDefine[]> fieldFormulas = this.ExtractFieldMapInScheme(distFormulas, task.ID);
                    fieldMapByTask[task.ID] = fieldFormulas;
                }
                else
                {
                    fieldMapByTask[task.ID] = new List<FieldDefine[]>();
                }
            }
            return fieldMapByTask;
        }

        /// <summary>
        /// Flattens the current fields of all groups into one list; a field present in several
        /// groups appears several times.
        /// </summary>
        private IList<FieldDefine> GetAllFieldInDic()
        {
            List<FieldDefine> curFields = new List<FieldDefine>();
            foreach(IList<FieldDefine> curFormFds in _currentFields.Values)
            {
                curFields.AddRange(curFormFds);
            }
            return curFields;
        }
        /// <summary>
        /// Returns the formulas whose expression contains a reference to any of the given fields,
        /// either as TableName[Code] or as FormCode[row,col] for each of the field's data links in
        /// taskId. Data links for all fields are fetched in one call before the loops. A formula is
        /// added once for each field and reference that matches, so it can appear several times.
        /// </summary>
        private IList<FormulaDefine> GetFormulaContainFields(IList<FieldDefine> fields, ICollection<FormulaDefine> formulaSrc, int taskId)
        {
            IList<FormulaDefine> formulaContainFldDef = new List<FormulaDefine>();
            Dictionary<int, List<DataLinkDefine>> linkData = _rtvCtrl.GetDataLinkByField(fields.ToList<FieldDefine>(), taskId);
            foreach (FieldDefine fd in fields)
            {
                string posFormulaFormat = string.Format(TableFieldFormat, fd.TableName, fd.Code);
                foreach (FormulaDefine fml in formulaSrc)
                {
                    List<DataLinkDefine> datalinks;
                    if (linkData.TryGetValue(fd.ID, out datalinks))
                    {
                        foreach (DataLinkDefine dataLinkDefine in datalinks)
                        {
                            // Data links whose data region cannot be found are skipped.
                            DataRegionDefine dataRegion = _rtvCtrl.QueryDataRegionDefine(dataLinkDefine.DataRegionID);
                            if (dataRegion != null)
                            {
                                FormDefine form = _rtvCtrl.QueryFormById(dataRegion.FormID);
                                string posFormulaDef = string.Format(PosFormart, form.Code, dataLinkDefine.RowNum, dataLinkDefine.ColNum);
                                if (fml.Expression.Contains(posFormulaDef))
                                {
                                    formulaContainFldDef.Add(fml);
                                }
                            }
                        }
                    }

                    if (fml.Expression.Contains(posFormulaFormat))
                    {
                        formulaContainFldDef.Add(fml);
                    }
                }
            }
            return formulaContainFldDef;
        }

        /// <summary>
        /// Chooses the task's scheme whose title best matches the configured scheme title. Callers
        /// treat a null result as a task without pairs.
        /// </summary>
        private FormulaSchemeDefine GetFetchDataSchemeInTask(int taskID)
        {
            ICollection<FormulaSchemeDefine> frmlsCol = _fmlCtrl.GetAllFormulaSchemeDefines(taskID);
            FormulaSchemeDefine frmlSchm = FieldMapingHelper.GetMaxMatchStr(this.formulaSechemeDes, frmlsCol.ToList(), false);
            return frmlSchm;
        }

        /// <summary>
        /// Returns the tasks from the current task to the target task along task links, ordered
        /// current, intermediate tasks, target. The list is empty when either code is unknown, when
        /// the two codes are equal (the else-if never records a target then), or when no path
        /// exists. Tasks are matched by TaskSign, the last matching task wins, and ID 0 counts as
        /// not found.
        /// </summary>
        private LinkedList<TaskDefine> GetTasksByCurTask2TarTask(string CurTaskCode, string TarTaskCode)
        {
            LinkedList<TaskDefine> tsks = new LinkedList<TaskDefine>();
            List<TaskLinkDefine> links = GetAllTaskLinks();
            IList<TaskDefine> allTasks = _rtvCtrl.GetAllTaskDefines();
            if (allTasks != null && links != null)
            {
                int curTaskID = 0;
                int tarTaskID = 0;
                Dictionary<int, TaskDefine> tasks = new Dictionary<int, TaskDefine>();
                foreach(TaskDefine task in allTasks){
                    tasks[task.ID] = task;
                    if (task.TaskSign == CurTaskCode)
                    {
                        curTaskID = task.ID;
                    }else if(task.TaskSign == TarTaskCode){
                        tarTaskID = task.ID;
                    }
                }
                if (curTaskID != 0 && tarTaskID != 0)
                {
                    List<int> linkTaskCycleCheck = new List<int>();
                    TaskDefine target = this.FindTarTaskByTaskIDFormCurTaskID(curTaskID, tarTaskID, links, tasks, ref tsks, ref linkTaskCycleCheck);
                    if (target != null)
                    {
                        TaskDefine curTask = tasks[curTaskID];
                        // The search adds only the tasks after the current one, so the current
                        // task is put at the front here.
                        if (tsks.Where(tsk => tsk.ID == curTaskID).Count() == 0)
                            tsks.AddFirst(curTask);
                    }
                }
            }
            return tsks;
        }
        /// <summary>
        /// Depth-first search along links whose TaskId is curTaskID. Reaching the target adds it to
        /// routeLinks, and each level adds its hop task in front while unwinding, so routeLinks
        /// ends in path order without the start task. For links A to B and B to C, a search from A
        /// to C yields B, C. linkTaskCycleCheck is shared by all branches, so each task is expanded
        /// at most once and cycles end. A target or hop task missing from allTsk makes the call
        /// return null, and a missing hop also clears the route.
        /// </summary>
        private TaskDefine FindTarTaskByTaskIDFormCurTaskID(int curTaskID, int tarTaskID, List<TaskLinkDefine> tskLinks, Dictionary<int, TaskDefine> allTsk
            , ref LinkedList<TaskDefine> routeLinks, ref List<int> linkTaskCycleCheck)
        {
            if (linkTaskCycleCheck.Contains(curTaskID))
                return null;
            linkTaskCycleCheck.Add(curTaskID);
            
            TaskDefine rT = null;
            foreach (TaskLinkDefine tskLnk in tskLinks)
            {
                if(tskLnk.TaskId == curTaskID){
                    if (tskLnk.LinkTaskId == tarTaskID)
                    {
                        if (allTsk.TryGetValue(tarTaskID, out rT))
                        {
                            routeLinks.AddFirst(rT);
                        }
                        return rT;
                    }
                    // A failed branch adds nothing to routeLinks, so only the successful path is
                    // recorded.
                    rT = FindTarTaskByTaskIDFormCurTaskID(tskLnk.LinkTaskId, tarTaskID, tskLinks, allTsk, ref routeLinks, ref linkTaskCycleCheck);
                    if (rT != null)
                    {
                        TaskDefine tD = null;
                        if (allTsk.TryGetValue(tskLnk.LinkTaskId, out tD))
                        {
                            routeLinks.AddFirst(tD);
                        }
                        else {
                            rT = null;
                            routeLinks.Clear();
                        }
                        return rT;
                    }
                }
            }
            return rT;
        }

        /// <summary>
        /// Reads every row of the task relation table, whose name depends on parmType, through the
        /// context's data access object. The using block disposes the reader even when a row fails
        /// to convert.
        /// </summary>
        private List<TaskLinkDefine> GetAllTaskLinks()
        {
            string tblName = ParamTableProvider.GetTableName(ParamTableType.Table_TaskRelation, this.parmType);
            List<TaskLinkDefine> links = new List<TaskLinkDefine>();
            string s = string.Format("select * from {0}",tblName);
            IDao db = this.RolContext.Dao;
            using (IDataReader reader = db.ExecuteReader(s))
            {
                while (reader.Read())
                {
                    links.Add(this.GetTaskLinkDefine(reader));
                }
            }
            return links;
        }
        /// <summary>
        /// The ID, code and both task-ID columns must hold integer text. A database NULL there
        /// becomes an empty string, and int.Parse throws FormatException.
        /// </summary>
        private TaskLinkDefine GetTaskLinkDefine(IDataReader dataReader)
        {
            TaskLinkDefine link = new TaskLinkDefine();
            link.Id = int.Parse(dataReader["TR_ID"].ToString());
            link.Code = int.Parse(dataReader["TR_CODE"].ToString());
            link.TaskId = int.Parse(dataReader["TR_STASKID"].ToString());
            link.LinkTaskId = int.Parse(dataReader["TR_TTASKID"].ToString());
            // A database NULL in these optional columns comes back as DBNull rather than null, so
            // it passes the check and is stored as an empty string.
            if (dataReader["TR_SDACODE"] != null)
                link.DataArea = dataReader["TR_SDACODE"].ToString();
            if (dataReader["TR_TDACODE"] != null)
                link.LinkDataArea = dataReader["TR_TDACODE"].ToString();
            if (dataReader["TR_PRRIODOFFISET"] != null)
                link.PeriodOffiset = dataReader["TR_PRRIODOFFISET"].ToString();
            if (dataReader["TR_CFORMULA"] != null)
                link.CurrentFormula = dataReader["TR_CFORMULA"].ToString();
            if (dataReader["TR_TFORMULA"] != null)
                link.LinkFormula = dataReader["TR_TFORMULA"].ToString();
            if (dataReader["ServerCode"] != null)
                link.ServerCode = dataReader["ServerCode"].ToString();
            return link;
        }
    }
}
