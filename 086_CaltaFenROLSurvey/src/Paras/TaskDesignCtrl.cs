/*
 * Builds and maintains survey task definitions: creating a task with a unique sign and file
 * prefix, inserting it with its unit cover-code (FMDM) table, period table, dimension dictionary
 * table, entity views and default form group, copying those from a reference task, updating and
 * deleting tasks, and answering queries about period tables and shared entities. Definition writes
 * are queued on the shared _updater between BeginUpdate and EndUpdate. The private builders add to
 * whichever batch the caller opened, so they work only after the caller has assigned and begun
 * _updater. Period rows live in a physical table named "DES_" plus the period table code, which is
 * bulk-filled after the batch is ended. A table counts as a period table anywhere here when one of
 * its fields has value type FIELDVALUETYPE_PERIOD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using CaltaFen.Nep.DA;
using CaltaFen.Nep.IM;
using static CaltaFen.Nep.AppUtils;
using CaltaFen.Nep;

using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;

using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Definitions.Biz;
using CaltaFen.ROL.Definitions.Common;
using CaltaFen.ROL.Definitions.Sync;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Model;

using CaltaFen.ROL.Survey.Controllers;
using CaltaFen.ROL.Survey.Paras;
using CaltaFen.JavaLib;

using com.miletra.period;
using com.miletra.util;

namespace CaltaFen.ROL.Survey.Paras
{
    /// <summary>
    /// Implements ITaskDesignCtrl with no state except the current batch updater, so overlapping
    /// calls on one instance would replace each other's batch.
    /// </summary>
    class TaskDesignCtrl : ITaskDesignCtrl
    {
        /// <summary>
        /// Batch updater for the call in progress. CreateTask, InsertTask, InsertTaskFromRefTask
        /// and UpdateTask each replace it, and CreateFieldGroupOfTask, CreateDefPeriodTable,
        /// CreateDefWdTable and CreateDefFmdmTable queue their inserts on whatever instance is
        /// current.
        /// </summary>
        private IBatchDefinitionsUpdater _updater = null;

        /// <summary>
        /// Returns a new task that is not yet stored, with default run options and check level, and
        /// a sign and file prefix that no other stored task uses as far as up to 99 retries can
        /// find. The sign is "DCWJ" plus the current date as yyMMdd; on a collision the digits 1 to
        /// 99 are appended in turn, giving sign+"1", then sign+"2", and so on, and the first free
        /// one is taken. If all 99 collide, the colliding sign is kept.
        /// </summary>
        public TaskDefine CreateTask()
        {
            _updater = new BatchDefinitionsUpdater();
            TaskDefine task = DesignCtrl.ViewCtrl.CreateTaskDefine();
            task.RunOptions = TaskRunOptions.ONLINE_LOCAL;
            // Two tasks created on the same day start with the same sign, which is why the
            // collision check below is needed.
            task.TaskSign = "DCWJ" + DateTime.Now.ToString(@"yyMMdd");
            task.TaskFileFix = DefinitionDefValueCreater.DefTaskPreCode(DefinitionDefValueCreater.TaskType.TASK_SURVEY);
            task.SubmitCheckLevel = TaskSubmitCheckLevel.HasCheckedAnyWrong;

            // A stored task with the same ID does not count as a collision, so checking a task
            // against itself keeps its own sign.
            TaskDefine def = DesignCtrl.ViewCtrl.QueryTaskDefineByCode(task.TaskSign);
            if (def != null && def.ID != task.ID)
            {
                string preStr = task.TaskSign;
                for (int i = 1; i < 100; i++)
                {
                    string newStr = string.Format(@"{0}{1}", preStr, i);
                    def = DesignCtrl.ViewCtrl.QueryTaskDefineByCode(newStr);
                    if (def != null && def.ID != task.ID)
                        continue;

                    task.TaskSign = newStr;
                    break;
                }
            }

            // The file prefix is retried by asking DefTaskPreCode for a new value on each pass
            // instead of appending digits. Whether a retry differs depends on that generator, and
            // after 99 collisions the first prefix stays.
            def = DesignCtrl.ViewCtrl.QueryTaskDefineByFilefix(task.TaskFileFix);
            if (def != null && def.ID != task.ID)
            {
                for (int i = 1; i < 100; i++)
                {
                    string newStr = DefinitionDefValueCreater.DefTaskPreCode(DefinitionDefValueCreater.TaskType.TASK_SURVEY);
                    def = DesignCtrl.ViewCtrl.QueryTaskDefineByFilefix(newStr);
                    if (def != null && def.ID != task.ID)
                        continue;

                    task.TaskFileFix = newStr;
                    break;
                }
            }

            task.ServerCode = SurveyParasUtil.ServerCode;
            return task;
        }

        /// <summary>
        /// Passing 0 for both entity view IDs makes InsertTask create a new cover-code table and a
        /// new period table.
        /// </summary>
        public TaskDefine InsertTask(TaskDefine task, int periodType, params string[] periodList)
        {
            return InsertTask(task, 0, 0, periodType, periodList);
        }

        /// <summary>
        /// Inserts a task with its two master entities. A dwEntityViewId or sqEntityViewId above
        /// zero reuses that existing view; zero or less creates the table and its default view.
        /// Definitions go into one batch. After EndUpdate the dimension dictionary table is rebuilt
        /// and the period rows are written, so period data errors appear after the batch has ended,
        /// wrapped in an exception with its own message. Any exception is marked on the current
        /// context and rethrown with its stack intact.
        /// </summary>
        public TaskDefine InsertTask(TaskDefine task, int dwEntityViewId, int sqEntityViewId, int periodType, params string[] periodList)
        {
            _updater = new BatchDefinitionsUpdater();

            _updater.BeginUpdate();
            try
            {
                IDataDefinitionsDesignController ddc = DesignCtrl.DataCtrl;

                // 单位代码表格相关字段
                FieldGroup fmdmGroup = CreateFieldGroupOfTask(task);
                {
                    // 此处添加单位封面代码表格
                    TableDefine dwTable = ddc.QueryTableDefinesByCode(DWConst.TABLENAME);
                    // These lookups use dwTable.ID, so the table coded DWConst.TABLENAME must
                    // exist even when an existing cover-code view is passed in. The two fields are
                    // read only inside the callback below.
                    FieldDefine dwzmdField = ddc.QueryFieldDefineByCodeInTable(DWConst.FD_DWZDM, dwTable.ID);
                    FieldDefine bblxField = ddc.QueryFieldDefineByCodeInTable(DWConst.FD_DWLX, dwTable.ID);

                    if (dwEntityViewId <= 0)
                    {
                        EntityViewDefine dwEntityView;
                        string taskTitle = task.Title;
                        string preCode = task.TaskFileFix;
                        int fieldGroupId = fmdmGroup.ID;
                        bool hasParent = true;

                        // Callback for CreateDefFmdmTable. It runs once per standard field after
                        // the field's basic settings and is keyed by a DWConst field constant. The
                        // main-code field refers to the DW table's main-code field. The name,
                        // code, parent and type fields get a calculation of the form
                        // TABLENAME[FIELD], and the type field also takes the reference of the DW
                        // table's type field, or 0 when that field is missing. Any other key
                        // leaves the field unchanged.
                        Action<FieldDefine, string> dwUtilUseAct = (fd, fdTypeStr) =>
                        {
                            if (DWConst.FD_DWZDM.Equals(fdTypeStr))
                            {
                                fd.ReferField = dwzmdField.ID;
                                return;
                            }
                            else if (DWConst.FD_DWMC.Equals(fdTypeStr))
                            {
                                fd.Calculation = string.Format(@"{0}[{1}]", DWConst.TABLENAME, DWConst.FD_DWMC);
                                return;
                            }
                            else if (DWConst.FD_DWLX.Equals(fdTypeStr))
                            {
                                fd.Calculation = string.Format(@"{0}[{1}]", DWConst.TABLENAME, DWConst.FD_DWLX);
                                fd.ReferField = (bblxField == null ? 0 : bblxField.ReferField);
                                return;
                            }
                            else if (DWConst.FD_DWDM.Equals(fdTypeStr))
                            {
                                fd.Calculation = string.Format(@"{0}[{1}]", DWConst.TABLENAME, DWConst.FD_DWDM);
                                return;
                            }
                            else if (DWConst.FD_SJDW.Equals(fdTypeStr))
                            {
                                fd.Calculation = string.Format(@"{0}[{1}]", DWConst.TABLENAME, DWConst.FD_SJDW);
                                return;
                            }
                        };

                        // hasParent is fixed to true here, so a new cover-code table always gets
                        // the parent code field and its view a parent pointer.
                        CreateDefFmdmTable(taskTitle, preCode, fieldGroupId, out dwEntityView, hasParent, dwUtilUseAct);

                        // The newly created default view becomes the task's unit entity.
                        dwEntityViewId = dwEntityView.ID;
                    }
                }

                //如果没有指定时期实体视图，则创建时期表格
                bool isNewCreatedPeriodData = (sqEntityViewId <= 0);
                EntityViewDefine periodEntityView;
                TableDefine SqTable;
                // A new period table is placed in the enum field group. For an existing view, its
                // table is looked up so that its rows can be replaced later instead of being
                // created.
                if (sqEntityViewId <= 0)
                {
                    SqTable = CreateDefPeriodTable(task.TaskFileFix, SurveyParasUtil.EnumFieldGroupId, periodType, out periodEntityView);
                    sqEntityViewId = periodEntityView.ID;
                }
                else
                {
                    // The given ID must resolve to a stored view; its TableID gives the period
                    // table whose rows FixPeriodData replaces.
                    periodEntityView = DesignCtrl.EntityViewCtrl.QueryEntityView(sqEntityViewId);
                    SqTable = DesignCtrl.DataCtrl.QueryTableDefine(periodEntityView.TableID);
                }

                //创建维度字典表
                TableDefine wdTable = DesignCtrl.DataCtrl.QueryTableDefinesByCode(SurveyParasConst.TableWD);
                // The dimension dictionary table is shared by all tasks and is created only when
                // no table with its code exists yet.
                if (wdTable == null)
                    wdTable = CreateDefWdTable();

                // The unit view ID and the period view ID are joined by a semicolon, unit first;
                // views 12 and 34 give "12;34".
                task.EntitiesID = dwEntityViewId + @";" + sqEntityViewId;

                _updater.InsertTaskDefine(task);

                #region 创建默认录入界面组
                // Every new task gets one root form group titled like the task.
                // SetRefTaskEntityForm2Task later adds shared forms to the first root group.
                FormGroup formGroup = DesignCtrl.ViewCtrl.CreateFormGroup();
                formGroup.Title = task.Title;
                formGroup.TaskId = task.ID;
                formGroup.ServerCode = SurveyParasUtil.ServerCode;
                _updater.InsertFormGroup(formGroup);
                #endregion

                _updater.EndUpdate();

                //重建维度表
                IParameterPublish parameterPublish = DataDefinitionsManagerFactory.NewPublisher();
                // Runs after EndUpdate, outside the batch, on every insert, even when the
                // dictionary table already existed.
                parameterPublish.ReconstructDictionaryTable(wdTable.Code, false);

                //设置时期表数据
                try
                {
                    // A newly created period table needs its physical table built and filled. For
                    // a reused table, the existing rows are deleted and replaced.
                    if (isNewCreatedPeriodData)
                        AddPeiodData2Table(task, SqTable, periodList);
                    else FixPeriodData(task, SqTable, periodList);
                }
                catch (Exception e)
                {
                    throw new Exception("设置任务时期出错", e);
                }

                return task;
            }
            catch (Exception e)
            {
                AppUtils.CurrentContext.MarkException(e);
                throw;
            }
        }

        /// <summary>
        /// Creates a task based on refTask. The unit entity is the first master view of refTask
        /// that is not a period view, or 0 if there is none. Without copyFMDM, the new task shares
        /// that view, gets a new period table and has a shareable form of refTask attached. With
        /// copyFMDM, the cover-code table, its fields and views, the cover-code form with its
        /// regions and links, and the auto-execute formulas are copied under new IDs and codes; the
        /// period table is always new.
        /// </summary>
        public TaskDefine InsertTaskFromRefTask(TaskDefine task, TaskDefine refTask, bool copyFMDM, int periodType, params string[] periodList)
        {
            int taskEntityViewId = 0;
            foreach (int entityViewId in refTask.MasterEntitiesID)
            {
                if (!IsPeriodEntityViewId(entityViewId))
                {
                    taskEntityViewId = entityViewId;
                    break;
                }
            }

            if (!copyFMDM)
            {
                // With taskEntityViewId 0, InsertTask builds a fresh cover-code table instead of
                // sharing one.
                task = InsertTask(task, taskEntityViewId, 0, periodType, periodList);
                SetRefTaskEntityForm2Task(refTask.ID, task.ID);
                return task;
            }

            #region 复制FMDM

            // The copy path opens its own batch and does not go through InsertTask.
            _updater = new BatchDefinitionsUpdater();

            _updater.BeginUpdate();
            try
            {
                // 单位代码表格相关字段
                FieldGroup fmdmGroup = CreateFieldGroupOfTask(task);

                // The copy source is the table behind refTask's unit view.
                EntityViewDefine refDwEntityView = DesignCtrl.EntityViewCtrl.QueryEntityView(taskEntityViewId);
                TableDefine refDwTable = DesignCtrl.DataCtrl.QueryTableDefine(refDwEntityView.TableID);

                // 此处添加单位封面代码表格

                #region 创建封面代码实体
                // 新建字段组
                FieldGroup dwFieldGroup = DesignCtrl.DataCtrl.CreateFieldGroup();
                dwFieldGroup.Title = "封面代码";
                dwFieldGroup.ServerCode = SurveyParasUtil.ServerCode;
                dwFieldGroup.ParentID = fmdmGroup.ID;
                _updater.InsertFieldGroup(dwFieldGroup);

                // 新建表
                TableDefine dwTableDefine = DesignCtrl.DataCtrl.CreateTableDefine();
                // Each copy follows the same pattern: create a fresh definition to get a new ID,
                // CopyFrom the reference, then restore the saved ID so the copy never keeps the
                // reference's ID. The variable tempTableId is reused this way for fields and views
                // below.
                int tempTableId = dwTableDefine.ID;
                dwTableDefine.CopyFrom(refDwTable);
                dwTableDefine.ID = tempTableId;

                // The copy follows the same code scheme as a generated cover-code table: the
                // upper-cased file prefix plus "_FMDM", also used as the physical table name.
                dwTableDefine.Code = task.TaskFileFix.ToUpper() + "_FMDM";
                dwTableDefine.TableName = dwTableDefine.Code;
                dwTableDefine.OwnerGroupID = dwFieldGroup.ID;
                dwTableDefine.Order = OrderGenerator.NewStringOrder();
                dwTableDefine.Title = task.Title + "封面代码";
                _updater.InsertTableDefine(dwTableDefine);
                // A dictionary sync record is queued for the new table code, as for every table
                // this class creates.
                DataDefinitionSyncManagerFactory.NewInstance().AddSyncRecord(new DictionarySyncRecord() { TableCode = dwTableDefine.Code });

                // Maps each reference field ID to its copy's ID. It is used below to rewrite
                // referring fields, the business key, view captions and parent fields, and data
                // link expressions.
                Dictionary<int, int> oldNewRefFieldDict = new Dictionary<int, int>();
                List<FieldDefine> refFieldDefines = DesignCtrl.DataCtrl.GetAllFieldsInTable(refDwTable.ID);
                List<FieldDefine> newFieldDefines = new List<FieldDefine>();
                // 新建字段
                foreach (FieldDefine refField in refFieldDefines)
                {
                    FieldDefine newField = DesignCtrl.DataCtrl.CreateFieldDefine();
                    tempTableId = newField.ID;
                    newField.CopyFrom(refField);
                    newField.Order = OrderGenerator.NewStringOrder();
                    newField.ID = tempTableId;
                    newField.OwnerTableID = dwTableDefine.ID;
                    newField.TableName = dwTableDefine.Code;
                    if (!string.IsNullOrEmpty(refField.Calculation))
                    {
                        newField.Calculation = refField.Calculation;
                    }
                    if (!string.IsNullOrEmpty(refField.DefaultValue))
                    {
                        newField.DefaultValue = refField.DefaultValue;
                    }
                    if (!string.IsNullOrEmpty(refField.Verification))
                    {
                        newField.Verification = refField.Verification;
                    }
                    _updater.InsertFieldDefine(newField);
                    newFieldDefines.Add(newField);
                    oldNewRefFieldDict.Add(refField.ID, newField.ID);
                }

                // Only references to fields of the copied table are redirected; a field referring
                // to old field 100 now refers to the copy of 100. References to fields of other
                // tables keep their old target.
                foreach (FieldDefine newField in newFieldDefines)
                {
                    if (newField.ReferField > 0 && oldNewRefFieldDict.ContainsKey(newField.ReferField))
                    {
                        newField.ReferField = oldNewRefFieldDict[newField.ReferField];
                    }
                }
                // The reference table's business key must be a single field ID from that table. A
                // list or an unknown ID makes int.Parse or the dictionary lookup throw, which
                // reaches the outer catch.
                dwTableDefine.BizKeyFieldsStr = oldNewRefFieldDict[int.Parse(dwTableDefine.BizKeyFieldsStr)].ToString();

                EntityViewDefine dwEntityView = null;

                // 新建视图
                List<EntityViewDefine> entityViews = DesignCtrl.EntityViewCtrl.GetEntityViewByTable(refDwTable.ID);
                foreach (EntityViewDefine refView in entityViews)
                {
                    EntityViewDefine newView = DesignCtrl.EntityViewCtrl.CreateEntityView();
                    tempTableId = newView.ID;
                    newView.CopyFrom(refView);
                    newView.ID = tempTableId;
                    newView.TableID = dwTableDefine.ID;
                    // Each caption field ID is mapped, so "101;102" becomes "201;202" when those
                    // fields were copied as 201 and 202. An ID outside the copied table throws
                    // KeyNotFoundException.
                    string[] fields = newView.CaptionFieldsStr.Split(';');
                    StringBuilder sb = new StringBuilder();
                    foreach (string f in fields)
                    {
                        sb.Append(oldNewRefFieldDict[int.Parse(f)]).Append(';');
                    }

                    newView.CaptionFieldsStr = sb.ToString().TrimEnd(';');

                    // Parent pointer and parent prefix fields are mapped only when set (above
                    // zero) and, like captions, must belong to the copied table.
                    if (refView.ParentPointerFieldID > 0)
                    {
                        newView.ParentPointerFieldID = oldNewRefFieldDict[refView.ParentPointerFieldID];
                    }
                    if (refView.ParentPrefixCodeFieldID > 0)
                    {
                        newView.ParentPrefixCodeFieldID = oldNewRefFieldDict[refView.ParentPrefixCodeFieldID];
                    }
                    if (!string.IsNullOrEmpty(refView.RowFilterExpr))
                    {
                        // Only references written as the reference table code followed by "[" are
                        // redirected to the new code.
                        newView.RowFilterExpr = refView.RowFilterExpr.Replace(refDwTable.Code + "[", dwTableDefine.Code + "[");
                    }
                    _updater.InsertEntityViewDefine(newView);
                    if (refView.IsDefault)
                    {
                        dwEntityView = newView;
                    }
                }
                #endregion

                #region 创建时期实体

                EntityViewDefine periodEntityView;
                TableDefine SqTable = CreateDefPeriodTable(task.TaskFileFix, SurveyParasUtil.EnumFieldGroupId, periodType, out periodEntityView);
                int sqEntityViewId = periodEntityView.ID;
                #endregion

                //创建维度字典表
                TableDefine wdTable = DesignCtrl.DataCtrl.QueryTableDefinesByCode(SurveyParasConst.TableWD);
                if (wdTable == null)
                    wdTable = CreateDefWdTable();
                // If no copied view was default, EntitiesID keeps whatever value the caller set on
                // task.
                if (dwEntityView != null)
                {
                    task.EntitiesID = dwEntityView.ID + @";" + sqEntityViewId;
                }

                _updater.InsertTaskDefine(task);

                #region 创建默认录入界面组
                FormGroup formGroup = DesignCtrl.ViewCtrl.CreateFormGroup();
                formGroup.Title = task.Title;
                formGroup.TaskId = task.ID;
                formGroup.ServerCode = SurveyParasUtil.ServerCode;
                _updater.InsertFormGroup(formGroup);
                #endregion


                #region 创建新录入界面
                FormDefine refFmdmForm = null;
                // The copied form is the first form of refTask that IsFmdm judges a cover-code
                // form over the reference unit table. If none qualifies, no form and no formulas
                // are copied.
                foreach (FormDefine form in DesignCtrl.ViewCtrl.QueryAllFormDefinesByTask(refTask.ID))
                {
                    if (IsFmdm(form, refTask.ID, refDwTable.ID))
                    {
                        refFmdmForm = form;
                        break;
                    }
                }
                if (refFmdmForm != null)
                {
                    FormDefine formDefine = DesignCtrl.ViewCtrl.CreateFormDefine();
                    int tempFormId = formDefine.ID;
                    formDefine.CopyFrom(refFmdmForm);
                    // A shared form with TaskId 0 stays shared; only a task-owned form is moved to
                    // the new task.
                    if (refFmdmForm.TaskId > 0)
                    {
                        formDefine.TaskId = task.ID;
                    }
                    formDefine.ID = tempFormId;
                    _updater.InsertFormDefine(formDefine);
                    // The copied form goes into the new task's default form group created above.
                    _updater.InsertForm2Group(formDefine.ID, formGroup.ID);

                    foreach (DataRegionDefine refDataRegion in DesignCtrl.ViewCtrl.GetAllRegionsInForm(refFmdmForm.ID))
                    {
                        DataRegionDefine newDataRegion = DesignCtrl.ViewCtrl.CreateDataRegionDefine();
                        tempFormId = newDataRegion.ID;
                        newDataRegion.CopyFrom(refDataRegion);
                        newDataRegion.ID = tempFormId;
                        newDataRegion.FormID = formDefine.ID;
                        // Only regions bound to a single table are pointed at the new cover-code
                        // table.
                        if (refDataRegion.SingleTableID > 0)
                        {
                            newDataRegion.SingleTableID = dwTableDefine.ID;
                        }
                        _updater.InsertDataRegion(newDataRegion);
                        foreach (DataLinkDefine refLink in DesignCtrl.ViewCtrl.GetAllLinksInRegion(refDataRegion.ID))
                        {
                            DataLinkDefine newLink = DesignCtrl.ViewCtrl.CreateDataLinkDefine();
                            tempFormId = newLink.ID;
                            newLink.CopyFrom(refLink);
                            newLink.ID = tempFormId;
                            newLink.DataRegionID = newDataRegion.ID;
                            // A link whose expression parses as a number is treated as a field ID:
                            // copied fields get their new ID and others keep the old number. A
                            // non-numeric expression keeps what CopyFrom gave it.
                            int fieldId = 0, value = 0;
                            if (int.TryParse(refLink.LinkExpression, out fieldId))
                            {
                                if (oldNewRefFieldDict.TryGetValue(fieldId, out value))
                                {
                                    newLink.LinkExpression = value.ToString();
                                }
                                else
                                {
                                    newLink.LinkExpression = refLink.LinkExpression;
                                }
                            }
                            _updater.InsertDataLink(newLink);
                        }
                    }

                    // 拷贝公式
                    IFormulaDefinitionsDesignController formulaDesignCtrl = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();
                    List<FormulaSchemeDefine> refSchemes = formulaDesignCtrl.GetAllFormulaSchemeDefines(refTask.ID);
                    FormulaSchemeDefine refScheme = null;
                    // Only the first scheme with AutoExecute set is copied, and from it only the
                    // formulas of the copied cover-code form.
                    foreach (FormulaSchemeDefine scheme in refSchemes)
                    {
                        if (scheme.AutoExecute)
                        {
                            refScheme = scheme;
                            break;
                        }
                    }
                    if (refScheme != null)
                    {
                        FormulaSchemeDefine formulaSchemeDefine = formulaDesignCtrl.CreateFormulaSchemeDefine();
                        int tempFormulaSchemeId = formulaSchemeDefine.ID;
                        formulaSchemeDefine.CopyFrom(refScheme);
                        formulaSchemeDefine.ID = tempFormulaSchemeId;
                        formulaSchemeDefine.TaskID = task.ID;
                        formulaSchemeDefine.Order = OrderGenerator.NewStringOrder();
                        formulaSchemeDefine.Title = string.Format(@"{0}_{1}", task.Title, "默认公式方案");
                        formulaDesignCtrl.InsertFormulaSchemeDefine(formulaSchemeDefine);

                        IList<FormulaDefine> refFormulas = formulaDesignCtrl.GetAllFormulasInForm(refScheme.ID, refFmdmForm.ID);
                        List<FormulaDefine> newFormulas = new List<FormulaDefine>();

                        foreach (FormulaDefine formula in refFormulas)
                        {
                            FormulaDefine newFormula = formulaDesignCtrl.CreateFormulaDefine();
                            tempFormId = newFormula.ID;
                            newFormula.CopyFrom(formula);
                            newFormula.ID = tempFormId;
                            newFormula.FormID = formDefine.ID;
                            newFormula.SchemeID = formulaSchemeDefine.ID;
                            // This is a plain substring replace, so every occurrence of the
                            // reference table code in the expression is rewritten, not only table
                            // references.
                            newFormula.Expression = newFormula.Expression.Replace(refDwTable.Code, dwTableDefine.Code);
                            newFormula.Order = OrderGenerator.NewStringOrder();
                            newFormulas.Add(newFormula);
                        }
                        // Formulas are inserted in one call, and only when the form had any.
                        if (newFormulas.Count > 0)
                        {
                            formulaDesignCtrl.InsertFormulaDefines(newFormulas.ToArray());
                        }
                    }
                }
                #endregion

                _updater.EndUpdate();

                //重建维度表
                IParameterPublish parameterPublish = DataDefinitionsManagerFactory.NewPublisher();
                // As in InsertTask, the dictionary is rebuilt after the batch ends. Because the
                // period table here is always new, its rows always go into a freshly created
                // physical table.
                parameterPublish.ReconstructDictionaryTable(wdTable.Code, false);

                //设置时期表数据
                try
                {
                    AddPeiodData2Table(task, SqTable, periodList);
                }
                catch (Exception e)
                {
                    throw new Exception("设置任务时期出错", e);
                }


                return task;
            }
            catch (Exception e)
            {
                AppUtils.CurrentContext.MarkException(e);
                throw e;
            }
            #endregion
        }

        /// <summary>
        /// 向时期表内插入数据
        /// </summary>
        /// <param name="task"></param>
        /// <param name="SqTable"></param>
        /// <param name="periodList"></param>
        private void AddPeiodData2Table(TaskDefine task, TableDefine SqTable, string[] periodList)
        {
            // Rebuilds the physical period table from scratch. Any table named "DES_" plus the
            // period table code is dropped, then recreated with a code column and a title column,
            // given a primary key on the code column and bulk-filled.
            IDao sqDao = AppUtils.CurrentContext.Dao;
            string newTableName = "DES_" + SqTable.Code;
            if (sqDao.ExistsTable(newTableName))
            {
                sqDao.ForDdlOps().DropTable(newTableName);
            }

            // Column names are the task's file prefix plus "_" and the PeriodTableConst names,
            // with TaskFileFix used exactly as stored.
            string strFdCode = task.TaskFileFix + @"_" + PeriodTableConst.StrFdCode;
            string strFdTitle = task.TaskFileFix + @"_" + PeriodTableConst.StrFdTitle;

            #region DDL OPS
            StringBuilder sb = new StringBuilder();
            sb.Append(@"create table ").Append(newTableName);
            sb.Append(@" (");
            sb.Append(strFdCode).Append(@" VARCHAR2(").Append(PeriodTableConst.LenFdCode).Append(@") not null, ");
            sb.Append(strFdTitle).Append(@" VARCHAR2(").Append(PeriodTableConst.LenFdTitle).Append(@")");
            sb.Append(@")");
            //创建填报数据表
            sqDao.ForDdlOps().DoCreate(sb.ToString());
            // The builder is cleared and reused for each statement.
            sb.Length = 0;

            sb.Append(@"alter table ").Append(newTableName);
            // The key is named PK_ plus the table name. Duplicate period codes in the input make
            // the bulk insert fail on it.
            sb.Append(@" add constraint PK_").Append(newTableName).Append(@" primary key (");
            sb.Append(strFdCode).Append(@")");
            //实际增加主键
            sqDao.ForDdlOps().DoAlter(sb.ToString());
            #endregion
            #region BULK OPS
            //时期集合
            string[] codes;
            //时期标题集合
            string[] titles;
            //如果传进来的时期数组不为空，则用传入的时期集合进行业务初始化，否则在后台预定义时期
            if (null != periodList && periodList.Length > 0)
            {
                codes = new string[periodList.Length];
                titles = new string[periodList.Length];
                for (int i = 0; i < periodList.Length; i++)
                {
                    // Each entry is "code`title" split on the backtick. An entry without a
                    // backtick makes periodStrs[1] throw, and text after a second backtick is
                    // dropped.
                    string[] periodStrs = periodList[i].Split('`');
                    codes[i] = periodStrs[0];
                    titles[i] = periodStrs[1];
                }
            }
            else
            {
                //从业务的开始时期截取年份
                int startYear = int.Parse(task.FromPeriod.Substring(0, 4));
                //从业务的结束时期截取年份
                int endYear = int.Parse(task.ToPeriod.Substring(0, 4));
                //从业务的开始时期截取时期类型
                char periodTypeCode = task.FromPeriod[4];
                List<string> listTitles;

                // With no list given, periods are generated from the task's own range. The first
                // four characters of FromPeriod and ToPeriod are parsed as years, and the fifth
                // character of FromPeriod is the period type code. Both strings must therefore be
                // at least that long, with digits first.
                List<string> listCodes = PeriodTableConst.GetPeriodValues(startYear, endYear, PeriodConsts.codeToType(periodTypeCode), out listTitles);
                codes = listCodes.ToArray();
                titles = listTitles.ToArray();
            }

            sb.Length = 0;
            // Parameters are named with a ":" prefix, and each BulkValuesParameter binds one
            // column array, so codes[i] and titles[i] form row i; both arrays always have the same
            // length.
            sb.Append(@"insert into ").Append(newTableName);
            sb.Append(@"(");
            sb.Append(strFdCode).Append(@",");
            sb.Append(strFdTitle);
            sb.Append(@") values (");
            sb.Append(@":").Append(strFdCode).Append(@",");
            sb.Append(@":").Append(strFdTitle).Append(@")");

            BulkValuesParameter[] bvps = new BulkValuesParameter[2];
            bvps[0] = new BulkValuesParameter(strFdCode, DbType.String, codes);
            bvps[1] = new BulkValuesParameter(strFdTitle, DbType.String, titles);

            IBulkOps bo = sqDao.ForBulkOps();
            bo.ExecuteNonQuery(sb.ToString(), bvps);
            #endregion
        }

        /// <summary>
        /// 修正时期数据
        /// </summary>
        /// <param name="task"></param>
        /// <param name="SqTable"></param>
        /// <param name="periodList"></param>
        private void FixPeriodData(TaskDefine task, TableDefine SqTable, string[] periodList)
        {
            // Replaces the rows of an existing physical period table: all rows are deleted, then
            // the period list or the task's range is bulk-inserted in the same way as in
            // AddPeiodData2Table. The table is neither dropped nor recreated, so its columns and
            // key stay as first created.
            IDao sqDao = AppUtils.CurrentContext.Dao;

            string tableName = "DES_" + SqTable.Code;

            //修改时期数据时，先把时期数据删除
            StringBuilder sb = new StringBuilder();
            sb.Append(@"delete from ").Append(tableName);
            //执行删除操作
            sqDao.ExecuteNonQuery(sb.ToString());

            string strFdCode = task.TaskFileFix + @"_" + PeriodTableConst.StrFdCode;
            string strFdTitle = task.TaskFileFix + @"_" + PeriodTableConst.StrFdTitle;
            // Column names come from the period table's field definitions where possible. A field
            // whose code contains "title" in any case becomes the title column; otherwise one
            // containing "code" becomes the code column. The last match wins, and the prefix-based
            // default is kept for a column that no field matches.
            List<FieldDefine> fds = DesignCtrl.DataCtrl.GetAllFieldsInTable(SqTable.ID);
            foreach (FieldDefine fd in fds)
            {
                if (fd.Code.ToLower().Contains("title"))
                {
                    strFdTitle = fd.Code;
                }
                else if (fd.Code.ToLower().Contains("code"))
                {
                    strFdCode = fd.Code;
                }
            }
            sb.Length = 0;
            #region BULK OPS
            //时期集合
            string[] codes;
            //时期标题集合
            string[] titles;
            //如果传进来的时期数组不为空，则用传入的时期集合进行业务初始化，否则在后台预定义时期
            if (null != periodList && periodList.Length > 0)
            {
                codes = new string[periodList.Length];
                titles = new string[periodList.Length];
                for (int i = 0; i < periodList.Length; i++)
                {
                    string[] periodStrs = periodList[i].Split('`');
                    codes[i] = periodStrs[0];
                    titles[i] = periodStrs[1];
                }
            }
            else
            {
                //从业务的开始时期截取年份
                int startYear = int.Parse(task.FromPeriod.Substring(0, 4));
                //从业务的结束时期截取年份
                int endYear = int.Parse(task.ToPeriod.Substring(0, 4));
                //从业务的开始时期截取时期类型
                char periodTypeCode = task.FromPeriod[4];
                List<string> listTitles;

                List<string> listCodes = PeriodTableConst.GetPeriodValues(startYear, endYear, PeriodConsts.codeToType(periodTypeCode), out listTitles);
                codes = listCodes.ToArray();
                titles = listTitles.ToArray();
            }

            sb.Length = 0;
            sb.Append(@"insert into ").Append(tableName);
            sb.Append(@" (");
            sb.Append(strFdCode).Append(@",");
            sb.Append(strFdTitle);
            sb.Append(@") values (");
            sb.Append(@":").Append(strFdCode).Append(@",");
            sb.Append(@":").Append(strFdTitle).Append(@")");

            BulkValuesParameter[] bvps = new BulkValuesParameter[2];
            bvps[0] = new BulkValuesParameter(strFdCode, DbType.String, codes);
            bvps[1] = new BulkValuesParameter(strFdTitle, DbType.String, titles);

            IBulkOps bo = sqDao.ForBulkOps();
            bo.ExecuteNonQuery(sb.ToString(), bvps);
            #endregion
        }

        /// <summary>
        /// 更新任务标题
        /// </summary>
        /// <param name="oldTitle"></param>
        /// <param name="newTitle"></param>
        private void UpdateTaskTitle(string oldTitle, string newTitle)
        {
            // Renames only the first field group of task 0 titled oldTitle, which is the group
            // CreateFieldGroupOfTask finds by task title. Without the rename, that lookup would
            // stop finding the group after the title changes.
            IDataDefinitionsDesignController ddc = DesignCtrl.DataCtrl;
            List<FieldGroup> groups = ddc.QueryFieldGroupByTitleInTask(0, oldTitle);
            if (null != groups && groups.Count > 0)
            {
                groups[0].Title = newTitle;
                ddc.UpdateFieldGroup(groups[0]);
            }
        }

        /// <summary>
        /// Saves changed task settings. The master entities may change only while the task has no
        /// forms. A title change renames the task's field group. With updatePeriod, the period
        /// table's rows are replaced before the task definition is queued and the batch is ended.
        /// </summary>
        public TaskDefine UpdateTask(TaskDefine task, bool updatePeriod, params string[] periodList)
        {
            _updater = new BatchDefinitionsUpdater();

            _updater.BeginUpdate();

            TaskDefine task1 = DesignCtrl.ViewCtrl.QueryTaskDefine(task.ID);
            bool same = true;
            // The two loops test the stored and new master entity IDs for set equality in both
            // directions, so order and repeats do not matter: {1,2} and {2,1} are the same, while
            // {1,2} and {1,3} differ.
            foreach (int oldId in task1.MasterEntitiesID)
            {
                if (Array.IndexOf<int>(task.MasterEntitiesID, oldId) < 0)
                {
                    same = false;
                    break;
                }
            }
            if (same)
            {
                foreach (int newId in task.MasterEntitiesID)
                {
                    if (Array.IndexOf<int>(task1.MasterEntitiesID, newId) < 0)
                    {
                        same = false;
                        break;
                    }
                }
            }
            if (!same && DesignCtrl.ViewCtrl.QueryAllFormDefinesByTask(task.ID).Count > 0)
            {
                throw new Exception("当前任务下已经存在表单了，此时不允许调整主控实体");
            }

            if (!task1.Title.Equals(task.Title))
            {
                UpdateTaskTitle(task1.Title, task.Title);
            }

            {
                //更新时期表
                BaseTaskParas btp = new BaseTaskParas(task, 0);
                // The period table is found through the task's period reference field. Its rows
                // are rebuilt here only when updatePeriod is set.
                if (updatePeriod)
                {
                    TableDefine SqTable = DesignCtrl.DataCtrl.QueryTableDefine(btp.RefSQField.OwnerTableID);
                    // The period table's dictionary is marked for sync before its rows are
                    // replaced.
                    DataDefinitionSyncManagerFactory.NewInstance().AddSyncRecord(new DictionarySyncRecord() { TableCode = SqTable.Code });
                    FixPeriodData(task, SqTable, periodList);
                }

                // The task definition is updated in the batch only after any period data change
                // has run.
                _updater.UpdateTaskDefine(task);
                _updater.EndUpdate();

                return task;
            }
        }

        /// <summary>
        /// Deletes a task that has no forms left; a missing ID is ignored. The task's period
        /// duration definitions, its definition and all its formula schemes are removed directly.
        /// With delLinkedParas, each master entity's views, table and fields, plus the field group
        /// if it holds only that table, are also deleted. An entity is skipped when another task
        /// still uses its view, and not committed when one of its fields is still referenced.
        /// </summary>
        public void DelTask(int id, bool delLinkedParas)
        {
            if (DesignCtrl.ViewCtrl.QueryAllFormDefinesByTask(id).Count > 0)
            {
                throw new Exception(@"请先删除任务下面的问卷");
            }
            TaskDefine task = DesignCtrl.ViewCtrl.QueryTaskDefine(id);
            if (task == null) return;
            DesignCtrl.ViewCtrl.DelTaskPeriodDurDefinesByTaskId(id);
            DesignCtrl.ViewCtrl.DeleteTaskDefine(id, false);
            List<FormulaSchemeDefine> formulaSchemes = DesignCtrl.FormulaCtrl.GetAllFormulaSchemeDefines(task.ID);
            foreach (FormulaSchemeDefine formulaScheme in formulaSchemes)
            {
                DesignCtrl.FormulaCtrl.DeleteFormulaSchemeDefine(formulaScheme.ID);
            }
            if (!delLinkedParas) return;

            IDesignTimeEnumDataController cnt = BusinessFactoryProvider.NewInstance().GetBusinessController();
            // Any exception in the entity cleanup is caught and discarded, so DelTask returns
            // normally once the task itself has been removed.
            try
            {
                foreach (int entityViewId in task.MasterEntitiesID)
                {
                    if (GetLinkedTaskByEntityViewId(entityViewId, id) != null)
                        continue;
                    // Each entity gets its own batch, and EndUpdate is called for it only when no
                    // reference message was produced.
                    BatchDefinitionsUpdater delUpdater = new BatchDefinitionsUpdater();
                    delUpdater.BeginUpdate();

                    EntityViewDefine view1 = DesignCtrl.EntityViewCtrl.QueryEntityView(entityViewId);
                    TableDefine table = DesignCtrl.DataCtrl.QueryTableDefine(view1.TableID);
                    FieldGroup group = DesignCtrl.DataCtrl.QueryFieldGroup(table.OwnerGroupID);
                    List<TableDefine> tablesInFG = DesignCtrl.DataCtrl.QueryTableDefineByGroupId(group.ID);
                    List<EntityViewDefine> viewsInTabe = DesignCtrl.EntityViewCtrl.GetEntityViewByTable(table.ID);
                    foreach (EntityViewDefine view in viewsInTabe)
                    {
                        delUpdater.DeleteEntityViewDefine(view.ID);
                    }
                    // The field group is deleted only when this table is its sole table.
                    if (tablesInFG.Count == 1 && tablesInFG[0].ID == table.ID)
                    {
                        delUpdater.DeleteFieldGroup(group.ID);
                    }
                    delUpdater.DeleteTableDefine(table.ID);
                    List<FieldDefine> fieldsInTable = DesignCtrl.DataCtrl.GetAllFieldsInTable(table.ID);
                    foreach (FieldDefine f in fieldsInTable)
                    {
                        delUpdater.DeleteFieldDefine(f.ID);
                    }

                    //如果有字段被引用，则不提交删除
                    string oriDelJudgeRefMsg0 = null;

                    List<FieldRefrenceInfo> fds = cnt.GetFieldRefrenceInfo(fieldsInTable, false, RefrenceEntity.INDICATOR_SET);
                    // Reference info is paired with the fields by position. It is checked only
                    // when the counts match and, per field, only when the IDs agree; with a count
                    // mismatch no message is produced and the batch is ended.
                    if (fds.Count == fieldsInTable.Count)
                    {
                        int jumpCount = 0;
                        foreach (FieldDefine f in fieldsInTable)
                        {
                            FieldRefrenceInfo inf = fds[jumpCount++];
                            if (inf.Field.ID == f.ID)
                            {
                                // A view reference counts only when some referencing view belongs
                                // to another table, since this table's own views are deleted with
                                // it.
                                bool isOutTable = false;
                                foreach (EntityViewDefine view in inf.RefrencedEntityView)
                                {
                                    if( view.TableID != f.OwnerTableID)
                                    {
                                        isOutTable = true;
                                    }
                                }
                                bool isInRef = (inf.RefrencedField.Count > 0 || inf.RefrencedDataLink.Count > 0 || (inf.RefrencedEntityView.Count > 0 && isOutTable));
                                // The loop body runs at most once because every path breaks. Field
                                // references take precedence over view references for the message.
                                while (isInRef)
                                {
                                    if (inf.RefrencedFieldCount > 0)
                                    {
                                        oriDelJudgeRefMsg0 = string.Format(@"指标【[{0}]{1}】被其他指标引用，请先移除引用关系！", f.Code, f.Title);
                                        break;
                                    }
                                    else if (inf.RefrencedEntityViewCount > 0)
                                    {
                                        oriDelJudgeRefMsg0 = string.Format(@"指标【[{0}]{1}】被视图引用，请先移除引用关系！", f.Code, f.Title);
                                        break;
                                    }
                                    else break;
                                }
                            }

                            if (!string.IsNullOrEmpty(oriDelJudgeRefMsg0))
                            {
                                break;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(oriDelJudgeRefMsg0))
                    {
                        delUpdater.EndUpdate();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the first field group of task 0 titled like the task, and creates and queues a
        /// new one only when none exists, so two tasks with the same title share one group.
        /// Requires _updater to be set and begun.
        /// </summary>
        private FieldGroup CreateFieldGroupOfTask(TaskDefine task)
        {
            IDataDefinitionsDesignController ddc = DesignCtrl.DataCtrl;
            List<FieldGroup> groups = ddc.QueryFieldGroupByTitleInTask(0, task.Title);
            if (null != groups && groups.Count > 0)
            {
                return groups[0];
            }

            FieldGroup fg = ddc.CreateFieldGroup();
            fg.ServerCode = SurveyParasUtil.ServerCode;

            fg.Title = task.Title;
            _updater.InsertFieldGroup(fg);
            return fg;
        }

        /// <summary>
        /// Builds a period table definition with a code field, a title field and a default entity
        /// view, all queued on _updater; no physical table is created here. The code field's value
        /// type FIELDVALUETYPE_PERIOD is what IsPeriodTable looks for, so every table made here is
        /// found as a period table.
        /// </summary>
        private TableDefine CreateDefPeriodTable(string codePre, int fieldGroupId, int speriodType, out EntityViewDefine periodEntityView)
        {
            // The prefix is upper-cased for the table and field codes, so prefix "abc" gives a
            // code field named "ABC_" plus the code field name.
            codePre = codePre.ToUpper();

            IDataDefinitionsDesignController ddc = DesignCtrl.DataCtrl;
            IEntityViewDesigntimeController ec = DesignCtrl.EntityViewCtrl;

            TableDefine SqTable = ddc.CreateTableDefine();
            SqTable.AllowBalanceGather = false;
            SqTable.Code = PeriodTableConst.GetDefPeriodTableName(codePre, speriodType);
            SqTable.TableName = SqTable.Code;
            SqTable.GatherType = TableGatherType.TABLEGATHERTYPE_SELF;
            SqTable.Kind = TableKind.ENTITY;
            SqTable.OwnerGroupID = fieldGroupId;
            SqTable.Order = OrderGenerator.NewStringOrder();
            SqTable.ServerCode = SurveyParasUtil.ServerCode;
            SqTable.Title = @"时期";
            SqTable.UseDataAreas = true;
            DataDefinitionSyncManagerFactory.NewInstance().AddSyncRecord(new DictionarySyncRecord() { TableCode = SqTable.Code });

            FieldDefine SqField = ddc.CreateFieldDefine();
            SqField.Code = codePre + @"_" + PeriodTableConst.StrFdCode;
            SqField.FieldName = SqField.Code;
            SqField.Title = @"代码";
            SqField.FixedSize = true;
            SqField.GatherType = FieldGatherType.FIELDGATHERTYPE_NORMAL;
            SqField.OwnerTableID = SqTable.ID;
            SqField.TableName = SqTable.TableName;
            SqField.Size = PeriodTableConst.LenFdCode;
            SqField.Type = FieldType.FIELDTYPE_STRING;
            SqField.ValueType = FieldValueType.FIELDVALUETYPE_PERIOD;
            SqField.ServerCode = SurveyParasUtil.ServerCode;
            SqField.Nullable = false;
            _updater.InsertFieldDefine(SqField);

            FieldDefine SqTitleField = ddc.CreateFieldDefine();
            SqTitleField.Code = codePre + @"_" + PeriodTableConst.StrFdTitle;
            SqTitleField.FieldName = SqTitleField.Code;
            SqTitleField.Title = @"标题";
            SqTitleField.FixedSize = false;
            SqTitleField.GatherType = FieldGatherType.FIELDGATHERTYPE_NORMAL;
            SqTitleField.OwnerTableID = SqTable.ID;
            SqTitleField.TableName = SqTable.TableName;
            SqTitleField.Size = PeriodTableConst.LenFdTitle;
            SqTitleField.Type = FieldType.FIELDTYPE_STRING;
            SqTitleField.ValueType = FieldValueType.FIELDVALUETYPE_COMMON;
            SqTitleField.ServerCode = SurveyParasUtil.ServerCode;
            _updater.InsertFieldDefine(SqTitleField);

            // The business key is the code field's ID, which is read right after
            // CreateFieldDefine, before the field is stored.
            SqTable.BizKeyFieldsStr = SqField.ID.ToString();
            _updater.InsertTableDefine(SqTable);

            #region 生成时期实体
            // The view uses the title field as its caption, is the table's default view and uses
            // REPORT cache mode.
            periodEntityView = ec.CreateEntityView();
            periodEntityView.CacheMode = EntityCacheMode.REPORT;
            periodEntityView.CaptionFieldsStr = SqTitleField.ID.ToString();
            periodEntityView.IsDefault = true;
            periodEntityView.ServerCode = SurveyParasUtil.ServerCode;
            periodEntityView.TableID = SqTable.ID;
            periodEntityView.Title = @"时期";
            _updater.InsertEntityViewDefine(periodEntityView);
            #endregion
            return SqTable;
        }

        /// <summary>
        /// 创建维度字典
        /// </summary>
        /// <returns></returns>
        private TableDefine CreateDefWdTable()
        {
            // Returns the existing dictionary table when the one with this code is of kind ENUM,
            // and throws when a table with that code has any other kind. Otherwise it builds the
            // ENUM table in the enum field group, with a non-null code field as business key, a
            // 255-character title field and a default view captioned by the title.
            IDataDefinitionsDesignController ddc = DesignCtrl.DataCtrl;
            IEntityViewDesigntimeController ec = DesignCtrl.EntityViewCtrl;

            TableDefine wdTable = ddc.QueryTableDefinesByCode(SurveyParasConst.TableWD);
            if (wdTable != null)
            {
                if (wdTable.Kind == TableKind.ENUM)
                    return wdTable;
                else
                    throw new Exception("创建维度字典失败，字典名重复");
            }
            wdTable = ddc.CreateTableDefine();
            wdTable.AllowBalanceGather = false;
            wdTable.Code = SurveyParasConst.TableWD;
            wdTable.TableName = wdTable.Code;
            wdTable.GatherType = TableGatherType.TABLEGATHERTYPE_SELF;
            wdTable.Kind = TableKind.ENUM;
            wdTable.OwnerGroupID = SurveyParasUtil.EnumFieldGroupId;
            wdTable.Order = OrderGenerator.NewStringOrder();
            wdTable.ServerCode = SurveyParasUtil.ServerCode;
            wdTable.Title = @"题目维度";
            wdTable.UseDataAreas = true;
            DataDefinitionSyncManagerFactory.NewInstance().AddSyncRecord(new DictionarySyncRecord() { TableCode = wdTable.Code });

            FieldDefine wdCodeField = ddc.CreateFieldDefine();
            wdCodeField.Code = SurveyParasConst.TableWD + @"_CODE";
            wdCodeField.FieldName = wdCodeField.Code;
            wdCodeField.Title = @"代码";
            wdCodeField.FixedSize = true;
            wdCodeField.GatherType = FieldGatherType.FIELDGATHERTYPE_NORMAL;
            wdCodeField.OwnerTableID = wdTable.ID;
            wdCodeField.TableName = wdTable.TableName;
            wdCodeField.Size = SurveyParasConst.LenStrWd;
            wdCodeField.Type = FieldType.FIELDTYPE_STRING;
            wdCodeField.ServerCode = SurveyParasUtil.ServerCode;
            wdCodeField.Nullable = false;
            _updater.InsertFieldDefine(wdCodeField);

            FieldDefine wdTitleField = ddc.CreateFieldDefine();
            wdTitleField.Code = SurveyParasConst.TableWD + @"_TITLE";
            wdTitleField.FieldName = wdTitleField.Code;
            wdTitleField.Title = @"标题";
            wdTitleField.FixedSize = false;
            wdTitleField.GatherType = FieldGatherType.FIELDGATHERTYPE_NORMAL;
            wdTitleField.OwnerTableID = wdTable.ID;
            wdTitleField.TableName = wdTable.TableName;
            wdTitleField.Size = 255;
            wdTitleField.Type = FieldType.FIELDTYPE_STRING;
            wdTitleField.ValueType = FieldValueType.FIELDVALUETYPE_COMMON;
            wdTitleField.ServerCode = SurveyParasUtil.ServerCode;
            _updater.InsertFieldDefine(wdTitleField);

            wdTable.BizKeyFieldsStr = wdCodeField.ID.ToString();
            _updater.InsertTableDefine(wdTable);

            EntityViewDefine periodEntityView = ec.CreateEntityView();
            periodEntityView.CacheMode = EntityCacheMode.REPORT;
            periodEntityView.CaptionFieldsStr = wdTitleField.ID.ToString();
            periodEntityView.IsDefault = true;
            periodEntityView.ServerCode = SurveyParasUtil.ServerCode;
            periodEntityView.TableID = wdTable.ID;
            periodEntityView.Title = @"题目维度";
            _updater.InsertEntityViewDefine(periodEntityView);

            return wdTable;
        }

        /// <summary>
        /// Builds a cover-code table under a new field group beneath fieldGroupId. It has main
        /// code, name, code, optional parent code, type and entry-order fields. Each standard field
        /// is passed to fixFieldRefAndCalc after its basic settings, so the callback can add
        /// references and calculations. The main code is the business key, the name is the view
        /// caption and, with hasParent, the parent code is the view's parent pointer.
        /// </summary>
        private TableDefine CreateDefFmdmTable(string taskTitle, string codePre, int fieldGroupId, out EntityViewDefine fmdmEntityView, bool hasParent, Action<FieldDefine, string> fixFieldRefAndCalc)
        {
            #region 创建字段组
            // 新建字段组
            FieldGroup dwFieldGroup = DesignCtrl.DataCtrl.CreateFieldGroup();
            dwFieldGroup.Title = "封面代码";
            dwFieldGroup.ServerCode = SurveyParasUtil.ServerCode;
            dwFieldGroup.ParentID = fieldGroupId;
            _updater.InsertFieldGroup(dwFieldGroup);
            #endregion

            // Only the table and order field codes use the prefix; the other field codes are
            // fixed.
            codePre = codePre.ToUpper();

            IDataDefinitionsDesignController ddc = DesignCtrl.DataCtrl;
            IEntityViewDesigntimeController ec = DesignCtrl.EntityViewCtrl;

            TableDefine SqTable = ddc.CreateTableDefine();
            SqTable.AllowBalanceGather = false;
            SqTable.Code = codePre + @"_FMDM";
            SqTable.TableName = SqTable.Code;
            SqTable.GatherType = TableGatherType.TABLEGATHERTYPE_SELF;
            SqTable.Kind = TableKind.ENTITY;
            SqTable.OwnerGroupID = dwFieldGroup.ID;
            SqTable.Order = OrderGenerator.NewStringOrder();
            SqTable.ServerCode = SurveyParasUtil.ServerCode;
            SqTable.Title = taskTitle + @"封面代码";
            SqTable.UseDataAreas = true;
            DataDefinitionSyncManagerFactory.NewInstance().AddSyncRecord(new DictionarySyncRecord() { TableCode = SqTable.Code });

            //单位主代码
            FieldDefine SqField = ddc.CreateFieldDefine();
            SetNormalFieldValue(SqField, @"DWZDM", @"单位主代码", FieldType.FIELDTYPE_STRING, 40, false, FieldValueType.FIELDVALUETYPE_COMMON, SqTable.ID, SqTable.TableName);
            fixFieldRefAndCalc(SqField, DWConst.FD_DWZDM);
            _updater.InsertFieldDefine(SqField);


            //单位名称
            FieldDefine SqTitleField = ddc.CreateFieldDefine();
            // 130 + 115 gives a size of 245.
            SetNormalFieldValue(SqTitleField, @"DWMC", @"单位名称", FieldType.FIELDTYPE_STRING, 130 + 115, false, FieldValueType.FIELDVALUETYPE_COMMON, SqTable.ID, SqTable.TableName);
            fixFieldRefAndCalc(SqTitleField, DWConst.FD_DWMC);
            _updater.InsertFieldDefine(SqTitleField);

            //单位代码
            FieldDefine DwdmField = ddc.CreateFieldDefine();
            SetNormalFieldValue(DwdmField, @"DWDM", @"单位代码", FieldType.FIELDTYPE_STRING, 39, false, FieldValueType.FIELDVALUETYPE_COMMON, SqTable.ID, SqTable.TableName);
            fixFieldRefAndCalc(DwdmField, DWConst.FD_DWDM);
            _updater.InsertFieldDefine(DwdmField);

            //上级单位代码
            FieldDefine ParentField = null;
            if (hasParent)
            {
                ParentField = ddc.CreateFieldDefine();
                SetNormalFieldValue(ParentField, @"SJDM", @"上一级企业（单位）代码", FieldType.FIELDTYPE_STRING, 40, false, FieldValueType.FIELDVALUETYPE_COMMON, SqTable.ID, SqTable.TableName);
                // The parent code refers to this table's own main code field, forming the
                // hierarchy that the view's parent pointer follows.
                ParentField.ReferField = SqField.ID;

                fixFieldRefAndCalc(ParentField, DWConst.FD_SJDW);
                _updater.InsertFieldDefine(ParentField);
            }

            //报表类型
            FieldDefine bblxField = ddc.CreateFieldDefine();
            SetNormalFieldValue(bblxField, @"BBLX", @"报表类型", FieldType.FIELDTYPE_STRING, 1, false, FieldValueType.FIELDVALUETYPE_COMMON, SqTable.ID, SqTable.TableName);
            fixFieldRefAndCalc(bblxField, DWConst.FD_DWLX);
            _updater.InsertFieldDefine(bblxField);

            //录入顺序
            FieldDefine orderField = ddc.CreateFieldDefine();
            SetNormalFieldValue(orderField, codePre + @"_FMDMORDER", @"录入顺序", FieldType.FIELDTYPE_STRING, 12, false, FieldValueType.FIELDVALUETYPE_COMMON, SqTable.ID, SqTable.TableName);
            // The entry-order field gets no callback and defaults to the NEWSTRINGORDER()
            // expression.
            orderField.DefaultValue = @"NEWSTRINGORDER()";
            _updater.InsertFieldDefine(orderField);

            // The main code field is the business key, set before the table is queued.
            SqTable.BizKeyFieldsStr = SqField.ID.ToString();
            _updater.InsertTableDefine(SqTable);

            #region 生成实体
            fmdmEntityView = ec.CreateEntityView();
            fmdmEntityView.CacheMode = EntityCacheMode.REPORT;
            fmdmEntityView.CaptionFieldsStr = SqTitleField.ID.ToString();
            fmdmEntityView.IsDefault = true;
            fmdmEntityView.ServerCode = SurveyParasUtil.ServerCode;
            fmdmEntityView.TableID = SqTable.ID;
            fmdmEntityView.Title = @"封面代码";
            if (hasParent)
            {
                fmdmEntityView.ParentPointerFieldID = ParentField.ID;
            }
            _updater.InsertEntityViewDefine(fmdmEntityView);
            #endregion
            return SqTable;
        }

        /// <summary>
        /// Sets the common field attributes, with FieldName always equal to the code. Attributes
        /// not set here keep what CreateFieldDefine gave, so these fields get no ServerCode or
        /// GatherType from this method.
        /// </summary>
        private void SetNormalFieldValue(FieldDefine fieldDefine, string code, string title, FieldType fieldType, int size, bool nullable, FieldValueType valueType, int tableId, string tableName)
        {
            fieldDefine.Code = code;
            fieldDefine.FieldName = code;
            fieldDefine.Title = title;
            fieldDefine.Type = fieldType;
            fieldDefine.Size = size;
            fieldDefine.Nullable = nullable;
            fieldDefine.ValueType = valueType;
            fieldDefine.OwnerTableID = tableId;
            fieldDefine.TableName = tableName;
        }

        /// <summary>
        /// Adds to destTask's first root form group the first form of refTaskId that has TaskId 0
        /// and that the form business controller allows to be shared to destTask. Returns true only
        /// when a form was added. When a shareable form is found but destTask has no root group, it
        /// returns false without trying further forms; at most one form is ever added.
        /// </summary>
        public bool SetRefTaskEntityForm2Task(int refTaskId, int destTaskId)
        {
            List<FormDefine> forms = DesignCtrl.ViewCtrl.QueryAllFormDefinesByTask(refTaskId);
            List<FormDefine> shareForms = new List<FormDefine>();
            foreach (FormDefine form in forms)
            {
                if (form.TaskId == 0)
                {
                    shareForms.Add(form);
                }
            }

            TaskDefine destTask = DesignCtrl.ViewCtrl.QueryTaskDefine(destTaskId);
            foreach (FormDefine form in shareForms)
            {
                if (CanShareForm2Task(form, destTask))
                {
                    List<FormGroup> groups = DesignCtrl.ViewCtrl.QueryRootGroupsByTask(destTask.ID);
                    if (groups.Count > 0)
                    {
                        DesignCtrl.ViewCtrl.AddFormToGroup(form.ID, groups[0].ID);
                        return true;
                    }
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Same steps and results as SetRefTaskEntityForm2Task, with srcTaskId as the source.
        /// </summary>
        public bool CopyEntityForm2Task(int srcTaskId, int destTaskId)
        {
            List<FormDefine> forms = DesignCtrl.ViewCtrl.QueryAllFormDefinesByTask(srcTaskId);
            List<FormDefine> shareForms = new List<FormDefine>();
            foreach (FormDefine form in forms)
            {
                if (form.TaskId == 0)
                {
                    shareForms.Add(form);
                }
            }

            TaskDefine destTask = DesignCtrl.ViewCtrl.QueryTaskDefine(destTaskId);
            foreach (FormDefine form in shareForms)
            {
                if (CanShareForm2Task(form, destTask))
                {
                    List<FormGroup> groups = DesignCtrl.ViewCtrl.QueryRootGroupsByTask(destTask.ID);
                    if (groups.Count > 0)
                    {
                        DesignCtrl.ViewCtrl.AddFormToGroup(form.ID, groups[0].ID);
                        return true;
                    }
                    return false;
                }
            }

            return false;
        }

        private bool CanShareForm2Task(FormDefine form, TaskDefine destTask)
        {
            // Whether a form can be shared is decided entirely by the form business controller.
            IFormBizDesignController formBiz = BizControllerManagerFactory.NewInstance().GetFormBizDesignTimeController();
            return formBiz.CanBeShareToTask(form, destTask);
        }

        /// <summary>
        /// Returns one task per distinct unit entity. Tasks are walked in the order
        /// GetAllTaskDefines returns them. A task is skipped when any of its master view IDs was
        /// already recorded; otherwise its first non-period master view is recorded and the task is
        /// kept. For example, task A with views 5 and 9 (9 a period view) records 5; task B with 5
        /// and 10 is skipped; task C with only view 9 records nothing and is left out.
        /// </summary>
        public List<TaskDefine> GetAllDistinctEntityTask()
        {
            List<TaskDefine> result = new List<TaskDefine>();
            HashSet<int> checkedEntityId = new HashSet<int>();
            List<TaskDefine> tasks = DesignCtrl.ViewCtrl.GetAllTaskDefines();
            if (tasks == null)
            {
                return result;
            }
            // The list is fetched again for the loop; the first call only guards against null.
            foreach (TaskDefine task in DesignCtrl.ViewCtrl.GetAllTaskDefines())
            {
                bool isDup = false;
                foreach (int viewId in task.MasterEntitiesID)
                {
                    if (checkedEntityId.Contains(viewId))
                    {
                        isDup = true;
                        break;
                    }
                }
                if (!isDup)
                {
                    foreach (int viewId in task.MasterEntitiesID)
                    {
                        if (!IsPeriodEntityViewId(viewId))
                        {
                            checkedEntityId.Add(viewId);
                            result.Add(task);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first task other than exceptTaskId whose master entities include
        /// entityViewId, or null; an exceptTaskId of 0 excludes nothing. DelTask uses it to keep
        /// entities that another task still uses.
        /// </summary>
        public TaskDefine GetLinkedTaskByEntityViewId(int entityViewId, int exceptTaskId)
        {
            foreach (TaskDefine task in DesignCtrl.ViewCtrl.GetAllTaskDefines())
            {
                if (exceptTaskId == 0 || task.ID != exceptTaskId)
                {
                    foreach (int viewId in task.MasterEntitiesID)
                    {
                        if (viewId == entityViewId)
                        {
                            return task;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the ENTITY tables that contain a period-typed field, which includes every table
        /// CreateDefPeriodTable builds.
        /// </summary>
        public List<TableDefine> GetAllPeriodTableDefine()
        {
            List<TableDefine> result = new List<TableDefine>();
            foreach (TableDefine tableDefine in DesignCtrl.DataCtrl.GetAllTableDefinesByTableKind((int)TableKind.ENTITY))
            {
                if (IsPeriodTable(tableDefine.ID))
                {
                    result.Add(tableDefine);
                }
            }
            return result;
        }

        public bool IsPeriodEntityViewId(int entityViewId)
        {
            // The view must exist, since its TableID decides the result.
            EntityViewDefine view = DesignCtrl.EntityViewCtrl.QueryEntityView(entityViewId);
            return IsPeriodTable(view.TableID);
        }

        public bool IsPeriodTableId(int tableId)
        {
            return IsPeriodTable(tableId);
        }

        /// <summary>
        /// One field with value type FIELDVALUETYPE_PERIOD is enough; a table with no fields is not
        /// a period table.
        /// </summary>
        private bool IsPeriodTable(int tableId)
        {
            foreach (FieldDefine fieldDefine in DesignCtrl.DataCtrl.GetAllFieldsInTable(tableId))
            {
                if (fieldDefine.ValueType == FieldValueType.FIELDVALUETYPE_PERIOD)
                {
                    return true;
                }
            }
            return false;
        }

        //是否是“封面”代码表单（一个表且录入指标大多数是单位表类型）
        internal static bool IsFmdm(FormDefine form, int taskId, int dwTableId)
        {
            // A form with more than one region is never cover-code. With a single region, the form
            // is cover-code when the region is bound to dwTableId, or when more than half of its
            // counted fields belong to dwTableId. Fields of other tables whose reference chain
            // ends in the DW table are not counted. With 10 fields, 5 in dwTableId and 2 referring
            // to DW, 5 / 8 = 0.625 gives true; with 4 in dwTableId, 4 / 8 = 0.5 gives false. A
            // form with no fields, or whose other fields all refer to DW, throws.
            List<DataRegionDefine> regions = DesignCtrl.ViewCtrl.GetAllRegionsInForm(form.ID);
            if (regions.Count > 1)
            {
                return false;
            }
            DataRegionDefine region = regions[0];
            if (region.SingleTableID == dwTableId)
            {
                return true;
            }
            double dwBaseFields = 0;
            List<FieldDefine> formFields = DesignCtrl.DataCtrl.GetAllFieldsInForm(form.ID);
            int judgeCounter = formFields.Count;
            foreach (FieldDefine fd in formFields)
            {
                if (fd.OwnerTableID == dwTableId)
                {
                    dwBaseFields += 1;
                }
                else if (IsRefSysDwTable(fd))
                {
                    judgeCounter -= 1;
                }
            }
            if(formFields.Count == 0 || judgeCounter == 0)
            {
                throw new Exception(@"参数有误，请联系管理员");
            }

            // dwBaseFields is a double, so the ratio keeps its fraction instead of truncating to
            // 0.
            if ( dwBaseFields / judgeCounter > 0.5)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows ReferField links until it reaches a field with no reference, then checks whether
        /// that root field belongs to the table coded "DW". If field A refers to B and B refers to
        /// C in DW, with C referring to nothing, the result is true.
        /// </summary>
        private static bool IsRefSysDwTable(FieldDefine fieldDefine)
        {
            TableDefine SysDwTable = DesignCtrl.DataCtrl.QueryTableDefinesByCode(@"DW");
            FieldDefine tempFd = fieldDefine;
            for (; tempFd.ReferField > 0; )
            {
                tempFd = DesignCtrl.DataCtrl.QueryFieldDefine(tempFd.ReferField);
            }
            if(tempFd.OwnerTableID == SysDwTable.ID)
            {
                return true;
            }
            return false;
        }
    }
}
