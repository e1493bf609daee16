/*
 * Holds the global state of one formula run: the platform context, the shared data format, master
 * keys, per-task function caches, the read/write trace and row numbering. The constructor takes
 * the environment variables from the ROL context. SetMasterKeys rebinds the period and resets the
 * function caches between key sets. A run moved to another thread swaps the context with
 * StartUsingInNewThread and must restore it with EndUsingInNewThread.
 */
using System;
using System.Dynamic;

using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.common;

using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.Framework;

using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions {
	public class ROLExecContext : ExprGlobalContext, IRowGenerator {
		private IContext _originalContext;

		/// <summary>
		/// Reuses the DataFormat already stored in the ROL context. If there is none, it creates
		/// one for the current user and stores it, so later contexts share it.
		/// </summary>
		public ROLExecContext(IContext context)
			: base(Nep.Context.GetRolContext(context).EnvVariables) {
			Context = context;
            ROLContext rc = Nep.Context.GetRolContext(context);
            HandleException = new ExceptionHandler(HandleFormulaException);
            this.DataFormat = rc.Get<DataFormat>();
            if (this.DataFormat == null) {
                this.DataFormat = new DataFormat(rc.UserID);
                rc.Put(this.DataFormat);
            }
		}
		/// <summary>
		/// Saves the current context and switches to the thread's context; a second start without
		/// an end throws, because the saved context would be lost.
		/// </summary>
		public void StartUsingInNewThread(IContext context) {
			if (_originalContext != null) {
				throw new ExecuteException("方法使用错误，线程结束时未调用AfterUsingInNewThread方法。");
			}
			_originalContext = Context;
			Context = context;
		}
		/// <summary>
		/// Restores the saved context and clears it so the next start is allowed; calling it
		/// without a start throws.
		/// </summary>
		public void EndUsingInNewThread() {
			if (_originalContext == null) {
				throw new ExecuteException("方法使用错误，线程开启时未调用BeforeUsingInNewThread方法。");
			}
			Context = _originalContext;
			_originalContext = null;
		}

		/// <summary>
		/// Both obsolete members are marked as errors, so any call to them fails to compile.
		/// </summary>
		[Obsolete("Context对象已经不需要克隆", true)]
		public void CloneContext() {
		}
		[Obsolete("Context对象已经不需要克隆", true)]
		public void ReplaceContext(IContext context) {
		}

		public IContext Context { get; private set; }
		internal DataCachesForFuncs FuncDataCaches { get; private set; }

		public int TaskId { get; set; }

		public string DataAreaCode { get; set; }

		public VersionCollection Versions { get; set; }

		public bool DesignTimeData { get; set; }

		public DimValueSet MasterKeys { get; private set; }
		public MemJobState JobState { get; internal set; }

		public DataFormat DataFormat { get; private set; }

		public ReadWriteTrace FieldsReadWrite { get; set; }

		/// <summary>公式调试日志（调试运行时由调用方设置），公式运行结束时释放；没有设置时为 null</summary>
		public IDisposable DebugLogger { get; set; }

		/// <summary>
		/// Binds the period variable to the new keys. When TaskId is positive, it creates the
		/// function caches on the first call and clears their data on later ones, so TaskId must be
		/// set before this call.
		/// </summary>
		public void SetMasterKeys(INameValueProvider masterKeys) {
			MasterKeys = new DimValueSet(masterKeys.Dimensions, masterKeys);
			EnvironmentVariables.BindPeriodValue(Variables, MasterKeys);
            if (TaskId > 0) {
                if (FuncDataCaches == null) {
                    FuncDataCaches = new DataCachesForFuncs();
                } else {
                    FuncDataCaches.DisposeData();
                }
            }
		}
        public override string FormatExprData(AbstractData data) {
            return DataFormat.FormatData(data);
        }

        /// <summary>
        /// TooManyError is rethrown to stop the run. Any other exception is logged outside the
        /// transaction with a prefix naming the formula or cause, and is not rethrown.
        /// </summary>
        public void HandleFormulaException(object cause, Exception exception) {
            if (exception is TooManyError) {
                throw exception;
            }
            string desc = string.Empty;
            if (cause != null) {
                if (cause is FormulaInfo) {
                    desc = "公式" + ((FormulaInfo)cause).FmlId;
                } else {
                    desc = cause.ToString();
                }
                desc += "：";
            }
            var log = ROL.Definitions.LogUtils.NewLogInfo(ROL.Definitions.LogKind.Error, "公式执行发生异常", desc + exception.ToString(), Nep.Context.GetRolContext(Context).UserID,
                "公式", TaskId, DataAreaCode);
            Context.LogOutsideTransaction(log);
        }

        public int QueryRowStart {
            get;
            set;
        }

        /// <summary>
        /// The first call sets the counter so that it returns QueryRowStart + start, and later
        /// calls add increment and ignore start; for example QueryRowStart 10, start 1 and
        /// increment 1 give 11, 12, 13.
        /// </summary>
        public int GenerateRowNum(int start, int increment) {
            if (_current < 0) {
                _current = this.QueryRowStart + start - increment;
            }
            _current = _current + increment;
            return _current;
        }

        /// <summary>
        /// Starts at -1 so that the first GenerateRowNum call initialises it.
        /// </summary>
        private int _current = -1;
	}
}
