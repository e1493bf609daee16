/*
 * Holds a list of CheckErrorProcessBase handlers and a running error count, which
 * LogCheckErrorAction raises by one for each reported check error.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.nodes;
using com.miletra.expression.common;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 公式审核、错误数据处理器的过程管理器，把多个错误数据处理器组成一个完整的处理过程
    /// </summary>
    class CheckErrorProcessManager
    {
        List<CheckErrorProcessBase> _checkErrorProcesses;
        int _errorCount;
        #region 审核过程相关事件

        void CheckFinishedAction(IContext context)
        {
        }

        void LogCheckErrorAction(IContext context, INameValueProvider currentDimValues, com.miletra.expression.nodes.CheckExpression expression, string errorData)
        {
            // Counts calls only; the dimension values, expression and error data are not
            // inspected.
            _errorCount++;
        }

        #endregion
    }
}
