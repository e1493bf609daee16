/*
 * The Prepare overloads form two families. Calculation takes FmlCalcParams. Checking takes
 * FmlCheckParams plus an ICheckErrorProcessor, and optionally the current period and a maximum
 * error count. Execute then runs for one set of master keys. The reset methods clear the script or
 * the formula cache for a task, or the cache for one task, scheme and form.
 */
using System;
using com.miletra.expression.common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 公式执行器：Prepare准备一个数据域中的计算或检查公式，再按主键Execute执行
    /// </summary>
    public interface IFormulaRunner : IDisposable
    {
        /// <summary>
        /// 更换后的主维度集合
        /// </summary>
        DimensionSet NewMasterDimensions { get; }

        /// <summary>
        /// The dimensions passed here can be read back through NewMasterDimensions.
        /// </summary>
        void ChangeMasterDimensions(DimensionSet newMasterDimensions);

        void Prepare(String dataAreaCode, FmlCalcParams param);

        void Prepare(String dataAreaCode, FmlCalcParams param, String currentPeriod);

        void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor);

        void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor, String currentPeriod);

        void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor, Int32 maxErrorCount);

        void Prepare(String dataAreaCode, FmlCheckParams param, ICheckErrorProcessor errorProcessor, String currentPeriod, Int32 maxErrorCount);

        /// <summary>
        /// Prepare之后是否有要执行的公式
        /// </summary>
        Boolean HasFormula { get; }

        /// <summary>
        /// Runs once per master key set; HasFormula tells whether there is anything to run.
        /// </summary>
        void Execute(INameValueProvider masterKeys);

        void ResetScript(Int32 taskId);

        void ResetFormulaCache(Int32 taskId);

        void ResetFormulaCache(Int32 taskId, Int32 schemeId, Int32 formId);
    }
}
