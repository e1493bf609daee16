/*
 * Prepares check formulas for one task and keeps a budget for the errors they report. Prepare
 * follows the calc runner: it picks master dimensions, creates the network and lets the formula
 * cache feed each check formula to ArrangeFormula. It also builds an execution context whose
 * HandleCheckError delegate points back at this runner. During a run, each failed check calls
 * HandleCheckError, which spends one unit of the budget and passes the error to _errorProcessor,
 * or throws TooManyError once the budget is exhausted. The owner assigns _errorProcessor before
 * running and may set MaxErrorsCount once, before any error is handled.
 */
using System;
using System.Collections.Generic;

using CaltaFen.Nep;
using CaltaFen.Nep.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    public class FormulaCheckRunner : FormulaRunnerBase
    {
        /// <summary>
        /// Assigned by the owning runner after Prepare. HandleCheckError forwards each accepted
        /// error to it.
        /// </summary>
        internal ICheckErrorProcessor _errorProcessor;

        /// <summary>
        /// The remaining error budget. It defaults to DataOptions.GetMaxErrorCount() and is
        /// decremented once per error.
        /// </summary>
        private Int32 _maxErrors;

        /// <summary>
        /// True until the first MaxErrorsCount assignment or the first handled error. After that,
        /// setting the limit throws.
        /// </summary>
        private bool _isFirstSet = true;

        public FormulaCheckRunner(IContext context, RegionExecutorCreator executorCreator)
            : base(context, executorCreator)
        {
            this._maxErrors = DataOptions.GetMaxErrorCount();
        }

        public Int32 MaxErrorsCount
        {
            set
            {
                // Only the first assignment is accepted. A value of 0 or less keeps the default
                // budget but still uses up the single allowed set.
                if (this._isFirstSet)
                {
                    this._isFirstSet = false;
                    if (value > 0)
                        this._maxErrors = value;
                }
                else
                {
                    throw new ArgumentException("不允许重复设置最大错误个数。");
                }
            }
        }

        public void HandleCheckError(INameValueProvider currentDimValues, CheckExpression expression, String errorData)
        {
            // Handling an error closes the window for changing the limit.
            this._isFirstSet = false;
            this._maxErrors--;
            // The budget allows exactly that many errors. With a limit of 3, errors one to three
            // are logged, and the fourth drives the budget to -1 and throws before logging.
            if (this._maxErrors < 0)
            {
                throw new TooManyError();
            }
            this._errorProcessor.LogCheckError(this._context, currentDimValues, expression, errorData);
        }

        public override void Prepare(String dataAreaCode, FormulaSelector formulaSelector, String currentPeriod)
        {
            DataAssistImpl dataAssist = new DataAssistImpl(this._context);

            DimensionSet newMasterDimensions = (DimensionSet)dataAssist.GetMasterDimensions(formulaSelector.TaskId);
            if (this.NewMasterDimensions != null && !(this.NewMasterDimensions.Equals(newMasterDimensions)))
            {
                newMasterDimensions = this.NewMasterDimensions;
                this.PrepareNewParse(formulaSelector.TaskId);
            }
            this.TempDimValues = new DimValueSet(newMasterDimensions);
            FormulaCacheManager formulaCache = (FormulaCacheManager)CaltaFen.Nep.Context.GetRolContext(this._context).Instance.FormulaCache;

            ROLExecContext execContext = new ROLExecContext(this._context);
            execContext.TaskId = (Int32)formulaSelector.TaskId;
            execContext.DataAreaCode = dataAreaCode;
            execContext.DesignTimeData = false;
            // Routes each check failure from the network back to HandleCheckError. Unlike the calc
            // runner, no read-write trace is attached, and the context stays local to Prepare.
            execContext.HandleCheckError = new CheckErrorHandler(this.HandleCheckError);

            this._runNetwork = new RoExprExecNetwork(execContext, newMasterDimensions, this._executorCreator);
            this._runNetwork.CurrentWorkPeriod = currentPeriod;
            // ArrangeFormula writes into _runNetwork, so the network is created before this call
            // and initialized only after the listing ends.
            formulaCache.ListCheckFormulas(this._context, formulaSelector, new FormulaListor(this.ArrangeFormula));
            this._runNetwork.initialize(null);
        }

        private void ArrangeFormula(FormulaDefine formula, List<Expression> expressions)
        {
            if (this._newParser != null)
            {
                // Rebuilt check expressions use false as the final argument, where the calc runner
                // passes true.
                expressions = FormFormulaCache.BuildFormula(this._context, this._newParser,
                      this.NewMasterDimensions, formula, false);
            }

            bool flagExistData = false;
            for (int i = 0, count = expressions.Count; i < count; i++)
            {
                Expression expr = expressions[i];
                if (i == 0)
                {
                    // The exist-data flag is read from the first expression's FormulaInfo and then
                    // applied to every expression of the formula. This read sits outside the try,
                    // so an exception from it leaves ArrangeFormula instead of being logged.
                    flagExistData = ((FormulaInfo)expr.ExtraInfo).ContainsExistData;
                }
                try
                {
                    RegionExecutor rego = this._runNetwork.ArrangeCheckExpression(expr);
                    // When the formula has exist-data, the executor returned for each expression
                    // is switched to use statistical results.
                    if (flagExistData) rego.UseStatResult = true;
                    this.AddVariables(expr);
                }
                catch (Exception e)
                {
                    LogInfo log = LogUtils.NewLogInfo(LogKind.BDE_ERROR, "审核公式作用域错误", String.Format("公式{0}：{1}", formula.Code, e.Message),
                          CaltaFen.Nep.Context.GetRolContext(this._context).UserID, "公式", this.TaskId, this.DataAreaCode);
                    // Scope errors are logged for each expression, and arranging continues with
                    // the next one.
                    this._context.LogOutsideTransaction<LogInfo>(log);
                }
            }
        }
    }
}
