/*
 * Runs the last step of a batch print wizard: it reads the task, print template, period, data
 * area, selected entities and selected forms from Provider, then prints every selected form for
 * every entity. If a "ModelNFormEditor" model is in the domain, each form goes through its
 * IPFSFormEditor together with the matching template. Otherwise the form data is first exported as
 * grid data and handed to the "ModelNFormPrint" model. In that path, the inter-form labels of
 * fixed and float forms are filled by one data query per form before printing. Any exception ends
 * the whole batch and becomes Provider["AlertMessage"].
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Web;
using com.miletra.grid;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.ExportManager;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.New;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;


namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.New
{
	public class BatchPrintGuideModel : Model
	{
		/// <summary>
		/// Only "Submit" is handled; any other action name is ignored.
		/// </summary>
		public override void Action(string name)
		{
			switch (name)
			{
				case "Submit":
					Submit();
					break;
			}
		}

        /// <summary>
        /// Used only by the form-editor path of Submit; the export path creates its own runtime
        /// controller.
        /// </summary>
        private readonly IPrintTempletRunTimeController _runtime = PrintTempletManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// Walks the task's master entities in order and stops at the first one that is not a
        /// period entity. If every master entity is a period entity, the last one queried is
        /// returned; if the task has no master entities, null.
        /// </summary>
        private EntityViewDefine GetEntityViewDefine(int taskId)
        {
            TaskDefine taskdefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            int[] masterEntity = taskdefine.MasterEntitiesID;
            IDataDefinitionsManager dataManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewManager = dataManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;

            for (int i = 0; i < masterEntity.Length; i++)
            {
                entityViewDefine = entityViewManager.QueryEntityView(masterEntity[i]);
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    break;
                }
            }
            return entityViewDefine;
        }

        private string GetEntityDimension(int taskId)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            EntityViewDefine entityDefine = GetEntityViewDefine(taskId);
            return simpleAccess.GetMasterDimensionName(entityDefine.ID);
        }

        /// <summary>
        /// Same lookup as GetEntityDimension, but for the task's period master entity, so the pair
        /// gives the two dimension names used as keys in nameKey.
        /// </summary>
        private string GetPeriodDimension(int taskId)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            EntityViewDefine entityDefine = GetPeriodViewDefine(taskId);
            return simpleAccess.GetMasterDimensionName(entityDefine.ID);
        }

        /// <summary>
        /// Mirror of GetEntityViewDefine: it stops at the first period entity, returns the last
        /// queried view if none matches, and returns null for an empty list.
        /// </summary>
        private EntityViewDefine GetPeriodViewDefine(int taskId)
        {
            TaskDefine taskdefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            int[] masterEntity = taskdefine.MasterEntitiesID;
            IDataDefinitionsManager dataManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewManager = dataManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;
            for (int i = 0; i < masterEntity.Length; i++)
            {
                entityViewDefine = entityViewManager.QueryEntityView(masterEntity[i]);
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    break;
                }
            }
            return entityViewDefine;
        }

		//执行批打
		private void Submit()
		{
			// Every failure below, including the empty-form dictionary check, is caught at the end
			// and stops the batch. Forms already printed stay printed.
			try
			{
				int curStep = (int)Provider["CurStep"];
				// Must run before FormSelectResult is read: at step 2 an empty selection is
				// replaced by all forms of the task.
				SetSubmitDataToProvider(curStep);

				IModel pfmodel = Domain.FindModel("ModelNFormEditor");

				int taskId = (int)Provider["TaskId"];
				int printTempletId = (int)Provider["CurrentPrintTempletId"];
				string periodKey = Provider["PeriodKeyData"].ToString();
				string dataArea = Provider["DataAreaCode"].ToString();
				var entityKeys = (List<string>)Provider["EntitySelectKeyDatas"];
				var forms = (List<int>)Provider["FormSelectResult"];
				
				// Empty forms are printed unless IsPrintEmptyForm parses as false. A value that
				// does not parse also sets it to false, because TryParse writes false on failure.
				bool isPrintEmptyForm = true;
				if (Provider["IsPrintEmptyForm"] != null)
				{
					bool.TryParse(Provider["IsPrintEmptyForm"].ToString(), out isPrintEmptyForm);
				}
				var operationHelper = BLL.FormOperation.FormOperationHelper.CreateHepler();
				var formDics = new Dictionary<int, bool>();
				var runtime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
				IPrintTempletRunTimeController printTempletRuntimeController;
				string dim, periodDim;
				NameValueSet nameKey;
				// With no form editor model, forms are printed from exported grid data through
				// ModelNFormPrint.
				if (pfmodel == null)
				{
					printTempletRuntimeController = PrintTempletManagerFactory.NewInstance().GetRuntimeController();
					dim = GetEntityDimension(taskId);
					periodDim = GetPeriodDimension(taskId);
					nameKey = new NameValueSet();
					// nameKey holds the period key for the whole batch; PrintFixedOrFloatForm adds
					// the current entity key under dim before each form.
					nameKey[periodDim] = periodKey;

					foreach (var entityKey in entityKeys)
					{

						// The empty-state dictionary is queried once per entity, and only when
						// empty forms are to be skipped.
						if (!isPrintEmptyForm)
						{
							formDics = operationHelper.QueryFormIsEmpty(taskId, entityKey, periodKey,dataArea);
						}
						DataParameter dataPara = new ExportParameter();
						for (int i = 0; i < forms.Count; i++)
						{
							(dataPara as ExportParameter).FormIds.Add(forms[i]);
						}
						dataPara.Context = Context;
						dataPara.TaskId = taskId;
						dataPara.EntityKey = entityKey;
						dataPara.Period = periodKey;
						dataPara.DataArea = dataArea;
						dataPara.IsForPrint = true;
						dataPara.ExportCondition = new ExportCondition(); //初始化各类导出条件类
						DataExportManager dem = new DataExportManager((ExportParameter)dataPara);
						string msg = "";
						// All selected forms for this entity are exported in one call, keyed by
						// form ID. A non-empty msg aborts the batch.
						Dictionary<int, ExportData> exportDataDic = dem.QueryGridDatas(ref msg);//将数据转换成GridData格式
						if (!string.IsNullOrEmpty(msg))
						{
							throw new Exception(msg);
						}
						foreach (int formId in forms)
						{
							FormDefine tempFormDefine = runtime.QueryFormById(formId);
							if (tempFormDefine.FormType == FormType.FORMTYPE_ANALYSIS)
							{
								PrintAnalysisForm(formId, exportDataDic);
							}
							else
							{
								PrintFixedOrFloatForm(taskId, dataArea, tempFormDefine, formId, entityKey, formDics, isPrintEmptyForm, printTempletRuntimeController, printTempletId, nameKey, dim, exportDataDic);
							}
						}
					}
				}
				else
				{
					// Form editor path: nothing is printed unless the editor exists and both the
					// task and template IDs are non-zero.
					IPFSFormEditor printer;
					printer = pfmodel.Origin<IPFSFormEditor>();
					if (printer != null && taskId != 0 && printTempletId != 0)
					{
						dim = GetEntityDimension(taskId);
						periodDim = GetPeriodDimension(taskId);

						nameKey = new NameValueSet();
						nameKey[periodDim] = periodKey;

						if (dim != null && periodDim != null)
						{
							// Forms print entity by entity, so entities ["A","B"] with forms [1,2]
							// print A/1, A/2, B/1, B/2.
							foreach (var entityKey in entityKeys)
							{
								if (!isPrintEmptyForm)
								{
									formDics = operationHelper.QueryFormIsEmpty(taskId, entityKey, periodKey, dataArea);
								}
								foreach (var formId in forms)
								{
									FormDefine tempFormDefine = runtime.QueryFormById(formId);
									bool isEmpty = false;
									// Analysis forms are never checked for emptiness. For other
									// forms, a true entry skips the form, and a missing entry, or
									// an empty dictionary, throws.
									if (tempFormDefine.FormType != FormType.FORMTYPE_ANALYSIS)
									{
										if (!isPrintEmptyForm)
										{
											if (formDics.Count > 0 && formDics.TryGetValue(formId, out isEmpty))
											{
												if (isEmpty)continue;
											}
											else
											{
												throw new ApplicationException(string.Format("查询单位{1}下表单{0}是否存在数据时出错，表单ID不在给定的字典中，无法获取是否为空状态", formId, entityKey));
											}
										}
									}
									PrintTemplet templet = _runtime.QueryPrintTempletByFormId(printTempletId, formId);
									// Overwrites the entity key each time, so nameKey.ToString()
									// carries the period plus the current entity.
									nameKey[dim] = entityKey;
									if (templet != null)
									{
										// A print task is begun for every form that has a
										// template, while PrintTaskEnd is called only once after
										// all entities.
										printer.PrintTaskBegin(templet.IsCustomTemplet);
										printer.PrintLoad(taskId, periodKey, dataArea, nameKey.ToString(), formId,
														  templet.PrintData ?? "", templet.PrintLabels ?? "", templet.IsCustomTemplet);
									}
									else
									{
										// Without a template the form is loaded with empty print
										// data and labels, as a non-custom template.
										printer.PrintLoad(taskId, periodKey, dataArea, nameKey.ToString(), formId, "", "", false);
									}
									printer.Print();
								}

							}
							printer.PrintTaskEnd();
						}
					}

				}
			}
			catch (Exception exp)
			{
				Provider["AlertMessage"] = exp.Message;
			}
		}

		/// <summary>
		/// 打印分析表
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="exportDataDic"></param>
		private void PrintAnalysisForm(int formId, Dictionary<int, ExportData> exportDataDic)
		{
			ExportData exportData;
			exportDataDic.TryGetValue(formId, out exportData);
			// Each grid of the analysis form's export is loaded and printed as a separate job on
			// ModelNFormPrint.
			foreach (var gridDataPair in exportData.Grids)
			{
				GridData gridData = gridDataPair.Value;
				PrintAction pa = new PrintAction.Load(gridData,string.Empty);
				IModel formPrintModel = Domain.FindModel("ModelNFormPrint");
				IFormPrinter printer = formPrintModel.Origin<IFormPrinter>();
				//（1）设置打印机设置到ModelNFormPrint上
				printer.Action(pa);
				//（2）设置需要打印的内容
				printer.Action(new PrintAction.Print());
			}
		}

		/// <summary>
		/// 静态表或者浮动表打印，在前端对表单公式设置完数据之后，在取出GridData进行打印操作
		/// </summary>
		private void PrintFixedOrFloatForm(int taskId, string dataAreaCode, FormDefine formDefine, int formId, string entityKey, Dictionary<int, bool> formDics, bool isPrintEmptyForm, IPrintTempletRunTimeController templetController, int groupId, NameValueSet ekey, string entityDim, Dictionary<int, ExportData> exportDataDic)
		{
			// Same empty-form rule as the form-editor path: a true entry returns without printing,
			// and a missing entry throws.
			if (!isPrintEmptyForm)
			{
				bool emptyState = false;
				if (formDics.Count > 0 && formDics.TryGetValue(formId, out emptyState))
				{
					if (emptyState) return;
				}
				else
				{
					throw new ApplicationException(string.Format("查询单位{1}下表单{0}是否存在数据时出错，表单ID不在给定的字典中，无法获取是否为空状态", formId, entityKey));
				}
			}
			ekey[entityDim] = entityKey;
			// groupId is the selected print template ID. The template's PrintData is passed as the
			// label text to PrintAction.Load.
			PrintTemplet templet = templetController.QueryPrintTempletByFormId(groupId, formId);
			//每个模版一个标签集
			string printLables = "";
			if (templet != null)
			{
				printLables = templet.PrintData;
			}
			ExportData exportData;
			exportDataDic.TryGetValue(formId, out exportData);
			// Only the first grid of a fixed or float form's export is printed.
			var gridData = exportData.Grids[0].Value;
			if (gridData != null)
			{
				PrintAction pa = new PrintAction.Load(gridData, printLables);
				IModel formPrintModel = Domain.FindModel("ModelNFormPrint");
				IFormPrinter printer = formPrintModel.Origin<IFormPrinter>();
				//（1）设置打印机设置到ModelNFormPrint上
				printer.Action(pa);
				//（2）设置打印表间标签
				if (templet != null)
				{
					// Order matters: the labels are filled with live values before they are sent
					// to the printer, and the Print action comes last.
					BatchPrintLabels labels = templet.PrintLabels;
					//对表间公式的数据进行设置
					FormulaGridData(labels, formDefine, taskId, dataAreaCode, ekey);
					printer.Action(new PrintAction.XMLToLables(labels));
				}
				//（3）设置需要打印的内容
				printer.Action(new PrintAction.Print());
			}
		}

        /// <summary>
        /// Fills each label by its name. "#RPTMAINTITLE", "#REPORTNUM" and "#RPTMONEYUNIT" take the
        /// form's title, serial number and money unit, where a measure profile for the user
        /// overrides the unit. "[sys_unittitle]" takes the entity row caption. Any other non-empty
        /// name that does not start with '#' is evaluated as an expression column on one shared
        /// query. Other '#' names keep their text.
        /// </summary>
        protected void FormulaGridData(BatchPrintLabels printLabels, FormDefine formDefine, int taskID, string dataAreaCode, NameValueSet entityKey)
        {
            string curDataArea = dataAreaCode;
            int count = printLabels.Count;
            if (count > 0)
            {
                IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(Context);
                dataQuery.DataAreaCode = curDataArea.ToString();
                dataQuery.DefaultTaskId = taskID;
                dataQuery.MasterKeys = entityKey;
                // Maps the query column index to the label index. If the labels at positions 1 and
                // 3 are expressions and get columns 0 and 1, this holds {0→1, 1→3}.
                Dictionary<int, int> _map = new Dictionary<int, int>();

                for (int i = 0; i < count; i++)
                {
                    string name = printLabels.GetLabel(i);
                    if (name == "#RPTMAINTITLE")
                    {
                        printLabels[i] = (formDefine == null) ? "" : formDefine.Title;
                        continue;
                    }
                    if (name == "#REPORTNUM")
                    {
                        printLabels[i] = (formDefine == null) ? "" : formDefine.SerialNumber;
                        continue;
                    }
                    if (name == "#RPTMONEYUNIT")
                    {
                        MeasureConvertProfileDefine cmp = MeasureConvertProfileManager.QueryProfile(Nep.Context.GetRolContext(Context).UserID);
                        printLabels[i] = formDefine == null ? ""
                            : (cmp == null ? formDefine.MeasureUnit : cmp.UnitTitle);
                        continue;
                    }

                    if (name == "[sys_unittitle]")
                    {
                        //固定值
                        string entityFieldKey = DataInputCommon.GetEntityFieldKey(Context, taskID, false);
                        // The entity key is read from the master keys under the task's entity
                        // field key, which PrintFixedOrFloatForm stored under entityDim.
                        string entityKeyData = entityKey[entityFieldKey].ToString();

                        IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
                        EntityViewDefine entitity = GetDefaultEntityViewDefine(taskID, Context);
                        query.MasterKeys = new NameValueSet();
                        // The whole origin entity table is read without authority filtering and
                        // across all date versions, then searched for the one key.
                        query.LoadMode = EntityLoadMode.LoadOriginEntity;
                        query.FilterRowByAuthority = false;
                        query.EntityView = entitity;
                        query.DataAreaCode = curDataArea.ToString();
                        query.DefaultTaskId = taskID;
                        query.QueryVersionDate = TableDefine.DateVersionForAll;

                        using (IEntityTable table = query.ExecuteReader(Context))
                        {
                            if (table != null)
                            {
                                IDataRow row = table.FindByEntityKey(entityKeyData);
                                printLabels[i] = (string)row.RowCaption;
                                continue;
                            }
                            else
                            {
                                printLabels[i] = "";
                                continue;
                            }
                        }
                    }

                    // Expression labels are only collected here; nothing is evaluated until the
                    // single ExecuteReader below.
                    if (!(string.IsNullOrEmpty(name) || name[0] == '#'))
                    {
                        int columnIndex = dataQuery.AddExpressionColumn(name);
                        _map[columnIndex] = i;
                    }
                }

                IReadonlyTable readonlyTable = dataQuery.ExecuteReader(Context);
                // Only the first result row is used. With no rows, the expression labels keep
                // their template text.
                if (readonlyTable.Count > 0)
                {
                    IDataRow row = readonlyTable[0];
                    foreach (int key in _map.Keys)
                    {
                        int value = _map[key];
                        printLabels[value] = row.GetAsString(key);
                    }
                }
                readonlyTable.Dispose();


            }


        }

        /// <summary>
        /// Returns the first non-period master entity of the task as seen through the
        /// authority-aware controller, or null if there is none.
        /// </summary>
        private EntityViewDefine GetDefaultEntityViewDefine(int taskid, Nep.IContext context)
        {
            IRunTimeViewCtlWithAuthority runTimeController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = runTimeController.QueryTaskDefine(taskid);
            IEntityViewRuntimeController entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0, len = taskDefine.MasterEntitiyCount; i < len; i++)
            {
                EntityViewDefine entityView = entityViewController.QueryEntityView(taskDefine.MasterEntitiesID[i]);
                if (!simpleAccess.IsPeriodEntity(entityView.TableID))
                {
                    return entityView;
                }
            }
            return null;
        }







		/// <summary>
		/// 设置选择表单
		/// </summary>
		/// <param name="step">步骤</param>
		private void SetSubmitDataToProvider(int step)
		{
			int taskId = (int)Provider["TaskId"];

			// Only step 2 changes anything; other steps leave Provider as it is.
			switch (step)
			{
				case 2:
					var selectFormList = (List<int>)Provider["FormSelectResult"];
					if (selectFormList == null || selectFormList.Count == 0)
					{
						selectFormList = GetDefaultForms(taskId);
						Provider["FormSelectResult"] = selectFormList;
					}
					break;
			}
		}

		/// <summary>
		/// 获取所有的表单
		/// </summary>
		public List<int> GetDefaultForms(int taskId)
		{
			var ctl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
			var allForms = ctl.GetAllFormByTask(taskId);
			var formIds = new List<int>();
			if (allForms != null && allForms.Count > 0)
			{
				foreach (var form in allForms)
				{
					if (form.FormType != FormType.FORMTYPE_FMDM)
					{
						formIds.Add(form.ID);
					}
				}
			}

			return formIds;
		}

	}
}
