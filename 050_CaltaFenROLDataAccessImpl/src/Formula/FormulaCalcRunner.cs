/*
 * Prepares and runs calculation formulas for one task, repeating the pass until it settles.
 * Prepare picks the master dimensions and builds an execution context and a RoExprExecNetwork. It
 * then has the formula cache list the selected calc formulas, and each one is fed to
 * ArrangeFormula, which places its expressions into the network. The network is initialized only
 * after every formula is arranged. RunFormulas then repeats the base pass while the count of
 * fields written after being read keeps falling. It uses the ReadWriteTrace that Prepare creates
 * and the self read-write field UIDs that ArrangeFormula collects, so Prepare must run first.
 */
using System;
using System.Collections.Generic;

using CaltaFen.Nep;
using CaltaFen.Nep.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    public class FormulaCalcRunner : FormulaRunnerBase
    {
        /// <summary>
        /// Created by each Prepare call and shared with RunFormulas and ArrangeFormula. Its
        /// FieldsReadWrite trace is what RunFormulas reads to decide whether to repeat.
        /// </summary>
        private ROLExecContext _execContext;

        public FormulaCalcRunner(IContext context, RegionExecutorCreator executorCreator)
            : base(context, executorCreator)
        {
        }

        public override void Prepare(String dataAreaCode, FormulaSelector formulaSelector, String currentPeriod)
        {
            DataAssistImpl dataAssist = new DataAssistImpl(this._context);

            // The task's own master dimensions are the default. An override set through
            // ChangeMasterDimensions replaces them only when it differs, and then PrepareNewParse
            // is called so that ArrangeFormula rebuilds expressions with the new parser.
            DimensionSet newMasterDimensions = (DimensionSet)dataAssist.GetMasterDimensions(formulaSelector.TaskId);
            if (this.NewMasterDimensions != null && !(this.NewMasterDimensions.Equals(newMasterDimensions)))
            {
                newMasterDimensions = this.NewMasterDimensions;
                this.PrepareNewParse(formulaSelector.TaskId);
            }
            // TempDimValues is built on whichever dimension set was chosen above, so it matches
            // the dimensions the network is built with.
            this.TempDimValues = new DimValueSet(newMasterDimensions);
            FormulaCacheManager formulaCache = (FormulaCacheManager)CaltaFen.Nep.Context.GetRolContext(this._context).Instance.FormulaCache;

            this._execContext = new ROLExecContext(this._context);
            this._execContext.TaskId = (Int32)formulaSelector.TaskId;
            this._execContext.DataAreaCode = dataAreaCode;
            this._execContext.DesignTimeData = false;
            // A fresh trace is made for each Prepare. ArrangeFormula adds self read-write fields
            // to it, and RunFormulas resets and reads it on every pass.
            this._execContext.FieldsReadWrite = new ReadWriteTrace();

            // The network must exist before ListCalcFormulas, because that call invokes
            // ArrangeFormula, which writes into _runNetwork.
            this._runNetwork = new RoExprExecNetwork(this._execContext, newMasterDimensions, this._executorCreator);
            this._runNetwork.CurrentWorkPeriod = currentPeriod;
            formulaCache.ListCalcFormulas(this._context, formulaSelector, new FormulaListor(this.ArrangeFormula));
            this._runNetwork.initialize(null);
        }

        public override void RunFormulas(INameValueProvider masterDimensionValues)
        {
            // Clamped to the range 1 to 10. For example, an option value of 0 gives one pass and a
            // value of 25 gives ten.
            Int32 maxTries = DataOptions.MaxRepeatCalcCount;
            if (maxTries > 10) maxTries = 10;
            if (maxTries <= 1) maxTries = 1;
            this._execContext.FieldsReadWrite.IsRepeating = false;

            Int32 lastWriteReadFieldsCount;
            // Starting at Int32.MaxValue means a second pass always follows when the first pass
            // leaves any write-read fields.
            Int32 newWriteReadFieldsCount = Int32.MaxValue;

            MemJobState jobState = this._execContext.JobState;
            try
            {
                do
                {
                    // This is a post-decrement check: with maxTries 3 the passes run at 3, 2 and
                    // 1, and the loop breaks at 0, so at most maxTries passes happen.
                    if (maxTries-- == 0) break;
                    lastWriteReadFieldsCount = newWriteReadFieldsCount;
                    // Cleared before each pass so that the count read afterwards covers only that
                    // pass.
                    this._execContext.FieldsReadWrite.Reset();
                    base.RunFormulas(masterDimensionValues);

                    this._execContext.JobState = null; //重复计算不产生进度
                    this._execContext.FieldsReadWrite.IsRepeating = true;
                    // The loop stops when no field was written after being read, or when the count
                    // stops falling. For example, counts of 5, 2 and 2 give three passes, because
                    // the third count is not below 2.
                    newWriteReadFieldsCount = this._execContext.FieldsReadWrite.WriteReadFieldsCount;
                } while (newWriteReadFieldsCount > 0 && newWriteReadFieldsCount < lastWriteReadFieldsCount);
            }
            finally
            {
                // The saved job state is restored whether the passes finish or throw. Any debug
                // logger is disposed here as well.
                this._execContext.JobState = jobState;
                if (this._execContext.DebugLogger != null)
                {
                    this._execContext.DebugLogger.Dispose();
                }
            }
        }

        private void ArrangeFormula(FormulaDefine formula, List<Expression> expressions)
        {
            // When a new parser exists, the expressions handed in by the cache are replaced by
            // ones rebuilt for NewMasterDimensions. The final argument is true here, while the
            // check runner passes false.
            if (this._newParser != null)
            {
                expressions = FormFormulaCache.BuildFormula(this._context, this._newParser,
                       this.NewMasterDimensions, formula, true);
            }
            for (int i = 0, count = expressions.Count; i < count; i++)
            {
                // Each expression is arranged inside its own try. A failing expression is logged
                // and skipped, and the rest of the formula and the later formulas are still
                // arranged.
                try
                {
                    Expression expr = expressions[i];
                    if (expr.SelfReadWrite)
                    {
                        // Fields an expression both reads and writes are recorded in the shared
                        // trace that RunFormulas consults.
                        this._execContext.FieldsReadWrite.SelfReadWriteFields.Add(expr.WriteFieldUID);
                    }
                    this._runNetwork.ArrangeCalcExpression(expr);
                    this.AddVariables(expr);
                }
                catch (Exception e)
                {
                    LogInfo log = LogUtils.NewLogInfo(LogKind.BDE_ERROR, "运算公式作用域错误", String.Format("公式{0}：{1}", formula.Code, e.Message),
                          CaltaFen.Nep.Context.GetRolContext(this._context).UserID, "公式", this.TaskId, this.DataAreaCode);
                    // The scope error goes to the log through LogOutsideTransaction, and arranging
                    // carries on with the next expression.
                    this._context.LogOutsideTransaction<LogInfo>(log);
                }
            }
        }
    }
}
