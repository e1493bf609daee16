/*
 * Holds the parameters of one formula check, namely task, period, data area, forms, schemes and
 * which severity levels to run, and turns them into runner inputs. Each instance gets a new
 * CheckId. Subclasses choose how the check executes: AsycCheck returns the batch job state at
 * once, SyncCheck polls that state until it finishes or checks a single entity directly, and
 * BatchCheck splits the entities itself. The run methods set CheckEntitys, build parameters with
 * GetCheckParams, stop when the prepared runner has no formula, and stamp CheckTime. On
 * TooManyError they let the error processor finish with the exception and then rethrow. The
 * remaining methods build display strings for the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using com.miletra.expression.common;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
	/// <summary>
	/// Both constructors are protected, so an instance is only ever created through a subclass.
	/// </summary>
	public class CheckProcess
	{
		public int TaskId {
			get;
			private set;
		}
		
		public string Period {
			get;
			private set;
		}
		
		public string DataAreaCode {
			get;
			private set;
		}
		
		/// <summary>
		/// Null when the caller gave no forms; CheckParam turns an empty list into null.
		/// </summary>
		public List<int> FormIds {
			get;
			private set;
		}
		
		public List<int> FormulaSchemeIds {
			get;
			private set;
		}
		
		/// <summary>
		/// Set by each run method before the runner parameters are built.
		/// </summary>
		public ICheckEntitys CheckEntitys { get; protected set;}
		
		public bool RunErrorCheck { get; private set; }
		public bool RunWarningCheck { get; private set; }
		
		public bool RunInfoCheck { get; private set; }
		
		/// <summary>
		/// Stamped just before execution, and only when a formula exists.
		/// </summary>
		public DateTime CheckTime { get; protected set;}
		
		public string CheckJobTitle {
			get;
			private set;
		}
		
		public CheckJobKind JobKind { get; private set;}
		
		public int TotalFormCount { get; private set;}	
		
		public Guid CheckId {
			get;
			private set;
		}

		public bool IsAllForm {
			get;
			private set;
		}
		
		/// <summary>
		/// Uses the caller's flags and job kind as given. CheckParam runs first, so invalid scheme
		/// ids throw before any other field is set.
		/// </summary>
		protected CheckProcess (int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, CheckJobKind checkJobKind, int totalFormCount,
				bool runErrorCheck, bool runWarningCheck, bool runInfoCheck)
		{
			this.CheckParam (formIds.FormIds, fmlSchemeIds);
			
			this.TaskId = taskId;
			this.Period = period;
			this.DataAreaCode = dataAreaCode;
			this.CheckJobTitle = checkJobTitle;
			
			this.RunErrorCheck = runErrorCheck;
			this.RunInfoCheck = runInfoCheck;
			this.RunWarningCheck = runWarningCheck;
			
			this.JobKind = checkJobKind;
			
			this.TotalFormCount = totalFormCount;
			
			this.CheckId = Guid.NewGuid ();
			
			this.IsAllForm = formIds.IsAllForm;
		}
		
		/// <summary>
		/// Fixes the job kind to All and derives the run flags from the task's submit check level.
		/// Any level not listed below leaves all three flags false.
		/// </summary>
		protected CheckProcess(int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, int totalFormCount)
		{
			this.TaskId = taskId;
			this.Period = period;
			this.DataAreaCode = dataAreaCode;
			this.CheckJobTitle = checkJobTitle;
			this.CheckParam (formIds.FormIds, fmlSchemeIds);
			
			//默认执行所有审核
			this.JobKind = CheckJobKind.All;
			
			this.TotalFormCount = totalFormCount;
			
			this.CheckId = Guid.NewGuid ();
			
			this.IsAllForm = formIds.IsAllForm;
			
			IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance ().GetRuntimeViewController ();
			TaskDefine task = controller.QueryTaskDefine (taskId);
			switch (task.SubmitCheckLevel) {
				case TaskSubmitCheckLevel.None:
					this.RunErrorCheck = false;
					this.RunInfoCheck = false;
					this.RunWarningCheck = false;
					break;
				case TaskSubmitCheckLevel.AllErrorFormula:
					this.RunErrorCheck = true;
					this.RunInfoCheck = true;
					this.RunWarningCheck = true;
					break;
				// This level runs error and warning checks but not info checks.
				case TaskSubmitCheckLevel.OnlyCriticalError:
					this.RunErrorCheck = true;
					this.RunInfoCheck = false;
					this.RunWarningCheck = true;
					break;				
				case TaskSubmitCheckLevel.OnlyError:
					this.RunErrorCheck = true;
					this.RunInfoCheck = false;
					this.RunWarningCheck = false;
					break;
				default:
					break;
			}
		}
		
		protected JobState BatchRunParams(IContext context, ICheckEntitys prepareCheckEntitys,ICheckErrorProcessor checkErrorProcessor)
		{
			return BatchRunParams(context,prepareCheckEntitys,checkErrorProcessor,0);
		}
		
		/// <summary>
		/// Starts one batch run over all the given entities with a single processor and returns the
		/// runner's job state without waiting. Unlike RunParams, it never calls CheckFinished on
		/// the processor.
		/// </summary>
		protected JobState BatchRunParams(IContext context, ICheckEntitys prepareCheckEntitys, ICheckErrorProcessor checkErrorProcessor, int maxErrorCount)
		{
			if (maxErrorCount < 0)
				throw new ArgumentException ("最大审核错误条数不允许小于0。", "maxErrorCount");
			this.CheckEntitys = prepareCheckEntitys;
			
			FmlCheckParams fmlParams = this.GetCheckParams (context);
			
			IFormulaBatchRunner runner = DefaultDataAccessProvider.NewFormulaBatchRunner (context);
			
			runner.Prepare (DataAreaCode, fmlParams, checkErrorProcessor, this.Period, maxErrorCount);
			
			// The no-formula test applies only when the batch runner also implements
			// IFormulaRunner; otherwise execution goes ahead.
			IFormulaRunner infRunner = runner as IFormulaRunner;
			if (infRunner != null && !infRunner.HasFormula){
				throw new NoFormulaException ();
			}
			
			this.CheckTime = DateTime.Now;
			
			JobState state = null;
			try{
				state = runner.BatchExecute (this.GetSelectEntityInfo (context, prepareCheckEntitys) , CheckJobTitle);
			}catch(TooManyError err){
				// Only processors that implement ICheckErrorProcessorWithEx are told to finish;
				// the error reaches the caller either way.
				ICheckErrorProcessorWithEx ex = checkErrorProcessor as ICheckErrorProcessorWithEx;
				if (ex != null) {
					ex.CheckFinishedWithEx (context);
				}
				throw err;
			}
			
			return state;
		}
		
		protected void RunParams(IContext context, ICheckEntitys prepareCheckEntitys, ICheckErrorProcessor checkErrorProcessor, out bool hasFormula)
		{
			RunParams(context,prepareCheckEntitys,checkErrorProcessor,0,out hasFormula);
		}
		
		/// <summary>
		/// Checks at most one entity synchronously. When there is no formula it reports through
		/// hasFormula instead of throwing, and after a normal run it calls CheckFinished on the
		/// processor.
		/// </summary>
		protected void RunParams(IContext context, ICheckEntitys prepareCheckEntitys, ICheckErrorProcessor checkErrorProcessor, int maxErrorCount, out bool hasFormula)
		{
			if (maxErrorCount < 0)
				throw new ArgumentException ("最大审核错误条数不允许小于0。", "maxErrorCount");
			// An empty entity list is not rejected here, and GetNameValueProvider reads its first
			// entry.
			if (prepareCheckEntitys.Entitys.Count > 1)
				throw new InvalidOperationException ("该方法不支持批量操作。");
			this.CheckEntitys = prepareCheckEntitys;
			
			FmlCheckParams fmlParams = this.GetCheckParams (context);
			IFormulaRunner runner = DefaultDataAccessProvider.NewFormulaRunner (context);
			runner.Prepare (DataAreaCode, fmlParams, checkErrorProcessor, this.Period, maxErrorCount);
			// With no formula, CheckTime is left unchanged and nothing executes.
			if (!runner.HasFormula) {
				hasFormula = false;
				return;
			} else {
				this.CheckTime = DateTime.Now;
				hasFormula = true;
			}
			
			try{
				runner.Execute (this.GetNameValueProvider (context, prepareCheckEntitys));
				checkErrorProcessor.CheckFinished (context);
			} catch (TooManyError err){
				ICheckErrorProcessorWithEx ex = checkErrorProcessor as ICheckErrorProcessorWithEx;
				if (ex != null) {
					ex.CheckFinishedWithEx (context);
				}
				throw err;
			}
		}
		
		/// <summary>
		/// Rejects null or empty scheme ids and stores the given list itself.
		/// </summary>
		protected void CheckParam(List<int> formIds, List<int> fmlSchemeIds)
		{
			if (fmlSchemeIds == null)
				throw new ArgumentNullException ("fmlSchemeIds");
			if (fmlSchemeIds.Count == 0)
				throw new ArgumentException ("没有任何需要审核的公式方案。");
			
			// Null and empty form lists both become null, so later code needs only a null test, as
			// GetCheckFormCountString shows.
			if (formIds == null || formIds.Count == 0)
				this.FormIds = null;
			else 
				this.FormIds = formIds;
			
			this.FormulaSchemeIds = fmlSchemeIds;
		}
		
		protected FmlCheckParams GetCheckParams (IContext context)
		{
			// The first scheme id goes to the constructor and the full list to RunSchemeIds;
			// CheckParam guarantees at least one id.
			FmlCheckParams checkParams = new FmlCheckParams (this.TaskId ,this.FormulaSchemeIds[0]);
			checkParams.RunErrorCheck = this.RunErrorCheck;
			checkParams.RunWarnningCheck = this.RunWarningCheck;
			checkParams.RunInfoCheck = this.RunInfoCheck;
			
			checkParams.RunFormIds = this.FormIds;
			checkParams.RunSchemeIds = this.FormulaSchemeIds;
			
			checkParams.RunJobKind = this.JobKind;
			
			return checkParams;
		}

		/// <summary>
		/// Builds the key set for a single entity: the task's entity dimension name maps to the
		/// first entity, and the time dimension name maps to Period.
		/// </summary>
		protected INameValueProvider GetNameValueProvider(IContext context, ICheckEntitys checkEntity)
		{

			string dimName = CheckDataAccessImpl.GetEntityDimension(this.TaskId, context);
			string timeDim = "时期";
			com.miletra.expression.common.NameValueSet entitys = new com.miletra.expression.common.NameValueSet();
			entitys[dimName] = checkEntity.Entitys[0];
			entitys[timeDim] = this.Period;
			return entitys;
		}

		/// <summary>
		/// Maps the entity view id to all entities and the period view id to a one-item list
		/// holding Period. This overload copies the entities into a new list.
		/// </summary>
		protected Dictionary<int, IList> GetSelectEntityInfo(IContext context, ICheckEntitys checkEntity)
		{
			
			EntityViewDefine entityView = CheckDataAccessImpl.GetEntityViewDefine(this.TaskId, context);
			EntityViewDefine perdView = CheckDataAccessImpl.GetPeriodViewDefine(this.TaskId, context);
			
			return new Dictionary<int, IList>(2) {
				{entityView.ID, checkEntity.Entitys.ToList()},
				{perdView.ID, new List<string>(){this.Period}}
			};
		}
		
		/// <summary>
		/// Same mapping as the overload above, but this one stores the caller's list itself instead
		/// of a copy.
		/// </summary>
		protected Dictionary<int, IList> GetSelectEntityInfo(IContext context, List<string> checkEntity)
		{
			EntityViewDefine entityView = CheckDataAccessImpl.GetEntityViewDefine(this.TaskId, context);
			EntityViewDefine perdView = CheckDataAccessImpl.GetPeriodViewDefine(this.TaskId, context);
			
			return new Dictionary<int, IList>(2) {
				{entityView.ID, checkEntity},
				{perdView.ID, new List<string>(){this.Period}}
			};
		}
		
		/// <summary>
		/// Writes three flag characters in the order error, info, warning. For example, error and
		/// warning checks without info give "101".
		/// </summary>
		public string GetCheckFmlTypesString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append( this.RunErrorCheck ? '1' : '0');
			sb.Append( this.RunInfoCheck ? '1' : '0');
			sb.Append( this.RunWarningCheck ? '1' : '0');
			return sb.ToString();
		}

		/// <summary>
		/// A zero total, null FormIds or a full count all give the all-forms text. Otherwise it
		/// shows selected over total, for example 3/10.
		/// </summary>
		public string GetCheckFormCountString()
		{
			if (this.TotalFormCount == 0)
				return "所有表单";
			if (FormIds == null || FormIds.Count == this.TotalFormCount)
				return "所有表单";
			else
				return "部分表单【" + FormIds.Count.ToString() + "/" + this.TotalFormCount.ToString() + "】";
		}
		
		public string GetCheckPeriodInfoString(IContext context)
		{
			// Joins the period caption and the period code with a semicolon.
			return string.Format("{0};{1}",this.GetPeriodTitle(context), this.Period);
		}
		
		/// <summary>
		/// Looks up the row for Period in this task's period view and data area, returns its
		/// caption, and disposes the table after reading.
		/// </summary>
		public string GetPeriodTitle(IContext context)
		{
			IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery (context);
			query.DefaultTaskId = this.TaskId;
			query.EntityView = CheckDataAccessImpl.GetPeriodViewDefine(this.TaskId,context);
			query.MasterKeys = new com.miletra.expression.common.NameValueSet();
			query.MasterKeys["时期"] = this.Period;
			query.DataAreaCode = this.DataAreaCode;
			using (IEntityTable dataTable = query.ExecuteReader (context)) {
				return dataTable.FindByEntityKey (this.Period).RowCaption;
			}
		}
	}
	
	/// <summary>
	/// Returns the job state as soon as the batch run starts.
	/// </summary>
	public class AsycCheck : CheckProcess
	{
		internal AsycCheck (int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, CheckJobKind checkJobKind, int totalFormCount,
				bool runErrorCheck, bool runWarningCheck, bool runInfoCheck): base(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, checkJobKind, totalFormCount,
				runErrorCheck, runWarningCheck, runInfoCheck)
		{
		}
		
		internal AsycCheck (int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, int totalFormCount)
					: base(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, totalFormCount)
		{

		}

		public JobState BatchRunCheck(IContext context, ICheckEntitys checkEntitys, ICheckErrorProcessor checkErrorProcessor)
		{
			return this.BatchRunParams(context, checkEntitys, checkErrorProcessor);
		}
		
		public JobState BatchRunCheck(IContext context, ICheckEntitys checkEntitys, ICheckErrorProcessor checkErrorProcessor, int maxErrorCount)
		{
			return this.BatchRunParams(context,checkEntitys,checkErrorProcessor,maxErrorCount);
		}
	}
	
	public class SyncCheck : CheckProcess
	{
		internal SyncCheck (int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, CheckJobKind checkJobKind, int totalFormCount,
				bool runErrorCheck, bool runWarningCheck, bool runInfoCheck): base(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, checkJobKind, totalFormCount,
				runErrorCheck, runWarningCheck, runInfoCheck)
		{
		}
		
		internal SyncCheck (int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle, int totalFormCount)
					: base(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, totalFormCount)
		{
		}
		
		/// <summary>
		/// Blocks the calling thread and polls IsFinished every 500 ms. Because the sleep comes
		/// first, it waits at least one interval even when the job is already done.
		/// </summary>
		public JobState BatchRunCheck(IContext context, ICheckEntitys checkEntitys, ICheckErrorProcessor checkErrorProcessor, int maxErrorCount)
		{
			JobState jobState = this.BatchRunParams (context, checkEntitys, checkErrorProcessor, maxErrorCount);
			do {
				System.Threading.Thread.Sleep (500);
			} while (!jobState.IsFinished);
			return jobState;
		}
		
		public JobState BatchRunCheck(IContext context, ICheckEntitys checkEntitys,  ICheckErrorProcessor checkErrorProcessor)
		{
			return this.BatchRunCheck (context, checkEntitys,checkErrorProcessor, 0);
		}
		
		/// <summary>
		/// Single-entity path; hasFormula comes back false when nothing ran.
		/// </summary>
		public void Excute(IContext context, ICheckEntitys checkEntitys, CheckErrorProcesser checkErrorProcessor, out bool hasFormula)
		{
			this.RunParams (context, checkEntitys,checkErrorProcessor, out hasFormula);
		}
		
		public void Excute(IContext context, ICheckEntitys checkEntitys, CheckErrorProcesser checkErrorProcessor, int maxErrorCount, out bool hasFormula)
		{
			this.RunParams (context,checkEntitys,checkErrorProcessor,maxErrorCount, out hasFormula);
		}
	}
	
	/// <summary>
	/// Thrown by the batch paths when the prepared runner reports no formula.
	/// </summary>
	public class NoFormulaException : ApplicationException
	{
		internal NoFormulaException():base("没有任何可用的审核公式")
		{
		}
	}
	
		
}
